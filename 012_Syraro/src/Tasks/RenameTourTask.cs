/*
 * Starts RenameTourWizard for a tour, first making sure a tour editor output is selected.
 * CanExecute refuses when any tour selected in the secondary context is being played by a
 * TourManager output. With no tours selected, it is enabled only when a tour editor output is
 * selected. OnExecute reads an optional bool create flag. It looks for the editor in the selected
 * output, and otherwise uses the secondary selection: it reuses the editor holding that exact tour
 * or opens a new one. Finally it either reruns an idle wizard already on the dashboard or puts a
 * new wizard there.
 */
using System;
using System.Linq;
using Integral.Common.Persistence;
using ObraNia.UI.Windows;
using ObraNia.Context;
using ObraNia.Sources;

namespace Syraro.Tasks
{
    class RenameTourTask : ApplicationTaskBase
    {
        // Constructors
        #region Constructor(s)
        public RenameTourTask()
        {
            this.Name = Properties.Resources.RenameTour_Name;
            this.Category = Properties.Resources.Category_TabItem;
            this.Description = Properties.Resources.RenameTour_Description;
            this.Image = App.CreateImageSource("RenameTour_Image.png");
        }
        #endregion

        // Overrides
        #region Override(s)
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            Tour[] selectedTours = ApplicationTaskHelpers.GetSelectedItems<Tour>(Integral.Common.Persistence.Constants.CONTEXT_SECONDARY, application, specificContext).ToArray();

            //  Rename
            if (selectedTours.Length > 0)
            {
                IntegralApplication integralApplication = App.IntegralApplication;
                TourManager[] outputTours = ApplicationTaskHelpers.GetOutputItems<TourManager>(integralApplication, null);
                foreach (TourManager tourManager in outputTours)
                    foreach (Tour tour in selectedTours)
                        if (tourManager.Tour == tour)
                            return false;
                return true;
            }
            return application.GetOutputSelectedItems<EditTourOutputContent>(specificContext).Any();
        }
        /// <summary>
        /// The parameterless overload runs the normal rename, not the create mode.
        /// </summary>
        protected override void OnExecute(IntegralApplication application) { OnExecute(application, false); }
        protected override void OnExecute(IntegralApplication application, object parameter)
        {
            bool createTour = false;
            if (parameter != null)
            {
                // A null or non-bool parameter leaves createTour false.
                try { createTour = (bool)parameter; }
                catch (InvalidCastException) { }
            }

            IOutputManager outputManager = application.GetOutputManager();
            if (outputManager == null)
                return;

            EditTourOutputContent editOutputTour = null;

            IContextManager manager = application.ActiveContextManager;
            // When the output context is active, the selected output should be a tour editor;
            // anything else falls back to the secondary selection if tours are selected there, and throws otherwise.
            if ((manager != null) && (manager.Name == Integral.Common.Persistence.Constants.CONTEXT_OUTPUT))
            {
                editOutputTour = outputManager.SelectedOutput as EditTourOutputContent;
                if ((editOutputTour == null) && !ApplicationTaskHelpers.GetSelectedItems<Tour>(Integral.Common.Persistence.Constants.CONTEXT_SECONDARY, application, null).Any())
                {
                    throw new InvalidOperationException();
                }
            }
            else if(manager == null)
            {
                if (outputManager.SelectedOutput is EditTourOutputContent)
                {
                    editOutputTour = outputManager.SelectedOutput as EditTourOutputContent;
                }
            }

            if (editOutputTour == null)
            {
                Tour selectedTour = ApplicationTaskHelpers.GetSelectedItems<Tour>(Integral.Common.Persistence.Constants.CONTEXT_SECONDARY, application, null).FirstOrDefault();
                if (selectedTour != null)
                {
                    // A tour taken from the secondary selection is renamed rather than created, so
                    // any create flag passed in is dropped.
                    createTour = false;
                    foreach (IOutputContent outputContent in outputManager.Outputs)
                    {
                        if (outputContent is EditTourOutputContent)
                        {
                            editOutputTour = outputContent as EditTourOutputContent;
                            // Unlike EditTourTask, an editor is reused here only if it holds the
                            // very same Tour object.
                            if (object.ReferenceEquals(selectedTour, editOutputTour.Tour))
                                break;

                            editOutputTour = null;
                        }
                    }

                    if (editOutputTour == null)
                    {
                        editOutputTour = new EditTourOutputContent();
                        editOutputTour.Tour = selectedTour;
                        // No open editor holds this tour, so a new one is added as an output.
                        outputManager.SetOutput(editOutputTour);
                    }
                    else
                    {
                        outputManager.SelectedOutput = editOutputTour;
                    }
                }
            }

            // With no editor from the output and no tour selected in the secondary context, there
            // is nothing to rename.
            if (editOutputTour == null)
                return;

            RenameTourWizard wizard;
            // A wizard already on the dashboard is reused. If it is still running, this call has
            // no effect and the create flag is ignored.
            if (outputManager.SelectedDashboard is RenameTourWizard)
            {
                wizard = outputManager.SelectedDashboard as RenameTourWizard;
                if (!wizard.IsRunning)
                {
                    wizard.IsCreateTour = createTour;
                    wizard.Run();
                }
            }
            else
            {
                wizard = new RenameTourWizard();
                wizard.IsCreateTour = createTour;
                outputManager.SetDashboard(wizard);
            }
        }
        #endregion
    }

}
