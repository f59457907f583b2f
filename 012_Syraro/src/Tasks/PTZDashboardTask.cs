/*
 * Opens a PTZ dashboard for the selected camera stream. PTZDashboardTask is enabled when exactly
 * one item is selected, neither helper's stream reports native PTZ mode 1, and the item has a
 * stream with both a VideoOverlay and a PTZControl. Executing it installs a new PTZDashboardWizard
 * unless one is already the selected dashboard. The wizard's only page is created by GetNextPage.
 * When the wizard starts, it hands the selection's PTZ stream to that page and subscribes to
 * selection changes so the page follows the selection, and it unsubscribes when the run ends.
 */
using System.Windows;

using DSGraphSupport;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.Context;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    public class PTZDashboardTask : ApplicationTaskBase
    {
        public PTZDashboardTask()
        {
            Name = Properties.Resources.PTZDashboard_Name;
			Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.PTZDashboard_Description;
			Image = App.CreateImageSource("PTZDashboard_Image.png");
		}

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (mgr == null) return false;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr, true);
            if (items.Length == 1)
            {
                // Check for Grandeyes in native mode
                if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(mgr))
                {
                    int settingsIndex = 0;
                    IIntegralGrandeyeSettings settingsInterface = GrandeyeTaskHelper.GetGrandeyeSettingsInterface(mgr, ref settingsIndex);
                    if (settingsInterface != null)
                    {
                        int state = 0;
                        settingsInterface.GetGrandeyeNativePTZmode(settingsIndex, ref state);
                        // Native mode on this stream disables the dashboard. A missing settings
                        // interface skips the check rather than disabling the task.
                        if (state == 1) return false;
                    }
                }

                // Check for Dragonflys in native mode
                if (DragonflyTaskHelper.IsDragonflyStreamAlternate(mgr))
                {
                    int settingsIndex = 0;
                    IIntegralDragonflySettings settingsInterface = DragonflyTaskHelper.GetDragonflySettingsInterface(mgr, ref settingsIndex);
                    if (settingsInterface != null)
                    {
                        int state = 0;
                        settingsInterface.GetDragonflyNativePTZmode(settingsIndex, ref state);
                        // This is the same test for the second helper, and either one reporting 1
                        // is enough to return false.
                        if (state == 1) return false;
                    }
                }

                foreach (IStreamRenderInfo i in items[0].StreamRenderInfos)
                {
                    if (i.VideoOverlay != null)
                    {
                        // The first stream that has both an overlay and a PTZ control enables the
                        // task.
                        if (i.PTZControl != null) return true;
                    }
                }
            }

            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            // Get OutputManager            
            IOutputManager om = ApplicationTaskHelpers.GetOutputManager(application, null);
            if (om != null)
            {
                // if the dashboard ptz dashboard wizard is already set, then return
                if (om.SelectedDashboard is PTZDashboardWizard) return;

                // This point is reached only when no PTZDashboardWizard is selected, so a new
                // wizard is handed to SetDashboard.
                PTZDashboardWizard wizard = new PTZDashboardWizard();
                om.SetDashboard(wizard);
            }
        }
    }

    class PTZDashboardWizard : ApplicationWizard
    {
        /// <summary>
        /// Holds the CONTEXT_OUTPUT context found at start. The selection handler and the
        /// unsubscribe in OnWizardEndRun both use it.
        /// </summary>
        private IContextManager _outputManager;
        /// <summary>
        /// Stays null until GetNextPage is first called with a null page, and UpdatePTZCamera does
        /// nothing before then.
        /// </summary>
        private PTZDashboardPage mPTZDashboardPage = null; 

        public PTZDashboardWizard()
        {
            Name = Properties.Resources.PTZDashboard_Name;
            Description = Properties.Resources.PTZDashboard_Description;
            Icon = App.CreateImageSource("PTZDashboard_Image.png");
        }

        /// <summary>
        /// A null page asks for the first page and creates a new PTZDashboardPage. Any other call,
        /// including one from that page, returns null, so the wizard has a single page.
        /// </summary>
        protected override object GetNextPage(object page, string result)
        {
            if (page == null)
            {
                mPTZDashboardPage = new PTZDashboardPage();
                return mPTZDashboardPage;
            }
            else if (page is PTZDashboardPage)
            {
                PTZDashboardPage givenPage = page as PTZDashboardPage;
                return null;
            }
            return null;
        }

        protected override void OnWizardStartRun(IntegralApplication application)
        {
            if (application == null) return;

            if (!application.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out _outputManager)) return;
            // The page receives the current selection at once, and the subscription below keeps it
            // in step with later changes.
            UpdatePTZCamera(_outputManager);
			_outputManager.SelectedItemsChanged += OutputManager_SelectedItemsChanged;
        }

        protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
            // This unsubscribe pairs with the subscription made in OnWizardStartRun, so the
            // manager stops calling UpdatePTZCamera after the run ends.
            _outputManager.SelectedItemsChanged -= OutputManager_SelectedItemsChanged;
            base.OnWizardEndRun(application, cancelled);
        }

        private void OutputManager_SelectedItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdatePTZCamera(_outputManager);
        }
 
        private void UpdatePTZCamera(IContextManager mgr)
        {
            if (mPTZDashboardPage == null) return;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr, true);
            if (items.Length == 1)
            {
                foreach (IStreamRenderInfo i in items[0].StreamRenderInfos)
                {
                    // Unlike CanExecute, VideoOverlay is not checked here, so the first stream
                    // with a PTZControl is chosen.
                    if (i.PTZControl != null)
                    {
                        mPTZDashboardPage.PTZStreamRenderInfo = i;
                        return;
                    }
                }
            }

            // Any selection other than a single item with a PTZ stream clears the page's stream,
            // for example zero or two selected items.
            mPTZDashboardPage.PTZStreamRenderInfo = null;
        }

    }
}
