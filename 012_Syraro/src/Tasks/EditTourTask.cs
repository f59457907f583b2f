/*
 * Opens the tour selected in the secondary context in a tour editor output. CanExecute looks only
 * at the first selected Tour and refuses when a TourManager output is already running that tour.
 * OnExecute takes that same first Tour. If an editor for a tour with the same name is already
 * open, that editor is selected. Otherwise a new EditTourOutputContent is created and placed with
 * SetOutputType.First.
 */
using System;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    class EditTourTask : ApplicationTaskBase
    {
        // Constructors
        #region Constructor(s)
        public EditTourTask()
        {
            this.Name = Syraro.Properties.Resources.EditTour_Name;
            this.Category = Syraro.Properties.Resources.Category_System;
            this.Description = Syraro.Properties.Resources.EditTour_Description;
            this.Image = App.CreateImageSource("EditTour_Image.png");
        }
        #endregion

        // Overrides
        #region Override(s)
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            // The application argument is null here, so the lookup relies on specificContext.
            ObraNia.Context.IContextManager manager = ApplicationTaskHelpers.GetContextManager(Constants.CONTEXT_SECONDARY, null, specificContext);
            if (manager == null)
                return false;

            // Output items are looked up through the static App.IntegralApplication, not through
            // the application parameter.
            IntegralApplication integralApplication = App.IntegralApplication;
            foreach (ObraNia.Context.IContextNode node in manager.SelectedItems)
            {
                // The first Tour found decides the result, because both branches below return.
                if (node.ContextObject is ObraNia.Sources.Tour)
                {
                    ObraNia.Sources.TourManager[] managers = ApplicationTaskHelpers.GetOutputItems<ObraNia.Sources.TourManager>(integralApplication, null);
                    foreach (ObraNia.Sources.TourManager tourManager in managers)
                        if (tourManager.Tour == (node.ContextObject as ObraNia.Sources.Tour))
                            return false;
                    return true;
                }
            }
            return false;
        }
        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputManager != null)
            {
                ObraNia.Sources.Tour tour = null;
                ObraNia.Context.IContextManager manager = ApplicationTaskHelpers.GetContextManager(Constants.CONTEXT_SECONDARY, application, null);
                if (manager == null)
                    return;

                foreach (ObraNia.Context.IContextNode node in manager.SelectedItems)
                {
                    if (node.ContextObject is ObraNia.Sources.Tour)
                    {
                        tour = node.ContextObject as ObraNia.Sources.Tour;
                        break;
                    }
                }

                // If no Tour is selected, the task does nothing.
                if (tour != null)
                {
                    foreach (IOutputContent newOutputContent in outputManager.Outputs)
                    {
                        if (newOutputContent is EditTourOutputContent)
                        {
                            // Editors are matched by tour name, not by reference, so an open
                            // editor for any tour with the same name is brought forward instead of
                            // a second editor being opened.
                            if (tour.Name == (newOutputContent as EditTourOutputContent).Tour.Name)
                            {
                                outputManager.SelectedOutput = newOutputContent;
                                return;
                            }
                        }
                    }

                // No matching editor is open, so a new one is added for the selected tour.
                SetOutputType so = SetOutputType.First;
                EditTourOutputContent content = new EditTourOutputContent();
                content.Type = PrimaryNavigationContextProvider.KEY_ManagementConsole;
                content.Text = Properties.Resources.EditTour_Name;
                content.Tour = tour;
                outputManager.SetOutput(content, so);
                }
            }
        }
        #endregion
    }

}
