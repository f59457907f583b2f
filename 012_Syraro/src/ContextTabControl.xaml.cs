/*
 * Mirrors the tree of context nodes held by an IContextManager as tabs. Each root node becomes a
 * tab whose content is a TreeView holding that root's descendants, and rebuilds reconcile existing
 * items with the manager's nodes by matching Path. Selection flows both ways. When the manager's
 * selection changes, the matching tab and tree item are selected. When the user selects a tab, a
 * tree item or right-clicks an item, one node is pushed back to the manager as a replace. The
 * counter _forcedChange is shared by every handler, so a change made in one direction is not
 * echoed back. Pressing on a tree item and moving past the system drag size starts a copy drag of
 * the node's context object.
 */
namespace Syraro
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using System.ComponentModel;
    using ObraNia.Context;
    using ObraNia.Sources.UI;

    /// <summary>
    /// Interaction logic for ContextTabControl.xaml
    /// </summary>
    public partial class ContextTabControl : TabControl
    {
        /// <summary>
        /// Area around the last left-button press on a tree item; moving outside it starts a drag.
        /// Rect.Empty means no drag is pending.
        /// </summary>
        private Rect _dragRect = Rect.Empty;
        /// <summary>
        /// Tree item pressed together with _dragRect; cleared on mouse up and after a drag attempt.
        /// </summary>
        private TreeViewItem _dragItem = null;
        /// <summary>
        /// Re-entrancy counter: above zero means a synchronisation or selection push is in
        /// progress, and the handlers return early. Each raise is paired with a decrement in a
        /// finally block, so an exception cannot leave it raised.
        /// </summary>
        private int _forcedChange = 0;

        public ContextTabControl()
        {
            this.InitializeComponent();

            // Setting this runs NodeStyle_Changed and so Refresh, which does nothing while
            // ContextManager is still null.
            this.SubtreeStyle = this.Resources["Default_SubTreeStyle"] as Style;
        }

        #region Properties
        /// <summary>
        /// The three style properties are applied only when AddItem or SynchronizeItems creates a
        /// tab, tree view or tree item. Existing items that are matched by Path during Refresh keep
        /// the style they were created with.
        /// </summary>
        public static DependencyProperty RootItemStyleProperty = DependencyProperty.Register("RootItemStyle", typeof(Style), typeof(ContextTabControl),
            new FrameworkPropertyMetadata((Style)null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, NodeStyle_Changed));

        [DefaultValue(null)]
        public Style RootItemStyle
        {
            get { return GetValue(RootItemStyleProperty) as Style; }
            set { SetValue(RootItemStyleProperty, value); }
        }

        public static DependencyProperty SubtreeStyleProperty = DependencyProperty.Register("SubtreeStyle", typeof(Style), typeof(ContextTabControl),
            new FrameworkPropertyMetadata((Style)null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, NodeStyle_Changed));

        [DefaultValue(null)]
        public Style SubtreeStyle
        {
            get { return GetValue(SubtreeStyleProperty) as Style; }
            set { SetValue(SubtreeStyleProperty, value); }
        }

        public static DependencyProperty SubtreeItemStyleProperty = DependencyProperty.Register("SubtreeItemStyle", typeof(Style), typeof(ContextTabControl),
            new FrameworkPropertyMetadata((Style)null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, NodeStyle_Changed));

        [DefaultValue(null)]
        public Style SubtreeItemStyle
        {
            get { return GetValue(SubtreeItemStyleProperty) as Style; }
            set { SetValue(SubtreeItemStyleProperty, value); }
        }

        /// <summary>
        /// Shared change callback for all three style properties; a change triggers a full Refresh
        /// against the current manager.
        /// </summary>
        private static void NodeStyle_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ContextTabControl ctrl = obj as ContextTabControl;
            if (ctrl != null)
            {
                ctrl.Refresh();
            }
        }
        #endregion

        #region Dependency Properties

        public static DependencyProperty ContextManagerProperty = DependencyProperty.Register("ContextManager", typeof(IContextManager), typeof(ContextTabControl),
            new FrameworkPropertyMetadata((IContextManager)null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, ContextManager_Changed));

        [DefaultValue(null)]
        public IContextManager ContextManager
        {
            get { return GetValue(ContextManagerProperty) as IContextManager; }
            set { SetValue(ContextManagerProperty, value); }
        }
        
        /// <summary>
        /// Moves both event subscriptions from the old manager to the new one, so the control
        /// listens to one manager at a time, then rebuilds. When the new value is null, Refresh
        /// does nothing and the tabs built for the old manager stay in place.
        /// </summary>
        public static void ContextManager_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ContextTabControl ctrl = obj as ContextTabControl;
            if (ctrl != null)
            {
                IContextManager mgr = e.OldValue as IContextManager;
                if (mgr != null)
                {
                    mgr.ContextNodeChanged -= ctrl.Context_Changed;
                    mgr.SelectedItemsChanged -= ctrl.ContextSelection_Changed;
                }

                mgr = e.NewValue as IContextManager;
                if (mgr != null)
                {
                    mgr.ContextNodeChanged += ctrl.Context_Changed;
                    mgr.SelectedItemsChanged += ctrl.ContextSelection_Changed;
                }

                ctrl.Refresh();
            }
        }

        #endregion

        #region Event Handling
        /// <summary>
        /// Rebuilds tabs and trees when the manager reports a node change, unless this control is
        /// itself synchronising. The manager is taken from sender rather than from the
        /// ContextManager property.
        /// </summary>
        private void Context_Changed(object sender, ContextNodeEventArgs e)
        {
            if (_forcedChange > 0)
                return;

            System.Threading.Interlocked.Increment(ref _forcedChange);
            try
            {
                IContextManager mgr = sender as IContextManager;
                if (mgr != null)
                {
                    SynchronizeRoots(mgr);
                }
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref _forcedChange);
            }
        }

        /// <summary>
        /// Mirrors the manager's selection into the tabs. Only the first selected node is used: the
        /// tab whose header is that node's top-most ancestor is selected, and the node's tree item
        /// is selected and scrolled into view. If no tab holds that ancestor, nothing changes.
        /// </summary>
        private void ContextSelection_Changed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_forcedChange > 0)
                return;

            IContextManager mgr = this.ContextManager;
            if (mgr == null)
            {
                return; // Nothing to synchronise
            }

            System.Threading.Interlocked.Increment(ref _forcedChange);
            try
            {
                IContextNode sel = null;
                if (mgr.SelectedItems.Count > 0)
                {
                    //Find the Selected Path
                    sel = mgr.SelectedItems[0];
                    // Follows Parent links up to the node with no parent; a selected node without
                    // a parent is its own root.
                    IContextNode root = sel;
                    while (root != null)
                    {
                        if (root.Parent == null)
                            break;
                        root = root.Parent; 
                    }


                    //Find proper root
                    foreach (TabItem tabItem in this.Items)
                    {
                        // Compared by reference, not by Path; SynchronizeRoots puts the manager's
                        // current node objects into headers, so this matches once the tabs have
                        // been synchronised with those objects.
                        if (ReferenceEquals(tabItem.Header, root))
                        {
                            tabItem.IsSelected = true;
                            TreeView treeView = tabItem.Content as TreeView;
                            if (treeView != null)
                            {
                                TreeViewItem tvSel = treeView.SelectedItem as TreeViewItem;
                                // When the selected node is the root itself it is not among the
                                // tree items, so tvItem is null and any tree selection in that tab
                                // is cleared, leaving only the tab selected.
                                TreeViewItem tvItem = FindItem(treeView.Items, sel);
                                if (tvItem == null)
                                {
                                    if (tvSel != null)
                                        tvSel.IsSelected = false;
                                }
                                else
                                {
                                    // Selection is only moved when it differs, so reselecting the
                                    // same node does not scroll the tree again.
                                    if (!Object.Equals(tvSel, tvItem))
                                    {
                                        if (tvSel != null)
                                            tvSel.IsSelected = false;
                                        tvItem.IsSelected = true;
                                        tvItem.BringIntoView();
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    //Deselect any selected elements
                    TabItem tabItem = this.SelectedItem as TabItem;
                    // With an empty manager selection, only the tree selection in the currently
                    // selected tab is cleared; the tab itself stays selected.
                    if (tabItem != null)
                    {
                        TreeView treeView = tabItem.Content as TreeView;
                        //Unselect selected item
                        TreeViewItem tvSel = treeView.SelectedItem as TreeViewItem;
                        if (tvSel != null)
                            tvSel.IsSelected = false;
                    }
                }
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref _forcedChange);
            }
        }
        #endregion

        #region Synchronize

        /// <summary>
        /// Asks the manager to invalidate and then reconciles all tabs. The counter is raised
        /// first, so events raised back into this control during these calls are ignored.
        /// </summary>
        private void Refresh()
        {
            IContextManager mgr = ContextManager;
            if (mgr != null)
            {
                System.Threading.Interlocked.Increment(ref _forcedChange);
                try
                {
                    mgr.Invalidate();
                    SynchronizeRoots(mgr);
                }
                finally
                {
                    System.Threading.Interlocked.Decrement(ref _forcedChange);
                }
            }
        }

        

        /// <summary>
        /// Reconciles the tabs with the manager's root nodes by Path. Example: tabs A, B and
        /// manager items B, C. A is removed, B gets the new node object and its subtree
        /// synchronised, and C is appended as a new tab. Existing tabs keep their positions and new
        /// tabs go at the end. When two manager nodes share a Path, FindIndex pairs an existing tab
        /// with the first of them, and the other becomes a new tab.
        /// </summary>
        private void SynchronizeRoots(IContextManager mgr)
        {
            if (mgr != null)
            {
                // Working copy of the manager's items; each matched node is removed from it, so
                // what is left at the end are nodes with no tab yet.
                List<IContextNode> newItems = new List<IContextNode>(mgr.Items);

                // ensure all elements in the search tree are mapped in the mgr
                for (int i = 0; i < this.Items.Count; i++)
                {
                    TabItem tabItem = this.Items[i] as TabItem;
                    IContextNode tabNode = tabItem.Header as IContextNode;
                    int index = newItems.FindIndex(delegate(IContextNode contextItem)
                    {
                        return String.Equals(tabNode.Path, contextItem.Path);
                    });
                    if (index >= 0)
                    {
                        // update the header
                        tabItem.Header = newItems[index];
                        // synchronize the items
                        SynchronizeItems(tabItem, newItems[index].Items);
                        // remove the node from the list of unhandled nodes
                        newItems.RemoveAt(index);
                    }
                    else
                    {
                        // remove the node from the tabs
                        RemoveItem(tabItem);
                        // Tab node has no counterpart in the manager.
                        i--;    // bring the index back to point to the same item - used since the current item has been removed
                    }
                }

                // add remaining items from the model into the search tree
                foreach (IContextNode newItem in newItems)
                {
                    TabItem tab = AddItem(newItem);
                    SynchronizeItems(tab, newItem.Items);
                }
            }
        }

        /// <summary>
        /// Creates the tab's TreeView on first use, with the subtree style and the selection
        /// handler. Later calls reuse it, then reconcile its items.
        /// </summary>
        private void SynchronizeItems(TabItem tab, ContextNodeCollection contextItems)
        {
            if (tab == null)
                return;

            TreeView treeView = tab.Content as TreeView;
            if (treeView == null)
            {
                treeView = new TreeView();
                treeView.Style = SubtreeStyle;
                treeView.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(SubtreeSelection_Changed);
                tab.Content = treeView;
            }

            SynchronizeItems(treeView.Items, contextItems);
        }

        /// <summary>
        /// Same Path-matching reconcile as SynchronizeRoots, applied recursively one tree level at
        /// a time; a null node collection empties the level.
        /// </summary>
        private void SynchronizeItems(ItemCollection treeViewItems, ContextNodeCollection contextItems)
        {
            if (treeViewItems == null)
                return;

            if (contextItems == null)
            {
                // The paired decrement and increment keep i at 0, so the first item is removed on
                // every pass until the collection is empty; this depends on RemoveItem taking the
                // item out of this collection.
                for (int i = 0; i < treeViewItems.Count; i--, i++)
                {
                    TreeViewItem item = treeViewItems[i] as TreeViewItem;
                    RemoveItem(item);
                }
            }
            else
            {
                // Working copy; matched nodes are removed, leaving only nodes that still need tree
                // items.
                List<IContextNode> newItems = new List<IContextNode>(contextItems);

                // ensure all elements in the search tree are mapped in the map
                for (int i = 0; i < treeViewItems.Count; i++)
                {
                    TreeViewItem item = treeViewItems[i] as TreeViewItem;
                    IContextNode treeCtx = item.Header as IContextNode;
                    int index = newItems.FindIndex(delegate(IContextNode contextItem)
                    {
                        return String.Equals(treeCtx.Path, contextItem.Path);
                    });
                    if (index >= 0)
                    {
                        item.Header = newItems[index];
                        SynchronizeItems(item.Items, newItems[index].Items);
                        newItems.RemoveAt(index);
                    }
                    else
                    {
                        RemoveItem(item);
                        i--;    //We removed the current item, we need to use the same index which is about to have the next item..
                    }
                }

                // add remaining items from the model into the search tree
                foreach (IContextNode newItem in newItems)
                {
                    // Nodes without a tree item are appended after the matched ones, and their
                    // whole subtree is built recursively.
                    TreeViewItem tvItem = AddItem(newItem, treeViewItems);
                    SynchronizeItems(tvItem.Items, newItem.Items);
                }
            }
        }

        /// <summary>
        /// Creates a tab for a root node with the root style and appends it; returns null for a
        /// null node.
        /// </summary>
        private TabItem AddItem(IContextNode node)
        {
            if (node == null)
                return null;

            TabItem tabItem = new TabItem();
            tabItem.Style = this.RootItemStyle;
            tabItem.Header = node;
            this.Items.Add(tabItem);
            return tabItem;
        }

        /// <summary>
        /// Creates a tree item for a node with the item style and appends it to the given
        /// collection; returns null when either argument is null.
        /// </summary>
        private TreeViewItem AddItem(IContextNode node, ItemCollection items)
        {
            if (node == null || items == null)
                return null;

            TreeViewItem newItem = new TreeViewItem();
            newItem.Style = this.SubtreeItemStyle;
            newItem.Header = node;
            items.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// Tears a tab down depth-first: child tree items first, then the tree view's handler.
        /// Detaching the handler stops the removed tree from pushing selection into the manager.
        /// Content, Header and Style are cleared before the tab is removed from the control.
        /// </summary>
        private void RemoveItem(TabItem item)
        {
            if (item == null)
                return;

            TreeView treeView = item.Content as TreeView;

            // remove all children before removing this item
            if (treeView != null)
            {
                // Each RemoveItem call takes item 0 out of the collection, and the i-- keeps the
                // index at 0 until it is empty.
                for (int i = 0; i < treeView.Items.Count; i++)
                {
                    RemoveItem(treeView.Items[i] as TreeViewItem);
                    i--;
                }

                // remove nested nodes
                treeView.Items.Clear();

                // handle events
                treeView.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(SubtreeSelection_Changed);
            }

            //dismiss all bindings on properties
            item.Content = null;
            item.Header = null;
            item.Style = null;

            this.Items.Remove(item);
        }

        /// <summary>
        /// Removes a tree item's descendants depth-first, clears its header and style, then
        /// detaches it from its parent.
        /// </summary>
        private void RemoveItem(TreeViewItem item)
        {
            if (item == null)
                return;

            // remove all children before removing this item
            for (int i = 0; i < item.Items.Count; i++)
            {
                RemoveItem(item.Items[i] as TreeViewItem);
                // The child at index 0 was just removed, so the index is held at 0.
                i--;
            }

            // remove nested nodes
            item.Items.Clear();

            // dismiss all bindings on properties
            item.Header = null;
            item.Style = null;

            // Parent is the logical parent, the TreeView or TreeViewItem whose Items holds this
            // item.
            ItemsControl daddy = item.Parent as ItemsControl;
            if (daddy != null)
            {
                daddy.Items.Remove(item);
            }
        }

        /// <summary>
        /// Finds the tree item whose header is this exact node object. All items in a collection
        /// are checked directly before any of them is searched recursively, in order. The first
        /// match is returned, or null when there is none.
        /// </summary>
        private TreeViewItem FindItem(ItemCollection items, IContextNode node)
        {
            if (items == null)
                return null;

            foreach (object x in items)
            {
                TreeViewItem xItem = (TreeViewItem)x;
                //Check direct match first
                if (ReferenceEquals(xItem.Header, node))
                {
                    return xItem;
                }
            }

            foreach (object x in items)
            {
                TreeViewItem xItem = (TreeViewItem)x;
                //Check children
                var ret = FindItem(xItem.Items, node);
                if (ret != null)
                    return ret;
            }
            return null;
        }

        #endregion

        #region Event Handling
        /// <summary>
        /// A tab change pushes that tab's selection into the manager before the base class raises
        /// SelectionChanged.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
           UpdateContextSelection();
           base.OnSelectionChanged(e);
        }

        /// <summary>
        /// Handler attached to every tree view created in SynchronizeItems; a tree selection change
        /// is pushed to the manager.
        /// </summary>
        private void SubtreeSelection_Changed(object sender, RoutedEventArgs e)
        {
            UpdateContextSelection();
        }

        /// <summary>
        /// Pushes the tree selection into the manager as a single-item replace. When no tree item
        /// is selected, the manager's selection is left as it was rather than cleared, unless the
        /// tab has no tree items: then its root node is pushed.
        /// </summary>
        private void UpdateContextSelection()
        {
            // Skipped while a synchronisation or another push is running, so selections made to
            // mirror the manager are not sent back to it.
            if (_forcedChange > 0)
                return;

            System.Threading.Interlocked.Increment(ref _forcedChange);
            try
            {
                //Find selection in treeview it may or may not be the same as the context selection
                IContextNode node = null;
                TabItem tabItem = this.SelectedItem as TabItem;
                if (tabItem != null)
                {
                    TreeView treeView = tabItem.Content as TreeView;
                    if (treeView != null)
                    {
                        TreeViewItem tvItem = treeView.SelectedItem as TreeViewItem;
                        if (tvItem != null)
                        {
                            node = tvItem.Header as IContextNode;
                        }
                        else if (IsLoaded && treeView.Items.Count == 0)
                        {
                            // A tab with nothing under its root (the primary navigation's modes)
                            // stands for its root; the tab selected by itself before the control
                            // is loaded is no one's choice.
                            node = tabItem.Header as IContextNode;
                        }
                    }
                }

                IContextManager mgr = ContextManager;
                if (mgr != null && node != null)
                {
                    // Replace swaps the manager's whole selection for this single node. The
                    // SelectedItemsChanged event this can raise reaches ContextSelection_Changed
                    // while the counter is raised, so it is ignored.
                    mgr.SetSelectedItems(new IContextNode[] { node }, System.ComponentModel.Design.SelectionTypes.Replace);
                }
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref _forcedChange);
            }
        }
        #endregion

        /// <summary>
        /// Right-clicking a tree item selects it and pushes it into the manager. The walk up the
        /// visual tree stops at the first TreeViewItem but gives up on reaching a TreeView or
        /// TabItem first, so clicks on empty tree space or tab headers select nothing. An item that
        /// is already selected would raise no selection change, so its selection is pushed
        /// directly.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // Find the element under the mouse
            DependencyObject obj = InputHitTest(e.GetPosition(this)) as DependencyObject;
            while (obj != null)
            {
                if (obj is TabItem)
                {
                    obj = null;
                    break;
                }
                if (obj is TreeView)
                {
                    obj = null;
                    break;
                }
                if (obj is TreeViewItem)
                {
                    break;
                }
                obj = VisualTreeHelper.GetParent(obj);
            }

            TreeViewItem item = obj as TreeViewItem;
            if (item != null)
            {
                if (item.IsSelected)
                    UpdateContextSelection();
                else
                    item.IsSelected = true;
            }

            base.OnMouseRightButtonDown(e);
        }

        /// <summary>
        /// Records a possible drag start. The rectangle is centred on the click and sized to the
        /// system drag size; with a 4 by 4 size and a click at (100, 50), it spans 98 to 102
        /// horizontally and 48 to 52 vertically.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e.Source is TreeViewItem)
            {
                _dragItem = e.Source as TreeViewItem;
                System.Drawing.Size dragSize = System.Windows.Forms.SystemInformation.DragSize;
                var clickPoint = e.GetPosition(this);
                _dragRect = new Rect(clickPoint.X - (dragSize.Width / 2.0), clickPoint.Y - (dragSize.Height / 2.0), dragSize.Width, dragSize.Height);
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Releasing a button cancels a pending drag before any movement starts one.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            _dragRect = Rect.Empty;
            _dragItem = null;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Starts a drag when the left button is still down and the pointer has left _dragRect. The
        /// pressed node's context object is offered as a copy under its runtime type, and is also
        /// stored in DragDropHelper.DragDropObject. DoDragDrop returns only when the drag ends.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var mousePos = e.GetPosition(this);
                if (_dragItem != null && !_dragRect.IsEmpty && !_dragRect.Contains(mousePos.X,mousePos.Y))
                {
                    object obj = (_dragItem.Header as IContextNode).ContextObject;
                    if (obj != null)
                    {
                        DataObject data = new DataObject(obj.GetType(), obj);
                        DragDropHelper.DragDropObject = obj;
                        DragDrop.DoDragDrop(_dragItem, data, DragDropEffects.Copy);
                    }

                    // Cleared whether or not a drag ran, including when the node has no context
                    // object, so a new press is needed before the next drag.
                    _dragRect = Rect.Empty;
                    _dragItem = null;
                }
            }
        }
    }
}
