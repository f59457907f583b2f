/*
 * Offers the rename task only when exactly one render group is selected in the secondary context,
 * and opens a RenameGroupWizard for that group as the output dashboard. CanExecute stores the
 * selected group in a field, so OnExecute depends on it having run first; with no stored group,
 * execution does nothing.
 */
using ObraNia.Context;
using ObraNia.Sources;
using Syraro.Properties;
using System.Linq;

namespace Syraro.Tasks
{
    /// <summary>
    /// Task for displaying RenameGroupWizard
    /// ContextType -> CONTEXT_SECONDARY
    /// </summary>
    class RenameGroupTask : ApplicationTaskBase
    {
        /// <summary>
        /// Set by CanExecute when it returns true, and read by OnExecute.
        /// </summary>
        RenderGroup renderGroup = null;

        // Primary constructor.
        public RenameGroupTask()
        {
			// Set Details Pane
			this.Name = Properties.Resources.RenameGroup_Name;
			this.Category = Properties.Resources.Category_TabItem;
			this.Description = Properties.Resources.RenameGroup_Description;
			this.Image = App.CreateImageSource("RenameGroup_Image.png");
        }
       
        // Check if the Task is Available for the selected underlying Context. 
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Available only when exactly one group is selected.
            RenderGroup[] sels = ApplicationTaskHelpers.GetSelectedItems<RenderGroup>("CONTEXT_SECONDARY", application, specificContext)
                                           .Take<RenderGroup>( 2 ).ToArray<RenderGroup>();
            // Take(2) stops after two items, which is enough to tell one selection from several;
            // fetching 0 or 2 items gives false.
            if (sels.Length == 1)
            {
                this.renderGroup = sels[0];
                return true;
            }
            return false;
        }

        // Executes the RenameGroupWizard.
        protected override void OnExecute(IntegralApplication application)
        {
            // The parameterless overload forwards with false as the parameter, which the other
            // overload does not read.
            OnExecute(application, false);
        }

        // Executes the RenameGroupWizard.
        protected override void OnExecute(IntegralApplication application, object parameter)
        {
            IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
            // Without an output manager there is nowhere to show the wizard, so execution stops.
            if (outputManager == null)
            {
                return;
            }

            if (this.renderGroup != null)
            {
                RenameGroupWizard wiz = new RenameGroupWizard();
                // The wizard's title becomes the group's current name, replacing the name set in
                // the wizard constructor.
                wiz.Name = this.renderGroup.Name; // Title.
                wiz.RenderGroup = this.renderGroup;
                outputManager.SetDashboard(wiz);
            }
        }
    }
}
