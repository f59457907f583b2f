/*
 * Switches the stream reached through GrandeyeTaskHelper out of native PTZ mode while keeping its
 * current view. CanExecute enables the task only when the CONTEXT_OUTPUT context has exactly one
 * selected render panel item, the stream is in the alternate mode, and the settings interface
 * reports native mode 1. OnExecute reads the absolute pan, tilt and zoom, sets the mode to 0,
 * writes the saved position back, and then clears the selected item's Tag.
 */
using DSGraphSupport;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.Context;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    public class DisableNativeOncamGePTZTask : ApplicationTaskBase
    {
        public DisableNativeOncamGePTZTask()
        {
            Name = Properties.Resources.DisableNativeOncamGePTZ_Name;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.DisableNativeOncamGePTZ_Description;
			Image = App.CreateImageSource("DisableNativeOncamGePTZ_Image.png");
		}

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (mgr == null) return false;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr);
            // Exactly one selected item is required, so an empty or multiple selection disables
            // the task.
            if (items.Length == 1)
            {
                //Check for grandeyes in native mode
                
                if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(mgr))
                {
                    int settingsIndex = 0;
                    // settingsIndex is passed by ref and starts at 0, and the calls that follow
                    // use whatever value the helper leaves in it.
                    IIntegralGrandeyeSettings settingsInterface = GrandeyeTaskHelper.GetGrandeyeSettingsInterface(mgr, ref settingsIndex);
                    if (settingsInterface != null)
                    {
                        int state = 0;
                        settingsInterface.GetGrandeyeNativePTZmode(settingsIndex, ref state);
                        // Only a state of 1 enables the task. Any other value, a missing settings
                        // interface or a stream that is not alternate all end in false.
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
            IIntegralGrandeyeSettings settingsInterface = GrandeyeTaskHelper.GetGrandeyeSettingsInterface(mgr, ref settingsIndex);
            if (settingsInterface != null)
            {
             // The position is read before the mode change and written back after it, so the same
             // pan, tilt and zoom are carried across the switch.
             settingsInterface.GetGrandeyeCurrentPtzAbsolute(settingsIndex, out orgpan, out orgtilt, out orgzoom);
             settingsInterface.SetGrandeyeNativePTZmode(settingsIndex, 0);
             settingsInterface.SetGrandeyeCurrentPtzAbsolute(settingsIndex, orgpan, orgtilt, orgzoom);
            // The mode has already been switched whatever the selection count. Only the Tag
            // clearing below depends on a single selected item.
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, mgr);
            if (items.Length == 1)
            {
                if (items[0].Tag != null)
                {
                    if (items[0].Tag != null)
                    {
                        
                        items[0].Tag = null;
                    }
                }
            }
            }
        }
    }
}
