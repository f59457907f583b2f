using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Integral.Common.Persistence;
using ObraNia.Context;

namespace Syraro
{
    /// <summary>
    /// The navigation tree of the main window: one TreeViewItem per node of its context manager
    /// (the item's Header is the node), kept in step when the manager rebuilds. Selecting an item
    /// makes its node the manager's selection and the other way round; dragging an item hands its
    /// node's object to the drop targets.
    /// </summary>
    public class ContextTreeView : TreeView
    {
        public static readonly DependencyProperty ContextManagerProperty = DependencyProperty.Register(
            "ContextManager", typeof(IContextManager), typeof(ContextTreeView),
            new FrameworkPropertyMetadata(null, ContextManager_Changed));

        /// <summary>
        /// Set while one side pushes the selection to the other, or while items are rebuilt, so the
        /// change events this causes don't echo back.
        /// </summary>
        private bool _syncing;
        private Point? _dragStart;

        public IContextManager ContextManager
        {
            get { return GetValue(ContextManagerProperty) as IContextManager; }
            set { SetValue(ContextManagerProperty, value); }
        }

        private static void ContextManager_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ContextTreeView tree = (ContextTreeView)obj;
            IContextManager old = e.OldValue as IContextManager;
            if (old != null)
            {
                // The old manager is unhooked so it no longer drives this tree.
                old.ContextNodeChanged -= tree.Manager_ContextNodeChanged;
                old.SelectedItemsChanged -= tree.Manager_SelectedItemsChanged;
            }
            IContextManager mgr = e.NewValue as IContextManager;
            if (mgr != null)
            {
                mgr.ContextNodeChanged += tree.Manager_ContextNodeChanged;
                mgr.SelectedItemsChanged += tree.Manager_SelectedItemsChanged;
                mgr.Invalidate();
            }
            // Runs also when the manager is cleared; the tree is then emptied.
            tree.Synchronize();
        }

        /// <summary>
        /// Selects the item of the node, opening its parents and scrolling it into view.
        /// </summary>
        public void SelectTreeViewItem(IContextNode node)
        {
            TreeViewItem item = FindItem(Items, node);
            if (item == null)
                return;
            // The climb stops at the tree itself, which is not a TreeViewItem.
            for (ItemsControl parent = ItemsControlFromItemContainer(item); parent is TreeViewItem; parent = ItemsControlFromItemContainer(parent))
                ((TreeViewItem)parent).IsExpanded = true;
            item.IsSelected = true;
            item.BringIntoView();
        }

        /// <summary>
        /// Opens every system (and the levels above it) to show its cameras.
        /// </summary>
        public void ExpandSystems()
        {
            SetSystemsExpanded(Items, true);
        }

        /// <summary>
        /// Closes every system; the levels above stay as they are.
        /// </summary>
        public void CollapseSystems()
        {
            SetSystemsExpanded(Items, false);
        }

        private static bool SetSystemsExpanded(ItemCollection items, bool expand)
        {
            bool found = false;
            // Every item is a TreeViewItem, since Synchronize only ever adds those.
            foreach (TreeViewItem item in items)
            {
                IContextNode node = item.Header as IContextNode;
                if (node != null && node.ContextObject is IIntegralSystem)
                {
                    item.IsExpanded = expand;
                    found = true;
                }
                else if (SetSystemsExpanded(item.Items, expand) && expand)
                {
                    item.IsExpanded = true;
                    found = true;
                }
            }
            return found;
        }

