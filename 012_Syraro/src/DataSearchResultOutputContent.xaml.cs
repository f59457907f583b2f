/*
 * A WPF output tab that lists the transactions of an IDataSearchResult and publishes them as
 * context nodes for the rest of the application. Setting DataSearchResult runs
 * DataSearchResult_Changed, which unhooks the old result, builds a root node for the new one, and
 * has Transactions_Changed rebuild one child node per transaction whenever the results change.
 * OnApplyTemplate finds the PART_Items control and hooks its selection events; these keep
 * _selectedItems current and raise SelectedContextChanged. A double click runs
 * ViewAssociatedVideoTask. The tab keeps a two-way link with its
 * DataResultRenderPanelOutputContent, which Dispose clears.
 */
using System.Windows.Input;
using ObraNia.Sources;
using System.Windows;
using System.Windows.Controls;
using Syraro.Properties;
using ObraNia.UI.Windows;
using ObraNia.Sources.UI;
using ObraNia.Context;
using System.Windows.Controls.Primitives;

namespace Syraro
{
    using System;
    using System.Collections.Generic;
    using System.Linq;


    [global::System.Windows.Markup.ContentProperty("DataSearchResult")]
    [global::System.Windows.TemplatePartAttribute(Name = "PART_Items")]

    public partial class DataSearchResultOutputContent : System.Windows.Controls.UserControl, IOutputContent, IGenerateContext
    {
        /// <summary>
        /// Keys given to the root node and to each per-transaction child node.
        /// </summary>
        private const string KEY_DataSearchResult = "ObraNia.Sources.IDataSearchResult";
        private const string KEY_DataTransaction = "ObraNia.Sources.DataTransaction";
        /// <summary>
        /// Transactions currently selected in the item list; SelectedContext maps them to context
        /// nodes.
        /// </summary>
        private IList<DataTransaction> _selectedItems = new System.Collections.Generic.List<ObraNia.Sources.DataTransaction>();
        private DataResultRenderPanelOutputContent _associatedRenderPanelOutput;
        private string _text;
        private string _type;
        private bool _isVisible;
        
        /// <summary>
        /// Root context node for the current result, or null when no result is set;
        /// Transactions_Changed rebuilds its children.
        /// </summary>
        private ContextNode _dataSearchResultNode;

        public DataSearchResultOutputContent()
        {
            this.InitializeComponent();

            // The current UTC tick count gives each instance its own name, as long as no two
            // instances are created in the same tick.
            this.Name = string.Format ("DataSearchResults_{0}", DateTime.UtcNow.Ticks);
            Text = Syraro.Properties.Resources.OutputTabTitle_DataSearch;
            // This event is static, so Dispose must remove the handler, or the application-wide
            // event keeps a reference to this tab.
            ObraNia.Sources.UI.ApplicationTimeFormat.SelectedTimeFormatChanged += TimeFormat_Changed;
        }
        #region Core Output Methods

        public string Description
        {
            get { return null; }
        }

