/*
 * A user control that lists a tour's items and mirrors them as context nodes: one root node
 * holding the Tour, with one child node per TourItem. Assigning Tour, or any change to its item
 * collection, runs SynchronizeContextTree, which reconciles the child nodes with the current items
 * and raises ContextChanged. A change in the list selection maps the selected items back to their
 * nodes and raises SelectedContextChanged, with the root node always listed first. SaveTour stores
 * the tour in the local cache, replacing any entry with the same name, and can then invalidate the
 * secondary context manager.
 */
namespace Syraro
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Xml.Serialization;

    using Integral.Common.Persistence;
    using ObraNia.Context;
    using ObraNia.Sources;
    using ObraNia.UI.Windows;

    /// <summary>
    /// Interaction logic for EditTourOutputContent.xaml
    /// </summary>
    public partial class EditTourOutputContent : UserControl, IOutputContent
    {
        #region Constants
        /// <summary>
        /// Type keys for the root node and its child nodes.
        /// </summary>
        private const string KEY_Tour = "ObraNia.Sources.Tour";
        private const string KEY_TourItem = "ObraNia.Sources.TourItem";
        #endregion

        #region Constructors
        public EditTourOutputContent()
        {
            this.InitializeComponent();
            // Registered with handledEventsToo set to true, so the handler still runs after a
            // child has marked the right-click as handled.
            this.lv.AddHandler(ListView.MouseRightButtonDownEvent, new MouseButtonEventHandler(ListView_MouseRightButtonDown), true);

            // The root node wraps the default Tour from the field initializer and gets no child
            // nodes here. Children appear only once Tour is assigned or the item collection
            // changes.
            _tourNode = new ContextNode(KEY_Tour);
            _tourNode.ContextObject = _tour;
            _tourNode.Name = string.Format("Tour_{0}", System.DateTime.UtcNow.Ticks);
            _tour.Items.CollectionChanged += this.TourItems_CollectionChanged;

            this.DataContext = _tour.Items;

            // Starts with only the root node selected, and announces that selection at once.
            _selectedNodes.Add(_tourNode);
            this.OnSelectedContextChanged(EventArgs.Empty);
        }
        #endregion

        #region Public Properties
        public Tour Tour
        {
            get { return _tour; }
            set
            {
                // Detaches from the old item collection so that its later changes no longer
                // resynchronize this control.
                if (_tour != null)
                {
                    _tour.Items.CollectionChanged -= this.TourItems_CollectionChanged;
                }

                _tour = value;

                // A null assignment becomes an empty Tour, so the getter never returns null and
                // _tour.Items can be used without a check.
                if (_tour == null)
                {
                    _tour = new Tour();
                }

                this.DataContext = _tour.Items;

                // Update our context node
                _tourNode.ContextObject = _tour;
                _tourNode.Name = string.Format("Tour_{0}", System.DateTime.UtcNow.Ticks);

                // Add the event handler
                _tour.Items.CollectionChanged += this.TourItems_CollectionChanged;

                // Nodes whose item is also in the new tour are kept and rebound. All other nodes
                // are dropped and new nodes are added, so existing node instances survive a swap
                // wherever their items match.
                this.SynchronizeContextTree(_tour.Items);
            }
        }

        /// <summary>
        /// Exceptions from the cache, from saving or from invalidation are all caught and ignored,
        /// so the caller gets no sign of failure.
        /// </summary>
        public void SaveTour(bool invalidateSecondaryNavigation)
        {
            try
            {
                LocalCache cache = LocalCache.Instance;
                Tour tour = this.Tour;

                if (cache != null && tour != null)
                {
                    bool replace = false;
                    for (int i = 0; i < cache.Tours.Count; i++)
                    {
                        // Matching is an ordinal, case-sensitive comparison of names. The match is
                        // replaced at the same index to keep the order: with the cache holding A,
                        // B, C and a tour named B, slot 1 is replaced. With no match, the tour is
                        // appended.
                        if (string.Equals(cache.Tours[i].Name, tour.Name))
                        {
                            cache.Tours.RemoveAt(i);
                            cache.Tours.Insert(i, tour);
                            replace = true;
                            break;
                        }
                    }

                    if (!replace)
                    {
                        cache.Tours.Add(tour);
                    }

                    // Save the file.
                    cache.Save();

                    // Refresh the view?
                    if (invalidateSecondaryNavigation)
                    {
                        // Get the selected node.
                        IntegralApplication application = App.IntegralApplication;

                        if (application != null)
                        {
                            // Get the secondary context manager.
                            IContextManager secondary = application.ContextManagers["CONTEXT_SECONDARY"];
                            if (secondary != null)
                            {
                                // Update the context manager
                                secondary.Invalidate();
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region IContent Members
        public string Description
        {
            get { return Syraro.Properties.Resources.EditTour_Description; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        #endregion

        #region IDisposable Members
        public bool CanDispose
        {
            get { return true; }
        }

        public bool IsVisible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public void Dispose()
        {
        }
        #endregion

        #region ICollectionContext Members
        /// <summary>
        /// Returns a single-element array holding the root node. Since the constructor always sets
        /// _tourNode, null is not returned in practice.
        /// </summary>
        public IEnumerable<IContextNode> Context
        {
            get
            {
                if (_tourNode != null)
                {
                    return new IContextNode[] { _tourNode };
                }

                return null;
            }
        }

        public event EventHandler ContextChanged;
        protected void OnContextChanged(EventArgs e)
        {
            EventHandler handler = this.ContextChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public IEnumerable<IContextNode> SelectedContext
        {
            // Returns a copy, so callers cannot change the internal selection list.
            get { return _selectedNodes.ToArray(); }
        }

        public event EventHandler SelectedContextChanged;
        protected void OnSelectedContextChanged(EventArgs e)
        {
            EventHandler handler = this.SelectedContextChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Example: child nodes for items A, B, C and new items B, D. A and C are removed and
        /// deselected, B's node is kept and rebound, and a node is added for D. Item matching uses
        /// IndexOf, that is Equals.
        /// </summary>
        private void SynchronizeContextTree(IEnumerable<TourItem> items)
        {
            long unique = System.DateTime.UtcNow.Ticks;

            // Make a copy of the items.
            List<TourItem> awaitingReconcilliation = new List<TourItem>(items);

            // Remove all of the ones we dont need...
            for (int i = 0; i < _tourNode.Items.Count; i++)
            {
                // After a removal, i is decremented so the node that shifts into slot i is not
                // skipped.
                IContextNode node = _tourNode.Items[i];
                TourItem tour = node.ContextObject as TourItem;
                // Each match is removed from the pending list, so duplicate items pair one-to-one
                // with nodes. Any extra duplicates get new nodes.
                int index = awaitingReconcilliation.IndexOf(tour);

                if (index >= 0)
                {
                    // Assign the instance from the current database, and probably remove this later....
                    node.ContextObject = awaitingReconcilliation[index];

                    // Remove this instance from our list of database-instances.
                    awaitingReconcilliation.RemoveAt(index);
                }
                else
                {
                    // Remove this from our context tree.
                    _tourNode.Items.RemoveAt(i--);

                    // Remove it from our selected nodes
                    _selectedNodes.Remove(node);

                    // Null out the node for extra safe measure....
                    node.ContextObject = null;
                }
            }

            // Add the rest of the items.
            foreach (TourItem item in awaitingReconcilliation)
            {
                ContextNode node = new ContextNode(KEY_TourItem);
                node.ContextObject = item;
                // Suffixes grow with the child count, so nodes added in one pass get distinct
                // names. For example, with unique 1000 and 3 existing children, the suffixes are
                // 1003, then 1004.
                node.Name = string.Format("TourItem_{0}", unique + _tourNode.Items.Count);
                _tourNode.Items.Add(node);
            }

            // Signal context changes...
            this.OnContextChanged(EventArgs.Empty);
        }
        #endregion

        #region Event Handlers
        private void ListView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Re-throw the event, so that items can get the correct source.
            if (e.Handled)
            {
                // Clearing Handled lets the right-click continue to propagate beyond this point.
                e.Handled = false;
            }
        }

        private void TourItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The whole current item list is reconciled, whatever the event arguments report.
            List<TourItem> awaitingReconcilliation = new List<TourItem>(this.Tour.Items);

            // Remove all of the ones we dont need...
            this.SynchronizeContextTree(awaitingReconcilliation);
        }

        /// <summary>
        /// Rebuilds the selection from scratch: first the root node, then every node FindItems
        /// returns for each selected list item. An item with no matching node adds nothing.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Iterate the selected items, and see how they map.
            _selectedNodes.Clear();
            _selectedNodes.Add(_tourNode);
            IContextNode[] nodes = null;

            foreach (object o in this.lv.SelectedItems)
            {
                nodes = _tourNode.FindItems(o);

                if (nodes != null && nodes.Length > 0)
                {
                    _selectedNodes.AddRange(nodes);
                }
            }

            this.OnSelectedContextChanged(EventArgs.Empty);
        }

        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IntegralApplication application = App.IntegralApplication;
            IOutputManager om = ApplicationTaskHelpers.GetOutputManager(application, null);

            if (om != null)
            {
                // Does nothing if the item wizard is already the current dashboard, so
                // double-clicks do not stack wizards.
                if (om.SelectedDashboard is Tasks.EditTourItemWizard) return;

                // Was an item double-clicked? If so, we should edit that item, by bringing up the
                // edit tour-item wizard
                TourItem[] tourItems = ApplicationTaskHelpers.GetOutputSelectedItems<TourItem>(application, null).ToArray();

                if (tourItems.Length > 0)
                {
                    Wizard wizard = new Tasks.EditTourItemWizard(tourItems);
                    om.SetDashboard(wizard);
                }
            }
        }
        #endregion

        #region Private Member Variables
        /// <summary>
        /// Default tour, so Tour and the constructor always have an item collection to bind to.
        /// </summary>
        private Tour _tour = new Tour();
        private string _text = Syraro.Properties.Resources.EditTourOutput_Text;
        private string _type;
        private bool _visible;
        private ContextNode _tourNode;
        /// <summary>
        /// Nodes reported by SelectedContext, with the root node at index 0 after construction or
        /// any selection change.
        /// </summary>
        private List<IContextNode> _selectedNodes = new System.Collections.Generic.List<IContextNode>();
        #endregion
    }
}
