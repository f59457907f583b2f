using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using ObraNia.Context;
using Xunit;
using static Client.Tests.Context.TestProvider;

namespace Client.Tests.Context
{
    public class ContextNodeCollectionTests
    {
        private static string Names(IEnumerable<IContextNode> nodes)
        {
            return string.Join(",", nodes.Select(n => n.Name));
        }

        /// <summary>
        /// Parent builds a node with one child per name, in the order given.
        /// </summary>
        private static ContextNode Parent(params string[] names)
        {
            var parent = Node("Parent", "p");
            foreach (string name in names)
                parent.Items.Add(Node("Child", name));
            return parent;
        }

        [WeakEventsFact]
        public void Add_RefusesANodeThatBelongsToAnotherParentUntilItIsRemoved()
        {
            var first = Parent("a");
            var second = Parent();
            IContextNode a = first.Items[0];

            // A node belongs to one parent at a time, so it must be removed from the first before
            // it can be added to the second.
            Assert.Throws<InvalidOperationException>(() => second.Items.Add(a));

            first.Items.Remove(a);
            second.Items.Add(a);
            Assert.Same(second, a.Parent);
            Assert.Empty(first.Items);
        }

        [WeakEventsTheory]
        [InlineData(0, "c", "c,a,b")]
        [InlineData(3, "a", "b,c,a")]
        [InlineData(1, "b", "a,b,c")]
        public void Insert_OfANodeWithAKeyAlreadyThere_MovesTheNodeInsteadOfAddingIt(int index, string name, string expected)
        {
            var parent = Parent("a", "b", "c");
            IContextNode original = parent.Items.Single(n => n.Name == name);

            // An existing key moves the old node and drops the new one: c to index 0 gives c,a,b,
            // and 3 is past the end once a is taken out, so a goes last.
            parent.Items.Insert(index, Node("Child", name));

            Assert.Equal(expected, Names(parent.Items));
            Assert.Same(original, parent.Items.Single(n => n.Name == name));
        }

        [WeakEventsFact]
        public void Rename_MovesTheNodeToItsNewKey()
        {
            var parent = Parent("a", "b");
            // Renaming re-keys the node: adding "a" then adds a new node, and adding "z" moves the
            // renamed node to the end, giving b,a,z.
            parent.Items[0].Name = "z";

            parent.Items.Add(Node("Child", "a"));
            parent.Items.Add(Node("Child", "z"));

            Assert.Equal("b,a,z", Names(parent.Items));
        }

        [WeakEventsFact]
        public void ReplaceItems_KeepsNodesStillListedDropsTheRestAndAppendsNewOnes()
        {
            var parent = Parent("a", "b", "c");
            IContextNode b = parent.Items[1], c = parent.Items[2];

            // Kept nodes come first in their old order and new ones follow as listed, so a is
            // dropped and the second d is ignored as a repeated key.
            parent.Items.ReplaceItems(new IContextNode[] { Node("Child", "d"), c, Node("Child", "b"), Node("Child", "d") });

            // b is listed as another instance with the same key, so the old b goes and the new one
            // is appended.
            Assert.Equal("c,d,b", Names(parent.Items));
            Assert.Same(c, parent.Items[0]);
            Assert.NotSame(b, parent.Items[2]);
            Assert.Null(b.Parent);
        }

        [WeakEventsFact]
        public void DeferChangeEvent_SendsOneResetWhenTheOutermostScopeEnds()
        {
            var parent = Parent("a");
            var actions = new List<NotifyCollectionChangedAction>();
            parent.Items.CollectionChanged += (s, e) => actions.Add(e.Action);

            // Only the end of the outermost scope raises an event, one Reset for both the add and
            // the remove; the empty scope after it raises nothing.
            using (parent.Items.DeferChangeEvent())
            {
                using (parent.Items.DeferChangeEvent())
                {
                    parent.Items.Add(Node("Child", "b"));
                }
                parent.Items.RemoveAt(0);
                Assert.Empty(actions);
            }
            using (parent.Items.DeferChangeEvent())
            {
            }

            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, actions.ToArray());
            Assert.Equal("b", Names(parent.Items));
        }
    }
}
