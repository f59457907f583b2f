/*
 * Two tasks turn native PTZ mode off and on for the stream reached through DragonflyTaskHelper,
 * based on the single selected render panel item. The disable task is enabled when the mode reads
 * 1. It saves the absolute pan, tilt and zoom, sets the mode to 0, restores the position and
 * clears the item's Tag. The enable task is enabled when the mode reads 0, no PTZDashboardWizard
 * is showing and the item has no Tag. It sets the mode to 1 and stores itself in the Tag. The Tag
 * therefore works as a flag shared by the two tasks.
 */
using DSGraphSupport;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.Context;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    public class DisableNativeDragonflyPTZTask : ApplicationTaskBase
    {
        public DisableNativeDragonflyPTZTask()
        {
            Name = Properties.Resources.DisableNativeDragonflyPTZ_Name;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.DisableNativeDragonflyPTZ_Description;
			Image = App.CreateImageSource("DisableNativeDragonflyPTZ_Image.png");
		}

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (mgr == null) return false;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr);
            // The stream-alternate check and the mode check below go through mgr, not through the
            // selected item itself.
            if (items.Length == 1)
            {
                //Check for dragonflys in native mode
                
                if (DragonflyTaskHelper.IsDragonflyStreamAlternate(mgr))
                {
                    int settingsIndex = 0;
                    IIntegralDragonflySettings settingsInterface = DragonflyTaskHelper.GetDragonflySettingsInterface(mgr, ref settingsIndex);
                    if (settingsInterface != null)
                    {
                        int state = 0;
                        settingsInterface.GetDragonflyNativePTZmode(settingsIndex, ref state);
                        // Mode 1 is the state this task turns off, while the enable task below
                        // checks for 0.
                        if (state == 1) return true; 
                        return false;
                    }
                }
            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager mgr = null;
            if (application == null)
            {
                return;
            }

            if (!application.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out mgr)) return;
            int settingsIndex = 0;
            int orgpan = 0;
            int orgtilt = 0;
            int orgzoom = 0;
            IIntegralDragonflySettings settingsInterface = DragonflyTaskHelper.GetDragonflySettingsInterface(mgr, ref settingsIndex);
            if (settingsInterface != null)
            {
             // The position is read before the mode change and written back after it, so pan, tilt
             // and zoom survive the switch.
             settingsInterface.GetDragonflyCurrentPtzAbsolute(settingsIndex, out orgpan, out orgtilt, out orgzoom);
             settingsInterface.SetDragonflyNativePTZmode(settingsIndex, 0);
             settingsInterface.SetDragonflyCurrentPtzAbsolute(settingsIndex, orgpan, orgtilt, orgzoom);
            // The mode is switched even when the selection is not a single item. Only the Tag
            // clearing depends on the selection.
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, mgr);
            if (items.Length == 1)
            {
                if (items[0].Tag != null)
                {
                    if (items[0].Tag != null)
                    {
                        
                        // Clearing the Tag undoes the marker that
                        // EnableNativeDragonflyPTZTask.OnExecute stores, so its CanExecute can
                        // pass the Tag check again.
                        items[0].Tag = null;
                    }
                }
            }
            }
        }
    }

    public class EnableNativeDragonflyPTZTask : ApplicationTaskBase
    {
        public EnableNativeDragonflyPTZTask()
        {
            Name = Properties.Resources.EnableNativeDragonflyPTZ_Name;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.EnableNativeDragonflyPTZ_Description;
			Image = App.CreateImageSource("EnableNativeDragonflyPTZ_Image.png");
		}

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (mgr == null) return false;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr, true);
            if (items.Length == 1)
            {
                // If the item has a stream with both a VideoOverlay and a PTZControl and the item
                // already carries a Tag, the task is disabled. That Tag is the marker OnExecute
                // sets.
                foreach (IStreamRenderInfo i in items[0].StreamRenderInfos)
                {
                    if (i.VideoOverlay != null)
                    {
                        if (i.PTZControl != null)
                        {
                            if (items[0].Tag != null) return false;
                        }
                    }
                }

                IOutputManager om = null;
                // Without an application, the output manager is found through
                // App.IntegralApplication instead, so the dashboard check still runs.
                if (application == null) { IntegralApplication ia = App.IntegralApplication; om = ApplicationTaskHelpers.GetOutputManager(ia, null); }
                else om = ApplicationTaskHelpers.GetOutputManager(application, null);
                // While PTZDashboardWizard is the selected dashboard, the task stays disabled.
                if (om != null) { if (om.SelectedDashboard is PTZDashboardWizard) return false; }
                //Check for dragonflys in native mode
                
                if (DragonflyTaskHelper.IsDragonflyStreamAlternate(mgr))
                {
                    int settingsIndex = 0;
                    IIntegralDragonflySettings settingsInterface = DragonflyTaskHelper.GetDragonflySettingsInterface(mgr, ref settingsIndex);
                    if (settingsInterface != null)
                    {
                        int state = 0;
                        settingsInterface.GetDragonflyNativePTZmode(settingsIndex, ref state);
                        // Only mode 0 enables the task. A missing settings interface or a stream
                        // that is not alternate falls through to false.
                        if (state == 0) return true;
                        return false;
                    }
                }
            }

            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager mgr = null;
            if (application == null) 
            {
                return;
            }

            if (!application.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out mgr)) return;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, mgr);
            // Unlike CanExecute, this accepts any non-empty selection, but it acts only on
            // items[0].
            if (items.Length > 0)
            {
                int settingsIndex = 0;
                IIntegralDragonflySettings settingsInterface = DragonflyTaskHelper.GetDragonflySettingsInterface(mgr, ref settingsIndex);
                if (settingsInterface != null)
                {
                    // The mode is set before the stream search. If no stream with both an overlay
                    // and a PTZControl is found, native mode is still on but the Tag is left
                    // unset.
                    settingsInterface.SetDragonflyNativePTZmode(settingsIndex, 1);
                    IStreamRenderInfo StreamRenderInfo = null;
                    foreach (IStreamRenderInfo i in items[0].StreamRenderInfos)
                    {
                        if (i.VideoOverlay != null)
                        {
                            if (i.PTZControl != null)
                            {
                                StreamRenderInfo = i;
                                break;
                            }
                        }
                    }

                    if (StreamRenderInfo != null)
                    {
                        // Storing the task itself in the Tag makes this task's CanExecute return
                        // false afterwards. The disable task clears it again.
                        items[0].Tag = this;
                    }
                }

            }
        }
    }
}
