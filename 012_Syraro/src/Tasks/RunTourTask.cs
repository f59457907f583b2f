namespace Syraro.Tasks
{
    using System;
    using System.Linq;
    using ObraNia.Context;
    using ObraNia.UI.Windows;
    using ObraNia.Sources;
    

    internal class RunTourTask : ApplicationTaskBase
    {
        #region Constructors
        public RunTourTask()
        {
            this.Name = Syraro.Properties.Resources.RunTour_Name;
            this.Category = Syraro.Properties.Resources.Category_System;
            this.Description = Syraro.Properties.Resources.RunTour_Description;
            this.Image = App.CreateImageSource("ResumeTour_Image.png");
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Enabled only when the secondary context's selection contains a Tour with at least one
        /// item. Other node types are ignored.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Get either the specified context manager, or the global context.
            IContextManager context = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", null, specificContext);
            if (context == null)
            {
                return false;
            }

            // If we have a context manager, and the context manager retrieved from the selected item differ,
            // then we cannot test this call.
            foreach (IContextNode node in context.SelectedItems)
            {
                if (node.ContextObject is Tour)
                {
                    if ((node.ContextObject as Tour).Items.Count > 0)
                    {
                        return true;
                    }
                    else if (this.WasDoubleClick)
                    {
                        // Hacky way for us to check if this restriction was triggered by
                        // a double-click "enter" type of action. For example, the tour also
                        // fails if the tour does not exist.

                        TaskDialog dialog = new TaskDialog();
                        dialog.Icon = App.CreateImageSource("Error_Image.png");
                        dialog.Title = Syraro.Properties.Resources.GenericError_Name;
                        dialog.MainInstruction = "TourManager: Tour must have at least one TourItem.  Please create one by editing the current Tour.";
                        dialog.Information = string.Empty;
                        dialog.ShowInTaskbar = false;
                        dialog.Width = 400;
                        dialog.Commands.Add(DialogCommands.Ok);
                        dialog.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);

                        // Reset so the error dialog appears once per double-click rather than on
                        // every later re-evaluation.
                        this.WasDoubleClick = false;
                    }
                }
            }

            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager cm = null;
            // Does nothing when no secondary context manager is registered.
            if (!application.ContextManagers.TryGetValue("CONTEXT_SECONDARY", out cm))
            {
                return;
            }

            // Picks the first selected non-empty Tour, the same test that CanExecute applies.
            IContextNode node = null;
            foreach (IContextNode selected in cm.SelectedItems)
            {
                Tour candidate = selected.ContextObject as Tour;
                if (candidate != null && candidate.Items.Count > 0)
                {
                    node = selected;
                    break;
                }
            }

            if (node != null)
            {
                // Check to see if we have a tour.
                Tour tour = node.ContextObject as Tour;

                // Create a new output-manager content.
                RenderPanelOutputContent content = new RenderPanelOutputContent();
                content.Text = tour.Name;
                // Typed as live content so that a later run can find it with SelectOutput and
                // replace it.
                content.Type = PrimaryNavigationContextProvider.KEY_Live;

                // Check if the live content is on the screen....
                if (application.OutputManager.SelectOutput(PrimaryNavigationContextProvider.KEY_Live))
                {
                    // An existing live output is replaced rather than a second one being added.
                    application.OutputManager.SetOutput(content, SetOutputType.Replace);
                }
                else
                {
                    application.OutputManager.SetOutput(content);
                }

                // Apply the tour...
                var manager = new TourRenderManager(content, tour);
                // The content keeps the manager that drives it. Rendering begins only with Start.
                content.TourRenderManager = manager;
                manager.Start();
            }
        }
        #endregion
    }
}
