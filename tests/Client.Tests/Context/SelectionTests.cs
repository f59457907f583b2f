using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Linq;
using ObraNia.Context;
using Xunit;
using static Client.Tests.Context.TestProvider;

namespace Client.Tests.Context
{
    public class SelectionTests
    {
        /// <summary>
        /// One level of three Camera nodes, a, b and c, at the top of the tree. Invalidate runs
        /// here so Items is filled before any test selects from it.
        /// </summary>
        private static XmlContextManager Build()
        {
            var manager = new XmlContextManager("<group key=\"Camera\" />");
            manager.AddContextProvider(new TestProvider()
                .For("Camera", p => new IContextNode[] { Node("Camera", "a"), Node("Camera", "b"), Node("Camera", "c") }));
            manager.Invalidate();
            return manager;
        }

        private static IEnumerable<IContextNode> Pick(IContextManager manager, string names)
        {
            // Single throws when a name matches no node or several, so a mistyped list fails here
            // instead of selecting less. The lookup is lazy and runs when SetSelectedItems
            // enumerates it.
            return names.Split(',').Select(name => manager.Items.Single(n => n.Name == name));
        }

        [WeakEventsTheory]
        [InlineData(SelectionTypes.Replace, "b,c")]
        [InlineData(SelectionTypes.Auto, "b,c")]
        [InlineData(SelectionTypes.Add, "a,b,c")]
        [InlineData(SelectionTypes.Click, "a,b,c")]
        [InlineData(SelectionTypes.Remove, "a")]
        [InlineData(SelectionTypes.Toggle, "a,c")]
        public void SetSelectedItems_AppliesTheSelectionType(SelectionTypes type, string expected)
        {
            var manager = Build();
            // Every case starts from a,b and then applies b,c. Toggle drops b and adds c, Remove
            // leaves a, Add and Click give the union, and Replace and Auto keep b,c.
            manager.SetSelectedItems(Pick(manager, "a,b"), SelectionTypes.Replace);

            manager.SetSelectedItems(Pick(manager, "b,c"), type);

            Assert.Equal(expected, string.Join(",", manager.SelectedItems.Select(n => n.Name)));
        }

        [WeakEventsFact]
        public void SetSelectedItems_LeavesTheTreeAsItIsAndReportsEachChange()
        {
            var manager = Build();
            var actions = new List<NotifyCollectionChangedAction>();
            manager.SelectedItemsChanged += (s, e) => actions.Add(e.Action);

            manager.SetSelectedItems(Pick(manager, "a,b"), SelectionTypes.Replace);
            manager.SetSelectedItems(Pick(manager, "c"), SelectionTypes.Add);

            // Replace is reported as one Reset and Add as one Add, not one event per node.
            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Add }, actions.ToArray());
            // Selecting neither removes nor reparents nodes. All three stay in Items and keep the
            // null Parent of top-level nodes.
            Assert.Equal(3, manager.Items.Count);
            Assert.All(manager.SelectedItems, n => Assert.Null(n.Parent));
        }

        [WeakEventsFact]
        public void Invalidate_KeepsTheSelectedNodesOfTheRebuiltTree()
        {
            var manager = Build();
            manager.SetSelectedItems(Pick(manager, "b"), SelectionTypes.Replace);
            // Kept to check that the rebuild reuses this node object and that the selection still
            // holds it.
            IContextNode b = manager.Items[1];

            manager.Invalidate();

            Assert.Same(b, manager.Items[1]);
            Assert.Same(b, Assert.Single(manager.SelectedItems));
        }
    }
}
