using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// The print dashboard: one PrintTaskSetupPage for the selected output's view. The page prints
    /// or previews the cells shown (the selected ones, or all when none is selected) laid out as
    /// the view is; a search being played is paused first so the printed frames stay put. Close
    /// ends the wizard.
    /// </summary>
    class PrintWizard : ApplicationWizard
    {
        public PrintWizard()
        {
            Name = Resources.Print_Name;
            Description = Resources.Print_Description;
            Icon = App.CreateImageSource("Print_Image.png");
        }

        protected override object GetNextPage(object page, string result)
        {
            if (page != null)
                return base.GetNextPage(page, result);

            IntegralApplication application = Application;
            IContextManager output = GetContextManager(application);
            PrintTaskSetupPage setupPage = new PrintTaskSetupPage(application, output);

            IRenderPanel panel = GetNonEmptySelectedRenderPanels(application, output).FirstOrDefault();
            if (panel != null)
                setupPage.ImageLayoutFormat = panel.LayoutFormat;
            setupPage.SelectedSearch = ApplicationTaskHelpers.GetSelectedSearch(application, output);
            return setupPage;
        }

        private static IContextManager GetContextManager(IntegralApplication application)
        {
            IContextManager manager = null;
            if (application != null)
                application.ContextManagers.TryGetValue(CONTEXT_OUTPUT, out manager);
            return manager;
        }
    }
}
