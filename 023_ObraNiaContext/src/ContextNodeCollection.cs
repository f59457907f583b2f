/*
 * Keeps an observable list of context nodes in step with a dictionary that indexes each attached
 * node by a "Key:Name" string. Insert, remove, set and clear go through Attach and Detach, which
 * set or clear the node's Parent and subscribe to or drop weak "Name" change events. A rename
 * re-keys the dictionary entry. DeferChangeEvent suppresses collection-changed notifications until
 * the outermost scope ends, then raises a single Reset if anything changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace ObraNia.Context
{
    public sealed class ContextNodeCollection : ObservableCollection<IContextNode>, IWeakEventListener
    {
        /// <summary>
        /// Holds exactly the attached nodes, under CreateKey, so InsertItem and ReplaceItems can
        /// test membership by key without scanning the list.
        /// </summary>
        readonly Dictionary<String, IContextNode> _nodes;
        readonly ContextNode _owner;

        internal static ContextNode _nullOwner;
        /// <summary>
        /// Lazily built sentinel owner; a collection owned by it neither enforces nor assigns node
        /// parents.
        /// </summary>
        internal static ContextNode NullOwner
        {
            get
            {
                if (_nullOwner == null)
                {
#pragma warning disable 0618 // Don't warn about using an obsolete method.
                        _nullOwner = new ContextNode(null);
#pragma warning restore 0618
                }
                return _nullOwner;
            }
        }

        internal ContextNodeCollection(ContextNode owner)
        {
            _owner = owner;
            _nodes = new Dictionary<String, IContextNode>();
        }

        public IContextNode Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// Reconciles the list with items by key and reference inside one deferral. For current [A,
        /// B] and items [B, C], A is removed, B is kept in place and C is appended, giving [B, C]
        /// and one Reset event.
        /// </summary>
        public void ReplaceItems(IEnumerable<IContextNode> items)
        {
            using (DeferChangeEvent())
            {
                // If two items share a key, the first one wins and later ones are ignored.
                Dictionary<String, IContextNode> newNodes = new Dictionary<String, IContextNode>();
                foreach (IContextNode node in items)
                {
                    String key = CreateKey(node);
                    if (!newNodes.ContainsKey(key))
                    {
                        newNodes.Add(CreateKey(node), node);
                    }
                }

                // Remove old nodes
                for (Int32 i = 0; i < Count; i++)
                {
                    IContextNode to = null;

                    IContextNode from = this[i];
                    String fromKey = CreateKey(from);
                    // A node is dropped if its key is absent or now maps to a different instance;
                    // the i-- stops the loop from skipping the element that shifts into slot i.
                    if (!newNodes.TryGetValue(fromKey, out to) || !Object.ReferenceEquals(from, to))
                        RemoveAt(i--);
                }

                // Add new nodes
                foreach (KeyValuePair<String, IContextNode> from in newNodes)
                {
                    IContextNode to = null;
                    // After the removals _nodes holds only kept nodes, so only new or replacing
                    // instances are added, each at the end.
                    if (!_nodes.TryGetValue(from.Key, out to) || !Object.ReferenceEquals(from.Value, to))
                        (this).Add(from.Value);
                }
            }
        }

        protected override void ClearItems()
        {
            // Each node is detached before the base clear so parents and listeners are released
            // while the nodes are still reachable.
            foreach (IContextNode node in this)
            {
                Detach(node);
            }
            base.ClearItems();
        }

        protected override void InsertItem(Int32 index, IContextNode item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Outside the sentinel owner, a node that already has a different parent must be
            // removed from it first.
            if (!Object.ReferenceEquals(Owner, NullOwner) && item.Parent != null && !Object.ReferenceEquals(item.Parent, Owner))
            {
                throw new InvalidOperationException(String.Format(
                    "Context node {0} already belongs to {1}. You must remove it from {1} before adding it to {2}",
                    item.Name, item.Parent, Owner));
            }

            // An item whose key is already present is treated as a move rather than a second copy.
            // With Count 3, inserting the item at index 0 again at index 3 becomes index 2, so
            // MoveItem(0, 2).
            if (_nodes.ContainsKey(CreateKey(item)))
            {
                Int32 oldIndex = IndexOf(item);
                // Correct if we are moving from inside to the end
                if (index == Count)
                    index = Count - 1;

                if (oldIndex != index && index < Count)
                    MoveItem(oldIndex, index);

                return;
            }

            Attach(item);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(Int32 index)
        {
            // Detach runs first because the node is no longer at this index after the base
            // removal.
            Detach(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(Int32 index, IContextNode item)
        {
            Detach(this[index]);
            base.SetItem(index, item);

            Attach(this[index]);
        }

        private String CreateKey(IContextNode node)
        {
            // A node with Key "k" and Name "x" yields "k:x".
            return String.Format("{0}:{1}", node.Key, node.Name);
        }

        private void Attach(IContextNode node)
        {
            // Every node must be a ContextNode; any other implementation makes this cast throw
            // InvalidCastException.
            ContextNode contextNode = (ContextNode)node;
            if (!Object.ReferenceEquals(Owner, NullOwner))
            {
                contextNode.Parent = Owner;
            }
            PropertyChangedEventManager.AddListener(contextNode, this, "Name");
            // Dictionary.Add throws if the key is already present, which InsertItem's earlier
            // check prevents.
            _nodes.Add(CreateKey(node), contextNode);
        }

        void Detach(IContextNode node)
        {
            ContextNode contextNode = (ContextNode)node;
            if (!Object.ReferenceEquals(Owner, NullOwner))
            {
                contextNode.Parent = null;
            }

            PropertyChangedEventManager.RemoveListener(contextNode, this, "Name");
            _nodes.Remove(CreateKey(node));
        }

        Boolean IWeakEventListener.ReceiveWeakEvent(Type managerType, Object sender, EventArgs e)
        {
            // We want to keep the _nodes dictionary up to date with node
            // renames.
            ContextNode node = sender as ContextNode;
            if (node != null)
            {
                String oldKey = null;
                // The stored key still reflects the old name, so the entry is found by reference.
                foreach (KeyValuePair<string, IContextNode> pair in _nodes)
                {
                    if (Object.ReferenceEquals(node, pair.Value))
                    {
                        oldKey = pair.Key;
                        break;
                    }
                }

                IContextNode value;
                if (oldKey != null && _nodes.TryGetValue(oldKey, out value) && Object.ReferenceEquals(value, node))
                    _nodes.Remove(oldKey);

                String newKey = CreateKey(node);
                // Any other node stored under the new key is displaced, so Add cannot throw.
                _nodes.Remove(newKey);
                _nodes.Add(newKey, node);
            }

            return true;
        }

        public IDisposable DeferChangeEvent()
        {
            return new DeferAction(this);
        }

        class DeferAction : IDisposable
        {
            /// <summary>
            /// Only the outermost scope gets a DisposeAction, so disposing a nested scope changes
            /// nothing.
            /// </summary>
            public DeferAction(ContextNodeCollection collection)
            {
                if (!collection.IsDeferring)
                {
                    collection.IsDeferring = true;
                    DisposeAction = o =>
                    {
                        collection.IsDeferring = false;
                        collection.FlushChanges();
                    };
                }
            }

            private Action<Object> DisposeAction { get; set; }

            #region IDisposable Members

            public void Dispose()
            {
                if (DisposeAction != null)
                    DisposeAction(null);
            }

            #endregion
        }

        /// <summary>
        /// Raises Reset only if some notification was swallowed while deferring.
        /// </summary>
        private void FlushChanges()
        {
            if (HasDeferredChanges && !IsDeferring)
            {
                HasDeferredChanges = false;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public Boolean IsDeferring { get; private set; }
        public Boolean HasDeferredChanges { get; private set; }

        /// <summary>
        /// Only collection-changed events are held back; property-change notifications from the
        /// base class are not routed through here.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (IsDeferring)
                HasDeferredChanges = true;
            else
                base.OnCollectionChanged(e);
        }
    }
}
