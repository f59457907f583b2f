using System;
using System.Collections.Generic;
using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Adds an item to the tour of the selected tour editor, or edits the given items of it one
    /// page each. Each page builds its item's layout in a panel: streams are dragged onto it, or
    /// added from the navigation tree (AddToLiveTask finds the panel in this wizard's context).
    /// Saving a page puts its item into the tour (in the edited item's place), and the tour is
    /// saved when the wizard ends.
    /// </summary>
    class EditTourItemWizard : ApplicationWizard, IGenerateContext
    {
        private const string KEY_RenderPanel = "ObraNia.Sources.UI.RenderPanel";

        /// <summary>
        /// Default dwell time of a new item.
        /// </summary>
        private static readonly TimeSpan DefaultDwellTime = TimeSpan.FromSeconds(10);

        /// <summary>
        /// The items edited, in page order; empty when an item is added.
        /// </summary>
        private readonly TourItem[] _items;
        private EditTourOutputContent _editor;
        private int _index;
        private bool _changed;
        private ContextNode _panelNode;

        /// <summary>
        /// Adds a new item.
        /// </summary>
        public EditTourItemWizard()
            : this(new TourItem[0])
        {
        }

        /// <summary>
        /// Edits the given items of the tour.
        /// </summary>
        public EditTourItemWizard(TourItem[] items)
        {
            _items = items ?? new TourItem[0];
            Name = IsAdd ? Resources.AddEditTourItem_AddName : Resources.EditTourItem_Name;
            Description = Resources.EditTourItem_Description;
            Icon = App.CreateImageSource(IsAdd ? "AddTourItem_Image.png" : "EditTourItem_Image.png");
        }

        private bool IsAdd
        {
            get { return _items.Length == 0; }
        }

        protected override void OnWizardStartRun(IntegralApplication application)
        {
            _editor = application.GetOutputSelectedItems<EditTourOutputContent>().FirstOrDefault();
            _index = 0;
            _changed = false;
            base.OnWizardStartRun(application);
        }

        protected override object GetNextPage(object page, string result)
        {
            EditTourItemPage done = page as EditTourItemPage;
            if (done != null)
            {
                if (result == DialogCommands.Save.Name)
                    Apply(done.Item);
                _index++;
            }

            // No editor to save into, or no item left to edit: the wizard ends.
            if (_editor == null || (page != null && _index >= Math.Max(1, _items.Length)))
            {
                SetPanel(null);
                return null;
            }

            EditTourItemPage next = new EditTourItemPage();
            if (IsAdd)
            {
                next.MainInstruction = Resources.EditTourItem_MainInstruction_Add;
                next.Item = new TourItem(Resources.DefaultTourItem_Name, new RenderGroup(LayoutFormat._2x2), DefaultDwellTime);
            }
            else
            {
                next.MainInstruction = Resources.EditTourItem_MainInstruction_Edit;
                next.Item = _items[_index];
            }
            next.Title = Name;
            next.Information = Resources.EditTourItem_Information;
            SetPanel(next._groupBuilder);
            return next;
        }

        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
            SetPanel(null);
            // Items saved before a later page was cancelled stay saved.
            if (_changed && _editor != null)
                _editor.SaveTour(true);
            _editor = null;
            base.OnWizardEndRun(application, cancelled);
        }

        /// <summary>
        /// Puts a saved item into the tour: a new one at the end, an edited one in the place of
        /// the item it was made from (the page builds a new item).
        /// </summary>
        private void Apply(TourItem item)
        {
            Tour tour = _editor.Tour;
            int position = IsAdd ? -1 : tour.Items.IndexOf(_items[_index]);
            if (position < 0)
                tour.Items.Add(item);
            else
                tour.Items[position] = item;
            _changed = true;
        }

        private void SetPanel(RenderPanel panel)
        {
            if (panel == null)
            {
                _panelNode = null;
            }
            else
            {
                _panelNode = new ContextNode(KEY_RenderPanel);
                _panelNode.Name = string.Format("TourItemPanel_{0}", DateTime.UtcNow.Ticks);
                _panelNode.ContextObject = panel;
            }
            EventHandler context = ContextChanged;
            if (context != null)
                context(this, EventArgs.Empty);
            EventHandler selected = SelectedContextChanged;
            if (selected != null)
                selected(this, EventArgs.Empty);
        }

        #region IGenerateContext

        public IEnumerable<IContextNode> Context
        {
            get { return _panelNode != null ? new IContextNode[] { _panelNode } : new IContextNode[0]; }
        }

        public IEnumerable<IContextNode> SelectedContext
        {
            get { return Context; }
        }

        public event EventHandler ContextChanged;
        public event EventHandler SelectedContextChanged;

        #endregion
    }
}
