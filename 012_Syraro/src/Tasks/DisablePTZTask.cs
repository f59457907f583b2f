/*
 * Removes the PTZUIControl attached to the selected render panel item. CanExecute enables the task
 * only when exactly one item is selected in the CONTEXT_OUTPUT context and its Tag holds a
 * PTZUIControl. OnExecute checks the same conditions again, disposes the control and sets the Tag
 * to null.
 */
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.Context;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    public class DisablePTZTask : ApplicationTaskBase
    {
        public DisablePTZTask()
        {
            Name = Properties.Resources.DisablePTZ_Name;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.DisablePTZ_Description;
			Image = App.CreateImageSource("DisablePTZ_Image.png");
		}

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (mgr == null) return false;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr);
            if (items.Length == 1)
            {
                if (items[0].Tag != null)
                {
                    if (items[0].Tag is PTZUIControl)
                    {
                        return true;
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

            // The context is looked up directly in ContextManagers rather than through
            // GetContextManager, and a missing context ends the call quietly.
            if (!application.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out mgr)) return;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, mgr);
            if (items.Length == 1)
            {
                if (items[0].Tag != null)
                {
                    if (items[0].Tag is PTZUIControl)
                    {
                        (items[0].Tag as PTZUIControl).Dispose();
                        // Once the Tag is null, CanExecute returns false until a new PTZUIControl
                        // is stored in it.
                        items[0].Tag = null;
                    }
                }
            }
        }
    }
}
