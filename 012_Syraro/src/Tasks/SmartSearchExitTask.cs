/*
 * Leaves smart-search mode for the selected render panel. CanExecute finds the output context
 * manager and requires at least one selected render panel item. It also requires a selected search
 * whose smart-search results are active, and it stores the manager, application and search in
 * fields as it goes. OnExecute relies on the search stored by the most recent CanExecute call, so
 * CanExecute must run first. It cancels the smart search if still active, then disposes the
 * MotionMaskControl each item of the selected panel carries in its Tag, as created by
 * SmartSearchSetupPage.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using ObraNia.Sources.UI.Controls;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
    class SmartSearchExitTask : ApplicationTaskBase
    {
        private IntegralApplication mApplication = null;
        private IContextManager mContextManager = null;
        private ISearch mSearch = null;
        public SmartSearchExitTask()
        {
            this.Name = Syraro.Properties.Resources.SmartSearchExit_Name;
            this.Category = Syraro.Properties.Resources.Category_TabItem;
            this.Description = Syraro.Properties.Resources.SmartSearchExit_Description;
            this.Image = App.CreateImageSource("SmartSearchExit_Image.png");

        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);

            if (contextManager == null)
            {
                return false;
            }

            mApplication = application;
            mContextManager = contextManager;

            if (ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, contextManager, true).Length > 0)
            {
                // mSearch is only replaced when render panel items are selected, so after a check
                // with no selection it still holds the search from an earlier check.
                mSearch = ApplicationTaskHelpers.GetSelectedSearch(null, contextManager);
                if (mSearch != null)
                {
                    if (mSearch.SmartSearchResultsActive == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (outputManager != null)
            {
                if (mSearch != null)
                {
                    if (mSearch.SmartSearchResultsActive == true)
                    {
                        // Re-checks the flag because the search may have left smart-search mode
                        // since CanExecute ran.
                        mSearch.SmartSearchCancel();
                    }
                }

                IRenderPanel panel = outputManager.SelectedOutput as IRenderPanel;
                if (panel != null)
                {
                    foreach (RenderPanelItem renderItem in panel.Items)
                    {
                        // Items without a mask control in their Tag are left untouched. For the
                        // rest the control is hidden, disabled, unbound from its stream and
                        // disposed, and the Tag is cleared so SmartSearchSetupPage creates a fresh
                        // control next time.
                        MotionMaskControl mmc = renderItem.Tag as MotionMaskControl;
                        if (mmc != null)
                        {
                            mmc.Visible = false;
                            mmc.Enabled = false;
                            mmc.RenderInfo = null;
                            mmc.Dispose();
                            mmc = null;
                            renderItem.Tag = null;
                        }
                    }
                }
            }
        }
    }
}
