/*
 * Creates a new tour with the default name and opens it in a tour editor output, then starts the
 * rename task in create mode. The task is enabled only when the secondary context selection holds
 * the exact string "ObraNia.Sources.TourCollection". Nothing is created unless both an output
 * manager and a secondary context manager are available.
 */
using System;
using System.Collections.Generic;
using Integral.Common.Persistence;
using ObraNia.UI.Windows;
using ObraNia.Sources.UI;
using ObraNia.Sources;
using ObraNia.Context;
using Syraro.Tasks;

namespace Syraro.Tasks
{
    public class CreateTourTask : ApplicationTaskBase
    {
        public CreateTourTask()
        {
            this.Name = Syraro.Properties.Resources.CreateTour_Name;
            this.Category = Syraro.Properties.Resources.Category_System;
            this.Description = Syraro.Properties.Resources.CreateTour_Description;
            this.Image = App.CreateImageSource("CreateTour_Image.png");

        }

        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            // Selected items in the secondary context are read as strings and compared with an
            // exact, case-sensitive match.
            IEnumerable<string> selectedNames = ApplicationTaskHelpers.GetSelectedItems<string>(Constants.CONTEXT_SECONDARY, application, specificContext);
            foreach (string name in selectedNames)
            {
                if (String.Equals(name, "ObraNia.Sources.TourCollection"))
                    return true;
            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputManager != null)
            {
                // The context manager is not used further, but a missing one stops the task before
                // any tour is built.
                IContextManager manager = ApplicationTaskHelpers.GetContextManager(Constants.CONTEXT_SECONDARY, application, null);
                if (manager == null)
                    return;
                Tour newTour = new Tour();

                newTour.Name = Syraro.Properties.Resources.DefaultTour_Name;

                SetOutputType so = SetOutputType.First;
                EditTourOutputContent content = new EditTourOutputContent();
                content.Type = PrimaryNavigationContextProvider.KEY_ManagementConsole;
                content.Text = Properties.Resources.EditTour_Name;
                content.Tour = newTour;
                outputManager.SetOutput(content, so);

                // The true argument reaches RenameTourTask.OnExecute as its create flag, so the
                // wizard runs in create mode, where cancelling removes the tour from the cache and
                // closes this editor output.
                RenameTourTask rename = application.GetTask<RenameTourTask>();
                if (rename != null)
                    rename.Execute(application, true);
            }
        }
    }
}