        private void Manager_ContextNodeChanged(object sender, ContextNodeEventArgs e)
        {
            // Changes raised off the UI thread are posted to the dispatcher, since the items can
            // only be touched there.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new System.Action(Synchronize));
                return;
            }
            Synchronize();
        }

        private void Manager_SelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Off the UI thread, a selection change is dropped rather than posted.
            if (_syncing || !CheckAccess())
                return;
            IContextManager mgr = ContextManager;
            if (mgr != null && mgr.SelectedItems.Count > 0)
            {
                _syncing = true;
                try
                {
                    // Only the first selected node is shown as selected in the tree.
                    SelectTreeViewItem(mgr.SelectedItems[0]);
                }
                finally
                {
                    _syncing = false;
                }
            }
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            IContextManager mgr = ContextManager;
            TreeViewItem item = e.NewValue as TreeViewItem;
            // Changes made during a sync are not passed back to the manager.
            if (_syncing || mgr == null || item == null || !(item.Header is IContextNode))
                return;
            _syncing = true;
            try
            {
                mgr.SetSelectedItems(new IContextNode[] { (IContextNode)item.Header }, SelectionTypes.Replace);
            }
            finally
            {
                _syncing = false;
            }
        }

        /// <summary>
        /// A right click selects the item under the pointer before the task menu opens.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            TreeViewItem item = ContainerOf(e.OriginalSource as DependencyObject);
            if (item != null)
                item.IsSelected = true;
            base.OnPreviewMouseRightButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A drag can start only from a press on an item; a press elsewhere clears the start
            // point.
            _dragStart = ContainerOf(e.OriginalSource as DependencyObject) != null ? e.GetPosition(this) : (Point?)null;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Once the pointer moves past the system drag distance with the button held, the
        /// selected node's object is dragged.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (_dragStart == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            Vector moved = e.GetPosition(this) - _dragStart.Value;
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            // Cleared before dragging so that one press starts at most one drag.
            _dragStart = null;
            TreeViewItem item = SelectedItem as TreeViewItem;
            IContextNode node = item != null ? item.Header as IContextNode : null;
            if (node != null && node.ContextObject != null)
            {
                object obj = node.ContextObject;
                // The object is also kept on DragDropHelper; the data format is its runtime type.
                DragDropHelper.DragDropObject = obj;
                DragDrop.DoDragDrop(item, new DataObject(obj.GetType(), obj), DragDropEffects.Copy);
            }
        }

        private static TreeViewItem ContainerOf(DependencyObject o)
        {
            while (o != null && !(o is TreeViewItem))
                o = o is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(o) : LogicalTreeHelper.GetParent(o);
            return o as TreeViewItem;
        }

        /// <summary>
        /// Rebuilds the items from the manager's nodes, matching them by Path so that items
        /// whose node is still there keep their expansion and selection.
        /// </summary>
        private void Synchronize()
        {
            IContextManager mgr = ContextManager;
            // The previous flag is restored afterwards, so a rebuild during a selection sync
            // doesn't clear the flag early.
            bool wasSyncing = _syncing;
            _syncing = true;
            try
            {
                Synchronize(Items, mgr != null ? (IEnumerable<IContextNode>)mgr.Items : new IContextNode[0]);
            }
            finally
            {
                _syncing = wasSyncing;
            }
        }

        private static void Synchronize(ItemCollection items, IEnumerable<IContextNode> nodes)
        {
            List<IContextNode> remaining = new List<IContextNode>(nodes);
            for (int i = 0; i < items.Count; i++)
            {
                TreeViewItem item = (TreeViewItem)items[i];
                string path = ((IContextNode)item.Header).Path;
                // The first remaining node with the same Path is matched, so nodes with equal
                // paths pair up in order.
                int index = remaining.FindIndex(n => n.Path == path);
                if (index < 0)
                {
                    // Stepping i back keeps the next item from being skipped after the removal.
                    items.RemoveAt(i--);
                    continue;
                }
                // The header is replaced by the current node, so FindItem, which compares by
                // reference, finds the manager's nodes.
                item.Header = remaining[index];
                Synchronize(item.Items, remaining[index].Items);
                // Matched nodes are taken out, so whatever remains afterwards is new.
                remaining.RemoveAt(index);
            }
            // New nodes are appended after the kept items, in the manager's order.
            foreach (IContextNode node in remaining)
            {
                TreeViewItem item = new TreeViewItem { Header = node };
                items.Add(item);
                Synchronize(item.Items, node.Items);
            }
        }

        private static TreeViewItem FindItem(ItemCollection items, IContextNode node)
        {
            foreach (TreeViewItem item in items)
            {
                if (ReferenceEquals(item.Header, node))
                    return item;
                TreeViewItem found = FindItem(item.Items, node);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
