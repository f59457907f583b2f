/*
 * Shows the cached system list in a WPF ListView with sortable, hideable and reorderable columns,
 * a free-text filter, and one extra column per user-added custom field. The constructor binds the
 * control to LocalCache.Instance.Systems and builds a context tree: one root node plus one child
 * node per system. That tree is kept in step with the collection and published through the context
 * events as the ListView selection changes. Column order, hidden columns and filter text are
 * written back to LocalCache.Instance.Configurations. The ColumnsChanging flag stops column
 * rebuilds from being saved as user reorders, and Dispose detaches the handlers the constructor
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using Integral;
using ObraNia.Sources;
using ObraNia.Context;
using Integral.Common.Persistence;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for SystemListOutputContent.xaml
    /// </summary>
    public partial class SystemListOutputContent : UserControl, IOutputContent
    {
        #region Variables and Constants
        /// <summary>
        /// Context key of the root node; each system's child node uses KEY_SystemListSystem
        /// instead.
        /// </summary>
        private const string KEY_SystemList = "Syraro.SystemListOutputContent";
        private const string KEY_SystemListSystem = "ObraNia.Persistence.IIntegralSystem";
        private const string KEY_BackgroundWorker = "System.ComponentModel.BackgroundWorker";
        /// <summary>
        /// Attached property holding each column's display name. Saved column order, saved hidden
        /// columns and the header context menu all identify columns by this value, so it must be
        /// set (by NameColumns) before any of them is used.
        /// </summary>
        private static DependencyProperty ColumnNameProperty =
            DependencyProperty.RegisterAttached("ColumnName", typeof(string), typeof(SystemListOutputContent));

        readonly System.Windows.Media.ImageSource FILTER_IMAGE = App.CreateImageSource("Filter_Image.png");
        readonly System.Windows.Media.ImageSource FILTERED_IMAGE = App.CreateImageSource("Filtered_Image.png");

        /// <summary>
        /// The collection from LocalCache.Instance.Systems; it is the DataContext, and its changes
        /// rebuild the context tree and the count label.
        /// </summary>
        private ObservableCollection<IIntegralSystem> _systems;
        private ConnectionManager _connectionManager;
        private string _type;
        private string _text = Properties.Resources.SystemListOutput_Text;
        /// <summary>
        /// Always starts with the root node, followed by the child nodes of the selected systems;
        /// exposed as SelectedContext.
        /// </summary>
        private List<IContextNode> _selectedNodes = new List<IContextNode>();
        /// <summary>
        /// Root of the context tree; its Items hold one node per system, and Dispose sets this
        /// field to null.
        /// </summary>
        private ContextNode _systemListNode;
        // Key = column, Value = HiddenColumn hence !Value = visible
        private Dictionary<TaggedGridViewColumn, bool> _advColsChecked = new Dictionary<TaggedGridViewColumn, bool>();
        #endregion
        #region SystemListOutputContent Constructor
        public SystemListOutputContent()
        {
            // The right-button handler is registered with handledEventsToo set to true, so it
            // still runs when a ListView item has already marked the press as handled.
            InitializeComponent();
            // Attach the event handlers.
            lv.AddHandler(FrameworkElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(ListView_MouseRightButtonDown), true);

            // Same collection as SystemList; the default view of this DataContext is what the
            // filter and sorting act on.
            _systems = LocalCache.Instance.Systems;
            _systems.CollectionChanged += SystemList_Changed;

            this.DataContext = _systems;

            _systemListNode = new ContextNode(KEY_SystemList);
            _systemListNode.ContextObject = this;
            // The tick count gives each instance of the control a distinct root node name.
            _systemListNode.Name = string.Format("SystemList_{0}", DateTime.UtcNow.Ticks);

            // Needs _systems and _systemListNode assigned first, because it reconciles the root's
            // children against the collection.
            BuildContextTree();

            // The initial selection context is the root node alone, since nothing is selected yet.
            _selectedNodes.Clear();
            _selectedNodes.Add(_systemListNode);
            OnSelectedContextChanged(EventArgs.Empty);

            LocalCache.Instance.AlarmPopup.PropertyChanged += AlarmPopup_PropertyChanged;
            // 85 shows the alarm popup column when unique system alarms are on; 0 collapses it.
            PART_AlarmPopupColumn.Width = LocalCache.Instance.AlarmPopup.IsUniqueSystemAlarm ? 85 : 0;

            // Runs before the column-change handler is attached, so creating the custom field
            // columns here is not saved as a new order. It also calls NameColumns, which
            // LoadColumnSettings relies on to match saved names.
            UpdateCustomFields();

            // Also runs before the column-change handler is attached, so moving columns into their
            // saved order does not trigger a save.
            LoadColumnSettings();

            (lv.View as GridView).Columns.CollectionChanged += GridViewColumns_CollectionChanged;

            LocalCache.Instance.Configurations.AddedFields.CollectionChanged += AddedFields_CollectionChanged;

            // The default view raises this when the filter changes which items are visible, which
            // keeps the visible count in the label current.
            CollectionViewSource.GetDefaultView(this.DataContext).CollectionChanged += DefaultView_CollectionChanged;

            //create a collection for advanced filter context menu
            CollectionViewSource gvColllection = new CollectionViewSource();
            // A filtered view over the columns supplies the advanced filter menu; AdvColFilter
            // decides which columns it lists.
            gvColllection.Filter += AdvColFilter;
            gvColllection.Source = gvCols.Columns;
            textBoxFilterContext.ItemsSource = gvColllection.View;
            // Each listed column starts out included in text filtering. The ContainsKey check is
            // needed because UpdateCustomFields has already added the custom field columns to the
            // dictionary.
            foreach (TaggedGridViewColumn col in gvColllection.View)
            {
                if (!_advColsChecked.ContainsKey(col))
                    _advColsChecked.Add(col, true);
            }
        }

        /// <summary>
        /// The first number is the items that pass the current filter (lv.Items); the second is the
        /// total in the cache.
        /// </summary>
        private void UpdateSystemTotals()
        {
            lblSystemCount.Content = string.Format(Properties.Resources.SystemList_Count, lv.Items.Count, LocalCache.Instance.Systems.Count);
        }

        private void DefaultView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateSystemTotals();
        }

        // for avoiding the reset of the columns order saving
        private bool ColumnsChanging { get; set; } = false;

        /// <summary>
        /// Sets ColumnsChanging while columns are added or removed, so
        /// GridViewColumns_CollectionChanged does not save each intermediate order. The finally
        /// block clears the flag even if the rebuild throws.
        /// </summary>
        private void AddedFields_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ColumnsChanging = true;
            try { UpdateCustomFields(); }
            finally
            {
                ColumnsChanging = false;
            }
        }

        /// <summary>
        /// Syncs the custom field columns with Configurations.AddedFields. A field that already has
        /// a column gets that column reused, matched by GuidTag; a field without one gets a new
        /// column. Each column's header and cell template are rebuilt either way. Afterwards,
        /// columns whose field no longer exists are removed, names are refreshed and the filter is
        /// rebuilt.
        /// </summary>
        private void UpdateCustomFields()
        {
            // create new columns for each custom field added
            foreach (SavedCustomFields savedCustomField in LocalCache.Instance.Configurations.AddedFields)
            {
                // Null when no column has a SavedCustomFields header with this GuidTag.
                var column = GetCustomFieldColumn(savedCustomField.GuidTag);

                bool createNew = column == null;

                if (createNew) column = new TaggedGridViewColumn();

                // Force a refresh of the column 
                column.Header = null;
                // Clearing the header first makes the assignment a real change even when it is the
                // same object, so the header display is refreshed.
                column.Header = savedCustomField;

                // Can track each added field with its GUID; this won't change as long as we exist
                column.Tag = savedCustomField.GuidTag;

                // The converter receives two values: the row system's AddedFieldValues (resolved
                // against the cell's data context) and a separate SavedCustomFields built from
                // this field's GuidTag and StrValue.
                MultiBinding mb = new MultiBinding();
                mb.Converter = new CustomFieldLookupConverter();
                mb.Mode = BindingMode.OneWay;
                Binding valuesBinding = new Binding();
                valuesBinding.Path = new PropertyPath("AddedFieldValues");
                mb.Bindings.Add(valuesBinding);
                Binding fieldBinding = new Binding();

                fieldBinding.Source = new SavedCustomFields(savedCustomField.GuidTag, savedCustomField.StrValue);
                mb.Bindings.Add(fieldBinding);
                // Each cell is an AutoHyperlink whose Content comes from the multi-binding above.
                var dt = new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(AutoHyperlink)) };
                dt.VisualTree.SetBinding(ContentControl.ContentProperty, mb);

                column.CellTemplate = dt;

                // Only new columns are appended and registered as included in filtering. Existing
                // columns keep their position and their filter setting.
                if (createNew)
                {
                    gvCols.Columns.Add(column);
                    _advColsChecked.Add(column, true);
                }
            }

            // Remove any columns if a custom field is removed
            List<GridViewColumn> deleteMe = new List<GridViewColumn>();
            // Columns to delete are collected first, because removing from the Columns collection
            // while enumerating it would throw.
            foreach (GridViewColumn col in (lv.View as GridView).Columns)
            {
                // Looking for custom fields to remove
                if (!(col.Header is SavedCustomFields)) continue;

                // A custom field column is dropped when no added field with the same GuidTag
                // remains.
                if (LocalCache.Instance.Configurations.AddedFields.FirstOrDefault(scf => scf.GuidTag == (col.Header as SavedCustomFields).GuidTag) == null)
                    deleteMe.Add(col);
            }

            deleteMe.ForEach(col =>
                {
                    (lv.View as GridView).Columns.Remove(col);
                    // Also removes the column from the filter dictionary, so the filter predicate
                    // no longer searches it.
                    _advColsChecked.Remove(col as TaggedGridViewColumn);
                });

            // Names are refreshed before the filter is rebuilt; calling the text handler with
            // nulls recreates the predicate over the current set of columns.
            NameColumns();
            TextBoxFilter_TextChanged(null, null);
        }

        /// <summary>
        /// Returns the first column in the ListView whose SavedCustomFields header carries the
        /// given GuidTag, or null if none does.
        /// </summary>
        private TaggedGridViewColumn GetCustomFieldColumn(string guid)
        {
            foreach (TaggedGridViewColumn col in (lv.View as GridView).Columns)
            {
                // Looking for custom fields and columns
                if (!(col.Header is SavedCustomFields)) continue;

                //find the column that contains the label we are looking for
                if ((col.Header as SavedCustomFields).GuidTag == guid)
                    return col;
            }

            return null;
        }

        /// <summary>
        /// Event handler for GridView Columns change (Used to Save those changes)
        /// </summary>
        private void GridViewColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Column changes made during a custom field rebuild are not saved.
            if (ColumnsChanging) return;

            GridView gridview = lv.View as GridView;

            // Captures the current order as the list of column names, then replaces the saved
            // order with it and persists the cache. This handler fires on every add, remove or
            // move, including a user dragging a header.
            List<string> headerList = new List<string>(gridview.Columns.Count);

            foreach (GridViewColumn col in gridview.Columns)
                headerList.Add(col.GetValue(ColumnNameProperty).ToString());

            LocalCache.Instance.Configurations.SystemColumnOrder.Clear();
            LocalCache.Instance.Configurations.SystemColumnOrder.AddRange(headerList);
            LocalCache.Instance.Save();
        }

        void AlarmPopup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Recomputed on any property change of AlarmPopup, using the same 85-or-0 rule as the
            // constructor.
            PART_AlarmPopupColumn.Width = LocalCache.Instance.AlarmPopup.IsUniqueSystemAlarm ? 85 : 0;
        }

        #endregion

        #region Public Properties & Methods

        internal ConnectionManager ConnectionManager
        {
            get { return _connectionManager; }
            set { _connectionManager = value; }
        }

        /// <summary>
        /// List of all the systems at this node.
        /// </summary>
        public ObservableCollection<IIntegralSystem> SystemList
        {
            get
            {
                return _systems;
            }
        }

        /// <summary>
        /// IIntegralSystem selected from the ListView.
        /// </summary>
        public IIntegralSystem SelectedItem
        {
            get
            {
                return (lv.SelectedItem as IIntegralSystem);
            }

            set
            {
                lv.SelectedItem = value;
            }
        }

        /// <summary>
        /// Flag indicating whether to show unique alarms per system.
        /// </summary>
        public bool IsUniqueSystemAlarm
        {
            get
            {
                return LocalCache.Instance.AlarmPopup.IsUniqueSystemAlarm;
            }
        }

        /// <summary>
        /// Forward call to the ConnectionManager.
        /// </summary>
        public void AutoConnectSystems()
        {
            // ConnectionManager must be assigned before this is called, or _connectionManager is
            // null.
            _connectionManager.AutoConnectSystems();
        }

        /// <summary>
        /// Connect the system through the connect system task.
        /// </summary>
        /// <param name="system"></param>
        public void ConnectSystem(IIntegralSystem system)
        {
            // Wraps the single system in a one-element array for the task.
            Tasks.ConnectSystemTask.ConnectSystems(App.IntegralApplication, new IIntegralSystem[] { system });
        }

        /// <summary>
        /// Forward call to the ConnectionManager
        /// </summary>
        /// <param name="system"></param>
        public void DisconnectSystem(IIntegralSystem system)
        {
            // Also depends on ConnectionManager having been assigned.
            _connectionManager.BeginDisconnection(system);
        }

        #endregion

        #region SystemList Event Handlers
        /// <summary>
        /// Respond to changes in the SystemList.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemList_Changed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A collection change first reconciles the context tree, then refreshes the counts.
            BuildContextTree();

            UpdateSystemTotals();
        }
        #endregion

        #region ListView Events
        /// <summary>
        /// When 1 or more IIntegralSystems are selected, update our context to include the IIntegralSystems.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection context is rebuilt from scratch, with the root node always first.
            _selectedNodes.Clear();
            _selectedNodes.Add(_systemListNode);

            IContextNode[] selectedNodes = null;

            foreach (Object item in lv.SelectedItems)
            {
                // Selected items with no matching node add nothing.
                selectedNodes = _systemListNode.FindItems(item);

                if (selectedNodes != null && selectedNodes.Length > 0)
                {
                    _selectedNodes.AddRange(selectedNodes);
                }
            }

            OnSelectedContextChanged(System.EventArgs.Empty);
        }

        /// <summary>
        /// To mimic the behavior of IE, we need to prevent the selection of an ListViewItem
        /// when the user wants to see a context menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Because this handler also receives already-handled presses, clearing Handled lets
            // elements further along the route still process the right-button press.
            if (e.Handled)
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Event Handler for sorting column headers click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_ColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Each guard returns when the click was not on a real, labelled column header, such as
            // the padding header to the right of the last column.
            GridViewColumnHeader column = (e.OriginalSource as GridViewColumnHeader);
            ListView listView = (sender as ListView);

            GridView gView = null;
            if (listView != null)
            {
                gView = listView.View as GridView;
            }

            if (gView == null) return; //no columns or invalid sender

            if (column == null) return; // Clicked header, but did not click column.

            if (column.Role == GridViewColumnHeaderRole.Padding) return; // Clicked empty header padding.

            if (column.Column == null) return; //column has no columns! LOL!

            if (column.Column.Header == null) return; //no column headers no sorting!

            // Null only for a tagged column whose Tag is not a string; untagged columns give
            // string.Empty.
            string header = GetSortDescription(column.Column);

            if (header == null) return;

            // The Ctrl state is read before sorting; holding Ctrl adds to or toggles within the
            // existing sort instead of replacing it.
            var isCtrlKeyDown = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

            // SortDescription is a struct, so FirstOrDefault yields one with a null PropertyName
            // when the column is not sorted. Without Ctrl the list is cleared after the lookup, so
            // IndexOf returns -1 and the toggled description is appended. Example: clicking Name
            // while it is sorted ascending gives Name descending alone; Ctrl-clicking Location
            // gives Name then Location ascending.
            Sort(dataView =>
            {
                // Control Key Multi-Sort.
                SortDescription sd = dataView.SortDescriptions.FirstOrDefault(desc => desc.PropertyName == header);
                
                if (!isCtrlKeyDown) dataView.SortDescriptions.Clear();

                // Toggle the ListSortDirection.
                if (sd.PropertyName == null)
                {
                    sd = new SortDescription(header, ListSortDirection.Ascending);
                    dataView.SortDescriptions.Add(sd);
                }
                else
                {
                    int sortIndex = dataView.SortDescriptions.IndexOf(sd);
                    // Toggles the direction: Ascending (0) becomes (0+1)%2 = 1, Descending, and
                    // Descending becomes (1+1)%2 = 0, Ascending.
                    sd = new SortDescription(sd.PropertyName, (ListSortDirection)(((int)sd.Direction + 1) % 2));
                    if (sortIndex >= 0)
                    {
                        // The replacement is inserted at the same index, so the column keeps its
                        // priority in a multi-sort.
                        dataView.SortDescriptions.RemoveAt(sortIndex);
                        dataView.SortDescriptions.Insert(sortIndex, sd);
                    }
                    else dataView.SortDescriptions.Add(sd);
                }
            });
        }

        /// <summary>
        /// Gets the property path used to sort by the given column.
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        string GetSortDescription(GridViewColumn column)
        {
            // Custom field columns sort through an indexer path on AddedFieldValues keyed by the
            // GUID; other tagged columns use their Tag as the property path.
            if (column.Header is SavedCustomFields)
                return "AddedFieldValues[" + (column.Header as SavedCustomFields).GuidTag + "]";
            else if (column is TaggedGridViewColumn)
                return (column as TaggedGridViewColumn).Tag as string;
            else
                return string.Empty;
        }

        /// <summary>
        /// Replaces any current sort with Name ascending and updates the header arrows to match.
        /// </summary>
        public void DoInitialSort()
        {
            Sort(view =>
            {
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            });
        }

        /// <summary>
        /// Applies the given change to the default view of the ListView's items. It then updates
        /// every header: an up or down arrow template for sorted columns, and, when more than one
        /// sort is active, the 1-based sort position in HeaderStringFormat.
        /// </summary>
        void Sort(Action<ICollectionView> action)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(lv.ItemsSource);


            // DeferRefresh batches the sort changes into one refresh when the using block ends.
            using (dataView.DeferRefresh())
            {
                action(dataView);

                foreach (GridViewColumn column in gvCols.Columns)
                {
                    String sortBy = GetSortDescription(column);
                    SortDescription sd = dataView.SortDescriptions.FirstOrDefault(desc => desc.PropertyName == sortBy);

                    if (sd.PropertyName != null)
                    {
                        // Example: with sorts on Name then Location, Location's header format
                        // becomes "2"; with a single sort, no number is set.
                        if (dataView.SortDescriptions.Count > 1) column.HeaderStringFormat = (dataView.SortDescriptions.IndexOf(sd) + 1).ToString();
                        else column.HeaderStringFormat = null;

                        if (sd.Direction == ListSortDirection.Ascending)
                        {
                            column.HeaderTemplate = this.Resources["HeaderTemplateArrowUp"] as DataTemplate;
                        }
                        else
                        {
                            column.HeaderTemplate = this.Resources["HeaderTemplateArrowDown"] as DataTemplate;
                        }
                    }
                    else
                    {
                        // Columns that are not part of the sort lose any arrow and number left
                        // from an earlier sort.
                        column.HeaderTemplate = null;
                        column.HeaderStringFormat = null;
                    }
                }
            }
        }
        #endregion

        #region IOutputContent Implementation
        /// <summary>
        /// A short description of the type of output this is.
        /// </summary>
        public string Description
        {
            get
            {
                return Properties.Resources.SystemListOutput_Description;
            }
        }

        /// <summary>
        /// The name of the target node.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Represents the type of this output. (Used to find the proper ActionHandler).
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Returns false while any system node's system is connecting or any system node has child
        /// nodes. By operator precedence, the child-node test applies even when the ContextObject
        /// is not an IIntegralSystem.
        /// </summary>
        public bool CanDispose
        {
            get
            {
                foreach (IContextNode node in _systemListNode.Items)
                {
                    IIntegralSystem iis = node.ContextObject as IIntegralSystem;

                    if (iis != null && iis.IsConnecting || node.Items.Count > 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool IsVisible
        {
            get
            {
                return (this.Visibility == System.Windows.Visibility.Visible);
            }
            // The setter ignores the value; visibility is read from the control's own Visibility.
            set
            {
                // Do Nothing; RadDockContent will take care of this
            }
        }

        /// <summary>
        /// Clears the selection and detaches everything the constructor subscribed. Once
        /// _systemListNode is null, a second call returns right after clearing the selection.
        /// </summary>
        public void Dispose()
        {
            _selectedNodes.Clear();

            if (_systemListNode == null) return;
            // Child nodes are cleared and the root's ContextObject is dropped, so the tree no
            // longer references this control or the systems.
            _systemListNode.Items.Clear();

            _systemListNode.ContextObject = null;
            _systemListNode = null;
            
            if (_systems != null)
            {
                _systems.CollectionChanged -= SystemList_Changed;
                // GetDefaultView on _systems returns the same default view the constructor
                // subscribed to through DataContext.
                CollectionViewSource.GetDefaultView(_systems).CollectionChanged -= DefaultView_CollectionChanged;
                _systems = null;
            }

            LocalCache.Instance.AlarmPopup.PropertyChanged -= AlarmPopup_PropertyChanged;
            LocalCache.Instance.Configurations.AddedFields.CollectionChanged -= AddedFields_CollectionChanged;

            if (lv != null && lv.View != null)
            {
                (lv.View as GridView).Columns.CollectionChanged -= GridViewColumns_CollectionChanged;
            }
        }
        #endregion


        #region IGenerateContext Implementation

        /// <summary>
        /// A collection of nodes which may be used for context (root) of this output.
        /// </summary>
        public IEnumerable<IContextNode> Context
        {
            get
            {
                // A new one-element array holding the root node is returned on each read.
                return new IContextNode[] { _systemListNode };
            }
        }

        /// <summary>
        /// A collection of the actual nodes returned from the output. Used if and only if the returned
        /// nodes are different than the requested nodes.
        /// </summary>
        public IEnumerable<IContextNode> SelectedContext
        {
            get
            {
                // A copy is returned, so callers cannot change the internal list.
                return _selectedNodes.ToArray();
            }
        }

        public event EventHandler ContextChanged;

        protected void OnContextChanged(EventArgs e)
        {
            // Copies the delegate to a local so a handler being removed between the null check and
            // the call cannot cause a null invocation; BuildContextTree raises this after every
            // reconcile.
            EventHandler handler = ContextChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event System.EventHandler SelectedContextChanged;

        internal void OnSelectedContextChanged(EventArgs e)
        {
            System.EventHandler handler = SelectedContextChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Reconciles the root's children with _systems. A node whose system is still present is
        /// kept and renamed. A node whose system is gone is removed, after the system is released
        /// from SystemFactory and marked Removing. Systems left over get new nodes. Names are the
        /// timestamp plus the node's index. Example: nodes A, B, C at time T with B deleted and D
        /// new: A becomes T+0, C becomes T+1, D becomes T+2.
        /// </summary>
        private void BuildContextTree()
        {
            long ticks = DateTime.UtcNow.Ticks;

            // A working copy; each matched system is removed from it, so what remains at the end
            // are the systems with no node yet.
            List<IIntegralSystem> sysList = new List<IIntegralSystem>(_systems);

            for (int i = 0; i < _systemListNode.Items.Count; i++)
            {
                IContextNode node = _systemListNode.Items[i];

                // keep old nodes, but renumber them for sorting
                IIntegralSystem sysTarget = node.ContextObject as IIntegralSystem;
                // IndexOf compares with Equals, so a matching system may be a different instance.
                int sysIndex = sysList.IndexOf(sysTarget);
                if (sysIndex >= 0)
                {
                    node.Name = string.Format("IntegralSystem_{0}", ticks + i);
                    // The node is pointed at the instance now in the collection, replacing the
                    // older equal instance.
                    node.ContextObject = sysList[sysIndex];
                    sysList.RemoveAt(sysIndex);
                }
                else
                {
                    //also removes the notification subscription to this object
                    if (sysTarget.DvrSystem != null) SystemFactory.RemoveSystem(sysTarget.DvrSystem);
                    if (sysTarget.DataSource != null) SystemFactory.RemoveSystem(sysTarget.DataSource);
                    sysTarget.ConnectionState = ConnectionState.Removing;

                    // Remove old nodes for deleted systems from the context tree
                    _systemListNode.Items.RemoveAt(i);
                    // Steps back so the node that slid into index i after the removal is not
                    // skipped.
                    i--;

                    // Also remove from the context tree if this was selected.
                    _selectedNodes.Remove(node);

                    // The removed node no longer holds the system.
                    node.ContextObject = null; //sever the critical long lived cross-reference
                }
            }

            // Add them in at the new nodes
            foreach (IIntegralSystem sysNew in sysList)
            {
                ContextNode node = new ContextNode(KEY_SystemListSystem);
                node.ContextObject = sysNew;
                // Items.Count grows with each add, so new nodes continue numbering after the kept
                // ones.
                node.Name = string.Format("IntegralSystem_{0}", ticks + _systemListNode.Items.Count);

                _systemListNode.Items.Add(node);
            }
            // Raised on every rebuild, even if nothing changed.
            OnContextChanged(System.EventArgs.Empty);
        }
        #endregion

        #region Application Task Helpers

        /// <summary>
        /// Acts only when the application reports exactly one selected system; taking two items is
        /// enough to tell one from many. An unreachable system is sent to diagnostics, a connected
        /// one is disconnected, an idle one is connected, and one that is connecting is left alone.
        /// The unreachable test comes first, so it wins over the other states.
        /// </summary>
        private void lvItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //dynamically resolve an application task and execute it
            IntegralApplication appObject = Syraro.App.IntegralApplication;
            if (appObject == null) return;
            var systems = ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(appObject).Take(2).ToArray();
            if (systems.Length == 1)
            {
                IIntegralSystem target = systems[0];
                if (target != null)
                    {
                    if (target.IsUnreachable) //connection failed - launch a diagnostics attempt
                    {
                        // Unlike the two branches below, the diagnostic task is executed without a
                        // CanExecute check.
                        IApplicationTask appTask = Syraro.App.IntegralApplication.GetTask<Tasks.DiagnosticTask>();
                        appTask.Execute(appObject);
                    }
                    else if (target.IsConnected) //currently connected - disconnect
                    {
                        IApplicationTask appTask = Syraro.App.IntegralApplication.GetTask<Tasks.DisconnectSystemTask>();
                        if (appTask.CanExecute(appObject)) appTask.Execute(appObject);
                    }
                    else if (!target.IsConnecting) //not connected or trying - connect
                    {
                        IApplicationTask appTask = Syraro.App.IntegralApplication.GetTask<Tasks.ConnectSystemTask>();
                        if (appTask.CanExecute(appObject)) appTask.Execute(appObject);
                    }
                    //else is connecting, and does nothing
                }
            }
        }
        #endregion

        #region Filter Box Methods

        private bool IsBeingFiltered()
        {
            // An empty box and the placeholder text both count as no filter.
            return textBoxFilter.Text != string.Empty && textBoxFilter.Text != Properties.Resources.FilterText;
        }

        /// <summary>
        /// Saves the box text (the placeholder included) to the configuration, then replaces the
        /// ListView filter. An item passes when the lowercased text occurs in any column whose flag
        /// in _advColsChecked is true. Headers that are strings are built-in columns, matched
        /// through their Tag. Other headers are custom fields, looked up in AddedFieldValues by the
        /// Guid in their Tag. Any exception leaves whatever filter state was reached.
        /// </summary>
        private void TextBoxFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lv == null) return;
            try
            {
                LocalCache.Instance.Configurations.SystemFilter = textBoxFilter.Text;
                // Clearing and re-adding the filter inside DeferRefresh causes a single refresh.
                using (lv.Items.DeferRefresh())
                {
                    lv.Items.Filter = null;

                    if (IsBeingFiltered())
                    {

                        // Both sides are lowercased with the invariant culture, so "Lab" matches a
                        // name such as "lab-01".
                        string filterText = textBoxFilter.Text.ToLowerInvariant();
                        lv.Items.Filter = (object item) =>
                        {
                            bool found = false;

                            // The column set is read each time an item is tested, so flag changes
                            // apply on the next refresh.
                            var cols = _advColsChecked
                                .Where(column => column.Value)
                                .Select(column => column.Key);

                            foreach (var col in cols)
                            {
                                if (col.Header is string)
                                {
                                    if (!string.IsNullOrEmpty((string)col.Tag))
                                        switch (col.Tag.ToString())
                                        {
                                            case "Name":
                                                if ((item as IIntegralSystem).Name != null)
                                                    found = (item as IIntegralSystem).Name.ToLowerInvariant().Contains(filterText);
                                                break;

                                            case "Location":
                                                if ((item as IIntegralSystem).Location != null)
                                                    found = (item as IIntegralSystem).Location.ToLowerInvariant().Contains(filterText);
                                                break;

                                            case "IpAddress":
                                                if ((item as IIntegralSystem).IpAddress != null)
                                                    found = (item as IIntegralSystem).IpAddress.ToLowerInvariant().Contains(filterText);
                                                break;

                                            case "Username":
                                                if ((item as IIntegralSystem).Username != null)
                                                    found = (item as IIntegralSystem).Username.ToLowerInvariant().Contains(filterText);
                                                break;

                                            case "LogicalGrouping":
                                                if ((item as IIntegralSystem).LogicalGrouping != null)
                                                    found = (item as IIntegralSystem).LogicalGrouping.ToLowerInvariant().Contains(filterText);
                                                break;

                                            case "ServerVersion":
                                                if ((item as IIntegralSystem).ServerVersion != null)
                                                    found = (item as IIntegralSystem).ServerVersion.ToLowerInvariant().Contains(filterText);
                                                break;

                                            // SystemType is turned into a string, so this case has
                                            // no null check.
                                            case "Type":
                                                found = (item as IIntegralSystem).SystemType.ToString().ToLowerInvariant().Contains(filterText);
                                                break;
                                                
                                            case "LastConnected":
                                                if ((item as IIntegralSystem).LastConnected != null)
                                                    found = (item as IIntegralSystem).LastConnected.ToLowerInvariant().Contains(filterText);
                                                break;
                                        }

                                }
                                else
                                    found = ((item as IIntegralSystem).AddedFieldValues[new Guid(col.Tag.ToString())] ?? string.Empty).ToLowerInvariant().Contains(filterText);

                                // Returns on the first matching column; a built-in column whose
                                // Tag has no case here leaves found false.
                                if (found) return found;
                            }
                            return false;
                        };
                    }
                }
            }
            catch (System.Exception)
            { }
        }

        private void TextBoxFilter_GotFocus(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher so the select-all is applied after the current focus
            // and mouse handling, which would otherwise reset the selection.
            this.Dispatcher.BeginInvoke(new Action(() => textBoxFilter.SelectAll()));
        }

        private void TextBoxFilter_LostFocus(object sender, RoutedEventArgs e)
        {
            textBoxFilter.Select(0, 0);
            // Restoring the placeholder raises TextChanged, which saves the placeholder and
            // removes the filter.
            if (textBoxFilter.Text == string.Empty)
                textBoxFilter.Text = Properties.Resources.FilterText;
        }
        #endregion
        #region Column Order Saving and Hiding Columns Support
        /// <summary>
        /// Sets ColumnNameProperty on every column: a string header is used as is, and a custom
        /// field uses its StrValue, with its Tag reset to the GuidTag. Any other header gets an
        /// empty name, which keeps it out of the header menu.
        /// </summary>
        private void NameColumns()
        {
            string col;

            foreach (TaggedGridViewColumn column in (lv.View as GridView).Columns)
            {

                col = column.Header as string;

                if (string.IsNullOrEmpty(col))
                {
                    if (column.Header is SavedCustomFields && !string.IsNullOrEmpty((column.Header as SavedCustomFields).StrValue))
                    {
                        col = (column.Header as SavedCustomFields).StrValue;

                        column.Tag = (column.Header as SavedCustomFields).GuidTag;
                    }
                    else
                    {
                        col = string.Empty;
                    }
                }

                column.SetValue(ColumnNameProperty, col);
            }
        }

        /// <summary>
        /// Restores the saved order, then the saved hidden columns. The column list is snapshotted
        /// first, and each saved name that matches a column moves that column to the next slot.
        /// Unmatched names are skipped, and unlisted columns end up after the listed ones. Example:
        /// saved [Location, Name] with current [Name, IpAddress, Location] gives [Location, Name,
        /// IpAddress].
        /// </summary>
        private void LoadColumnSettings()
        {
            GridView gridview = lv.View as GridView;

            List<GridViewColumn> columns = new List<GridViewColumn>(gridview.Columns);
            List<string> order = LocalCache.Instance.Configurations.SystemColumnOrder;

            if (order.Count > 0)
            {
                int add = 0;
                foreach (string name in order)
                {
                    TaggedGridViewColumn col = (TaggedGridViewColumn)columns.Find(column => column.GetValue(ColumnNameProperty).ToString() == name);

                    if (col != null)
                    {
                        if (col.Tag != null) //custom column
                        {
                            gridview.Columns.Remove(col);
                            gridview.Columns.Insert(add, col);
                        }
                        else
                        {
                            gridview.Columns.Remove(col);
                            gridview.Columns.Insert(add, col);
                        }
                        add++;
                    }
                }
            }

            List<string> hide = LocalCache.Instance.Configurations.HiddenSystemColumns;

            foreach (string name in hide)
            {
                GridViewColumn col = columns.Find(column => column.GetValue(ColumnNameProperty).ToString() == name);
                // Hidden columns are given a width of 0 rather than being removed, so they keep
                // their place in the order.
                if (col != null) col.Width = 0D;
            }
        }

        /// <summary>
        /// Finds the column for the clicked menu item and toggles it. Custom field columns are
        /// matched by Tag identity, because the menu item's Tag was copied from the column; other
        /// columns are matched by name. A width of NaN lets the column size itself, and 0 hides it.
        /// </summary>
        private void cmSystemListHeader_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.Source as MenuItem;

            if (item == null) return;

            List<GridViewColumn> columns = new List<GridViewColumn>((lv.View as GridView).Columns);
            TaggedGridViewColumn col = (TaggedGridViewColumn)columns.Find(column =>
            {
                if (column is TaggedGridViewColumn) // may have been added for the custom fields, these must check for the tag
                {
                    TaggedGridViewColumn taggedViewCol = column as TaggedGridViewColumn;
                    if (item.Tag != null && taggedViewCol.Header is SavedCustomFields)
                    {
                        return taggedViewCol.Tag == item.Tag;
                    }
                    else
                    {
                        return column.GetValue(ColumnNameProperty).ToString() == item.Header.ToString();
                    }
                }
                return false;
                
            });

            if (col == null) return;

            col.Width = item.IsChecked ? Double.NaN : 0D;

            // The hidden list is rebuilt from every column with width 0, which includes the alarm
            // popup column while it is collapsed.
            List<string> hiddenCols = new List<string>();

            foreach (GridViewColumn c in columns)
                if (c.Width == 0) hiddenCols.Add(c.GetValue(ColumnNameProperty).ToString());

            LocalCache.Instance.Configurations.HiddenSystemColumns.Clear();
            LocalCache.Instance.Configurations.HiddenSystemColumns.AddRange(hiddenCols);
            LocalCache.Instance.Save();

        }

        private void SystemListHeaderMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press as handled keeps it from reaching the ListView's own handling.
            e.Handled = true;

            // The menu is rebuilt on each open, so it reflects current columns and widths.
            // StaysOpenOnClick lets several columns be toggled in one opening.
            cmSystemListHeader.Items.Clear();

            foreach (TaggedGridViewColumn col in (lv.View as GridView).Columns)
            {
                if (!(string.IsNullOrEmpty((string)col.GetValue(ColumnNameProperty))))
                {
                    MenuItem item = new MenuItem();
                    item.IsCheckable = true;
                    item.IsChecked = !(col.Width == 0d);
                    item.Header = col.GetValue(ColumnNameProperty);
                    item.StaysOpenOnClick = true;
                    item.Tag = col.Tag;
                    cmSystemListHeader.Items.Add(item);
                }
            }

            cmSystemListHeader.Visibility = Visibility.Visible;
            cmSystemListHeader.IsOpen = true;
        }

        #endregion

        #region Advanced Filters

        /// <summary>
        /// The advanced filter menu lists a column only when it has a non-empty string Tag that is
        /// not one of the listed tags. The comparison lowercases the Tag, so case does not matter.
        /// </summary>
        void AdvColFilter(object sender, FilterEventArgs e)
        {
            //set the columns displayed in the advanced filter context menu
            TaggedGridViewColumn objColumn = e.Item as TaggedGridViewColumn;
            bool isAccepted = false;
            if (objColumn != null && !string.IsNullOrEmpty((string)objColumn.Tag))
            {
                switch (objColumn.Tag.ToString().ToLowerInvariant())
                {
                    case "isconnected":
                    case "autoconnect":
                    case "isdvrsystem":
                    case "istdsystem":
                    case "favorite":
                    case "alarmpopup":                    
                        isAccepted = false;
                        break;
                    default: isAccepted = true; break;
                }
            }
            e.Accepted = isAccepted;
        }

        /// <summary>
        /// Expects the menu item's Tag to be the column. The column's flag is set to the item's
        /// checked state, and the filter is rebuilt so the change applies right away.
        /// </summary>
        void advFilterMenu_Clicked(object sender, RoutedEventArgs e)
        {
            MenuItem button = sender as MenuItem;
            
            TaggedGridViewColumn col = button.Tag as TaggedGridViewColumn;

            // update checked column booleans
            if (_advColsChecked.ContainsKey(col)) _advColsChecked[col] = button.IsChecked;
            else _advColsChecked.Add(col, button.IsChecked);

            TextBoxFilter_TextChanged(null, null);
        }


        #endregion
    }

    
}