        public string Text
        {
            get { return _text; }
            set 
            {
                _text = value;
            }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        /// <summary>
        /// Tells us when the output has been unselected and is being thrown away.
        /// </summary>
        public void Dispose()
        {
            ObraNia.Sources.UI.ApplicationTimeFormat.SelectedTimeFormatChanged -= TimeFormat_Changed;
            if (_associatedRenderPanelOutput != null)
                _associatedRenderPanelOutput.AssociatedDataSearchOutput = null;
            DataSearchResult.SearchSource.Dispose();
        }

        #endregion

        #region IGenerateContext Members

        public IEnumerable<IContextNode> Context
        {
            get
            {
                // With no result, both context properties return an empty array rather than null.
                if (_dataSearchResultNode != null)
                {
                    return new IContextNode[] { _dataSearchResultNode };
                }

                return new IContextNode[0];
            }
        }

        public IEnumerable<IContextNode> SelectedContext
        {
            get
            {
                if (_dataSearchResultNode != null)
                {
                    // Starts with the root node, then adds each node the root finds for each
                    // selected transaction, skipping ones already listed so that a node appears
                    // once.
                    var nodes = new List<IContextNode>();
                    nodes.Add(_dataSearchResultNode);
                    foreach (var item in _selectedItems)
                    {
                        foreach (var node in _dataSearchResultNode.FindItems(item))
                        {
                            if (!nodes.Contains(node))
                            {
                                nodes.Add(node);
                            }
                        }
                    }
                    return nodes.ToArray();
                }

                return new IContextNode[0];
            }
        }

        public event EventHandler ContextChanged;
        protected virtual void OnContextChanged(EventArgs e)
        {
            if (ContextChanged != null)
            {
                ContextChanged(this, e);
            }
        }

        public event EventHandler SelectedContextChanged;
        protected virtual void OnSelectedContextChanged(EventArgs e)
        {
            if (SelectedContextChanged != null)
            {
                SelectedContextChanged(this, e);
            }
        }
        #endregion

        public DataResultRenderPanelOutputContent AssociatedRenderPanelOutput
        {
            get { return _associatedRenderPanelOutput; }
            set
            {
                _associatedRenderPanelOutput = value;
            }
        }

        private void DataSearchResult_Changed(object sender, RoutedPropertyChangedEventArgs<IDataSearchResult> e)
        {
            // The old nodes are emptied and their context objects cleared before the root is
            // dropped, so anything still holding those nodes no longer reaches the old result or
            // its transactions.
            if (e.OldValue != null)
            {
                e.OldValue.ResultsChanged -= Transactions_Changed;
                if (_dataSearchResultNode != null)
                {
                    foreach (IContextNode n in _dataSearchResultNode.Items)
                    {
                        n.Items.Clear();
                        n.Text = null;
                        n.ContextObject = null;
                    }
                    _dataSearchResultNode.Items.Clear();
                    _dataSearchResultNode.ContextObject = null;
                    _dataSearchResultNode.Text = null;
                }
            }
            _dataSearchResultNode = null;
            if (e.NewValue != null)
            {
                // ResultsChanged is hooked before the initial Transactions_Changed call, so later
                // updates also rebuild the child nodes; that call raises ContextChanged as well.
                e.NewValue.ResultsChanged += Transactions_Changed;
                _dataSearchResultNode = new ContextNode(DataSearchResultOutputContent.KEY_DataSearchResult);
                // The name combines the input channel name with the start and end times.
                _dataSearchResultNode.Name = string.Format("DataSeach_{0}_{1}-{2}", e.NewValue.InputChannel.Name, e.NewValue.StartTime, e.NewValue.EndTime);
                _dataSearchResultNode.ContextObject = e.NewValue;
                Transactions_Changed(e.NewValue, EventArgs.Empty);
            }
            else
            {
                // With no new result, ContextChanged is raised here, because Transactions_Changed
                // is not called.
                OnContextChanged(EventArgs.Empty);
            }
        }

        private void Transactions_Changed(object sender, EventArgs e)
        {
            if (_dataSearchResultNode != null)
            {
                // The result is read back from the root's ContextObject rather than taken from the
                // sender.
                var result = _dataSearchResultNode.ContextObject as IDataSearchResult;
                if (result != null)
                {
                    // Child nodes are fully rebuilt: old ones are emptied and removed, then one
                    // node named by transaction ID is added per result, in result order.
                    foreach (IContextNode n in _dataSearchResultNode.Items)
                    {
                        n.Items.Clear();
                        n.Text = null;
                        n.ContextObject = null;
                    }
                    _dataSearchResultNode.Items.Clear();
                    foreach (var item in result.Results)
                    {
                        var node = new ContextNode(KEY_DataTransaction);
                        node.Name = item.ID.ToString();
                        node.ContextObject = item;
                        _dataSearchResultNode.Items.Add(node);
                    }
                }
            }
            OnContextChanged(EventArgs.Empty);
        }

        private void Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Removals are applied before additions, and added items that are not a
            // DataTransaction are ignored.
            foreach (var value in e.RemovedItems)
            {
                _selectedItems.Remove(value as DataTransaction);
            }
            foreach (var value in e.AddedItems)
            {
                if (value is DataTransaction)
                {
                    _selectedItems.Add(value as DataTransaction);
                }
            }
            OnSelectedContextChanged(EventArgs.Empty);
        }

