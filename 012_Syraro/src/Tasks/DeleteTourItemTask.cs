/*
 * Task that removes the tour items selected in a tour editor from that editor's tour and saves the
 * tour. CanExecute needs a selected EditTourOutputContent plus at least one selected TourItem.
 * OnExecute looks both up again through ApplicationTaskHelpers without a specific context.
 */
using System.Collections.Generic;
using System.Linq;

using ObraNia.Context;
using ObraNia.Sources;

namespace Syraro.Tasks
{
    class DeleteTourItemTask : ApplicationTaskBase
    {
        public DeleteTourItemTask()
        {
            Name = Properties.Resources.DeleteTourItem_Name;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.DeleteTourItem_Description;
            Image = App.CreateImageSource("DeleteTourItem_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IEnumerable<EditTourOutputContent> editors = ApplicationTaskHelpers.GetOutputSelectedItems<EditTourOutputContent>(application, specificContext);
            // Only the first selected editor is considered, and any further editors are ignored.
            EditTourOutputContent editor = editors.FirstOrDefault();

            if (editor != null)
            {
                IEnumerable<TourItem> items = ApplicationTaskHelpers.GetOutputSelectedItems<TourItem>(application, specificContext);
                return items.Any();
            }

            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            EditTourOutputContent editor = ApplicationTaskHelpers.GetOutputSelectedItems<EditTourOutputContent>(application).FirstOrDefault();

            //Edit the currently selected Tour
            if (editor != null)
            {
                bool settingsChanged = false;
                Tour currentTour = editor.Tour;

                if (currentTour != null)
                {
                    foreach (var item in ApplicationTaskHelpers.GetOutputSelectedItems<TourItem>(application))
                    {
                        //Delete items from the tour
                        currentTour.Items.Remove(item);
                        // The flag is set for every selected item, whether or not Remove found it
                        // in the list, so any non-empty selection leads to a save.
                        settingsChanged = true;
                    }
                }

                //Save the changed tour
                if (settingsChanged)
                {
                    // Saving is skipped when the tour is null or no items were selected, so the
                    // stored tour is left as it was.
                    editor.SaveTour(true);
                }
            }
        }
    }
}
