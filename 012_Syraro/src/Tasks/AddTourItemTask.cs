/*
 * Task that opens an EditTourItemWizard dashboard from a tour editor. It is enabled only while an
 * EditTourOutputContent is selected and no RenameTourWizard is showing, and running it replaces
 * the output manager's dashboard unless an item wizard is already there.
 */
using System.Linq;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    class AddTourItemTask : ApplicationTaskBase
    {
        public AddTourItemTask()
        {
            Name = Properties.Resources.AddTourItem_Name;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.AddTourItem_Description;
            Image = App.CreateImageSource("AddTourItem_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // The rename-wizard check reads the global App.IntegralApplication, not the
            // application passed in, and is skipped when that is null.
            if ((App.IntegralApplication != null) && (App.IntegralApplication.OutputManager.SelectedDashboard is RenameTourWizard))
                return false;
            return ApplicationTaskHelpers.GetOutputSelectedItems<EditTourOutputContent>(application, specificContext).Any();
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager output_manager = ApplicationTaskHelpers.GetOutputManager(application);
            if (output_manager != null)
            {
                if (output_manager.SelectedDashboard is EditTourItemWizard)
                {
                    //If the EditTourItemWizard is still open, do nothing
                    return;
                }

                // The wizard is built with no items, unlike EditTourItemTask, which passes the
                // selected ones.
                output_manager.SetDashboard(new EditTourItemWizard());
            }
        }
    }
}