        private void SelectedItem_Changed(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A tree has one selected item, so the list is replaced. The transaction is taken from
            // the item itself, then a TreeViewItem header, then its tag, then the tree's
            // SelectedValue, in that order.
            _selectedItems.Clear();
            if (e.NewValue is DataTransaction)
            {
                _selectedItems.Add(e.NewValue as DataTransaction);
            }
            else if (e.NewValue is TreeViewItem)
            {
                TreeViewItem tvi = e.NewValue as TreeViewItem;
                if (tvi.Header is DataTransaction)
                {
                    _selectedItems.Add(tvi.Header as DataTransaction);
                }
                else if (tvi.Tag is DataTransaction)
                {
                    _selectedItems.Add(tvi.Tag as DataTransaction);
                }
                else if (sender is TreeView)
                {
                    TreeView tv = sender as TreeView;
                    if (tv.SelectedValue is DataTransaction)
                    {
                        _selectedItems.Add(tv.SelectedValue as DataTransaction);
                    }
                }
            }
            OnSelectedContextChanged(EventArgs.Empty);
        }

        private void ListView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears Handled so the right button press keeps routing; the handler is registered
            // with handledEventsToo, so it still runs after the list marks the press handled.
            if (e.Handled)
                e.Handled = false;
        }

        protected override void OnPreviewMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            // The base call comes first, and the task runs only if it is registered and can
            // execute for the application.
            var task = App.IntegralApplication.GetTask<Syraro.Tasks.ViewAssociatedVideoTask>();
            if (task != null && task.CanExecute(App.IntegralApplication))
            {
                task.Execute(App.IntegralApplication);
            }
        }

        void TimeFormat_Changed (object sender, EventArgs e)
        {
            // Clearing then setting the property fires the change callback twice, first from the
            // result to null and then from null back to the same result, so the context nodes are
            // rebuilt and anything bound to the property refreshes with the new time format.
            var dsr = DataSearchResult;
            ClearValue (DataSearchResultProperty);
            SetValue (DataSearchResultProperty, dsr);
        }

        #region DataSearchResult Dependency Property

        /// <summary>
        /// AffectsRender makes WPF re-render on a change, and the static callback forwards the old
        /// and new values to the instance handler.
        /// </summary>
        public static DependencyProperty DataSearchResultProperty = DependencyProperty.Register("DataSearchResult", typeof(IDataSearchResult), typeof(DataSearchResultOutputContent),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(DataSearchResultChanged)));

        public IDataSearchResult DataSearchResult
        {
            get
            {
                return GetValue(DataSearchResultProperty) as IDataSearchResult;
            }

            set { SetValue(DataSearchResultProperty, value); }
        }

        private static void DataSearchResultChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is DataSearchResultOutputContent)
            {
                var dsr = sender as DataSearchResultOutputContent;
                var args = new RoutedPropertyChangedEventArgs<IDataSearchResult>(e.OldValue as IDataSearchResult, e.NewValue as IDataSearchResult);
                dsr.DataSearchResult_Changed(sender, args);
            }
        }
        #endregion

        #region TemplatePart Implementation\Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Takes the first ContentPresenter under this control and applies its template, so
            // that named parts inside it can be found.
            var c = FindVisualChild<ContentPresenter>(this);

            var dt = c.ContentTemplate;
            if (dt != null)
            {
                c.ApplyTemplate();

                // Locate the Items Control and wire up events if possible.
                object o = dt.FindName("PART_Items", c);
                if (o is FrameworkElement)
                {
                    var e = o as FrameworkElement;
                    // Selector-based lists get SelectionChanged and the right button handler; a
                    // TreeView, which is not a Selector in WPF, gets SelectedItemChanged instead.
                    if (e is Selector)
                    {
                        (e as Selector).SelectionChanged += Selection_Changed;
                        (e as Selector).AddHandler(MouseRightButtonDownEvent, new MouseButtonEventHandler(ListView_MouseRightButtonDown), true);
                    }
                    else if (e is TreeView)
                    {
                        (e as TreeView).SelectedItemChanged += SelectedItem_Changed;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T in
        /// child order, or null if there is none.
        /// </summary>
        T FindVisualChild<T>(DependencyObject obj)
            where T : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                    return child as T;
                else
                {
                    T childOfChild = this.FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return default(T);
        }
        #endregion
    }

}
