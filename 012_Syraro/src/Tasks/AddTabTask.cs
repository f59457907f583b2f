using System.Linq;
using ObraNia.Context;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Adds a tab to the output area for the mode selected in the primary navigation: an empty
    /// live view for Live (the default), the search selection for Search, the setup menu for
    /// Setup.
    /// </summary>
    class AddTabTask : ApplicationTaskBase
    {
        public AddTabTask()
        {
            Name = Resources.AddTab_Name;
            Category = Resources.Category_Tab;
            Description = Resources.AddTab_Description;
            Image = App.CreateImageSource("AddTab_Image.png");
        }

        /// <summary>
        /// The tab can only be added through an output manager, so the task is enabled only when
        /// one exists.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            return GetOutputManager(application, specificContext) != null;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = GetOutputManager(application);
            if (outputManager == null)
                return;

            // Live is the fallback when nothing is selected in the primary navigation or the first
            // selected item has no name.
            string mode = PrimaryNavigationContextProvider.KEY_Live;
            IContextManager primary = GetContextManager(CONTEXT_PRIMARY, application);
            if (primary != null && primary.SelectedItems.Count > 0 && !string.IsNullOrEmpty(primary.SelectedItems[0].Name))
                mode = primary.SelectedItems[0].Name;

            IOutputContent content;
            if (mode == PrimaryNavigationContextProvider.KEY_Search)
            {
                content = new WizardOutputContent(new SelectASearchWizard());
                content.Text = Resources.OutputTabTitle_Search;
            }
            else if (mode == PrimaryNavigationContextProvider.KEY_Setup)
            {
                content = new WizardOutputContent(new SelectASetupWizard());
                // This title is the mode key itself rather than a resource string.
                content.Text = PrimaryNavigationContextProvider.KEY_Setup;
            }
            else
            {
                content = new RenderPanelOutputContent();
                content.Text = Resources.OutputTabTitle_Live;
                // Any other mode name becomes Live, so Type only ever holds one of the three keys.
                mode = PrimaryNavigationContextProvider.KEY_Live;
            }
            content.Type = mode;
            // The new tab goes in last place.
            outputManager.SetOutput(content, SetOutputType.Last);
        }
    }
}
