/*
 * Dialog page for editing one tour item: its name, its dwell time in whole seconds and the render
 * group assembled in _groupBuilder. The constructor adds Cancel and Save, makes Save the default,
 * and registers the drag/drop and render extensions for the group builder. Save stays disabled
 * until the fields are valid. Item builds a new TourItem from the current field values, and
 * setting it loads or clears those fields. Changes to the render group re-query command state, so
 * Save's enabled state follows the layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for EditTourItemPage.xaml
    /// </summary>
    public partial class EditTourItemPage : TaskDialog
    {
        public EditTourItemPage()
        {
            InitializeComponent();

            this.Commands.Add(DialogCommands.Cancel);
            this.Commands.Add(DialogCommands.Save);
            this.DefaultCommand = DialogCommands.Save.Name;

            _groupBuilder.RegisterDragDropExtension(new SystemDragDropExtension());
            _groupBuilder.RegisterRenderExtension(new DraggableEmptyItemRenderExtension());
            _groupBuilder.RegisterRenderExtension(RenderPanelHelper.GenerateBasicGroupBuildRenderExtension(true));
            // The page passes itself to this drag/drop extension.
            _groupBuilder.RegisterDragDropExtension(new EditTourItemDragDropExtension(this));
            _groupBuilder.RenderPossibilitySelector = new RenderPanelOutputContent();
        }

        protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DialogCommands.Save)
            {
                bool canSave = true;
                // Save needs a name, a non-empty camera layout and a whole-number dwell time.
                int dwellSeconds;
                if (string.IsNullOrEmpty(_txtName.Text))
                    canSave = false;
                else if (_groupBuilder.RenderGroup.IsEmpty)
                    canSave = false;
                else if (_txtDwellTime.Text != null && !int.TryParse(_txtDwellTime.Text, out dwellSeconds))
                    canSave = false;
                e.CanExecute = canSave;
                e.Handled = true;
            }
            // The base handler still runs for every command, including Save after its state has
            // been set.
            base.OnCommandCanExecute(sender, e);
        }

        public TourItem Item
        {
            // Depends on the Save check: "12" gives a 12-second TimeSpan, null gives zero seconds,
            // and a non-integer text makes Convert.ToInt32 throw FormatException.
            get { return new TourItem(_txtName.Text, _groupBuilder.RenderGroup, new TimeSpan(0, 0, Convert.ToInt32(_txtDwellTime.Text))); }
            set
            {
                if (value == null)
                {
                    _txtName.Text = null;
                    _txtDwellTime.Text = null;
                    _groupBuilder.RenderGroup = null;
                }
                else
                {
                    _txtName.Text = value.Name;
                    // TotalSeconds is a double, so 90 seconds shows as "90", while a fractional
                    // value such as "1.5" would then fail the Save check.
                    _txtDwellTime.Text = value.DwellTime.TotalSeconds.ToString();
                    _groupBuilder.RenderGroup = value.RenderGroup;
                }
            }
        }

        void RenderGroup_Changed(object sender, RoutedEventArgs e)
        {
            // Makes WPF re-evaluate CanExecute, so Save reacts when the render group becomes empty
            // or filled.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
