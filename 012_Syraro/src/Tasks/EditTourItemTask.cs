/*
 * Task that opens an EditTourItemWizard for the tour items selected in a tour editor. It is
 * enabled when a tour editor and at least one TourItem are selected. Running it replaces the
 * output manager's dashboard with a wizard built from those items.
 */
using System.Collections.Generic;
using System.Linq;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    class EditTourItemTask : ApplicationTaskBase
    {
        public EditTourItemTask()
        {
            Name = Properties.Resources.EditTourItem_Name;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.EditTourItem_Description;
            Image = App.CreateImageSource("EditTourItem_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            var editors = ApplicationTaskHelpers.GetOutputSelectedItems<EditTourOutputContent>(application, specificContext);
            // Only the first selected editor matters, and its presence gates the item check.
            EditTourOutputContent editor = editors.FirstOrDefault();

            if (editor != null)
            {
                IEnumerable<TourItem> items = ApplicationTaskHelpers.GetOutputSelectedItems<TourItem>(application, specificContext);
                return items.Any(); ;
            }

            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager output_manager = ApplicationTaskHelpers.GetOutputManager(application);
            if (output_manager != null)
            {
                // A wizard already on the dashboard is left in place rather than being replaced by
                // one for the new selection.
                if (output_manager.SelectedDashboard is EditTourItemWizard)
                {
                    //If the EditTourItemWizard is still open, do nothing
                    return;
                }

                TourItem[] tiArray = ApplicationTaskHelpers.GetOutputSelectedItems<TourItem>(application).ToArray();
                
                // The selection is read again at execution time, and if it has become empty no
                // wizard is opened.
                if (tiArray.Length > 0)
                {
                    output_manager.SetDashboard(new EditTourItemWizard(tiArray));
                }
            }
        }
    }
}
