/*
 * Two commands that turn digital zoom on and off for the single selected render panel item in the
 * output context. The item's Tag is the shared state: null means no zoom and a DigitalZoomControl
 * means zoom is active. EnableDigitalZoomTask is therefore offered only when Tag is null, and
 * DisableDigitalZoomTask only when Tag holds such a control. Enabling wraps the first stream
 * render info that has a video overlay, and disabling disposes the control and clears the Tag.
 * Both commands are withheld for Grandeye and Dragonfly alternate streams.
 */
using System.Windows;
using ObraNia.Context;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Utility;
using System.Xaml;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using ObraNia.Sources;
using System.Windows.Forms;
using ObraNia.Sources.Context;
using Syraro.Properties;

namespace Syraro.Tasks
{
    public class DisableDigitalZoomTask : ApplicationTaskBase
    {
        public DisableDigitalZoomTask()
        {
            Name = Resources.DisableDigitalZoom_Name;
            Category = Resources.Category_TabItem;
            Description = Resources.DisableDigitalZoom_Description;
            Image = App.CreateImageSource("DisableDigitalZoom_Image.png");            
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = GetContextManager(CONTEXT_OUTPUT, application, specificContext);
            if (mgr == null)
                return false;

            if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(mgr))
                return false; 

			if (DragonflyTaskHelper.IsDragonflyStreamAlternate(mgr))
                return false;

			// Requires exactly one selected item whose Tag is a DigitalZoomControl; zero or
			// several selected items return false.
			var items = GetSelectedRenderPanelItems(null, mgr, true);
            if(items.Length==1)
            {
                if( (items[0].Tag)!=null)
                {
                    if( (items[0].Tag) is DigitalZoomControl)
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
                return;

            if (!application.ContextManagers.TryGetValue(ApplicationTaskBase.CONTEXT_OUTPUT, out mgr))
                return;

            RenderPanelItem[] items = GetSelectedRenderPanelItems(application, mgr);
            {
                if (items.Length == 1)
                {
                    if ((items[0].Tag) != null)
                    {
                        // Disposes the control before clearing the Tag, which returns the item to
                        // the state that EnableDigitalZoomTask accepts.
                        if ((items[0].Tag) is DigitalZoomControl)
                        {
                            (items[0].Tag as DigitalZoomControl).Dispose();
                            items[0].Tag = null;
                        }
                    }
                }
            }
            return;
        }

    }

    public class EnableDigitalZoomTask : ApplicationTaskBase
    {
        public EnableDigitalZoomTask()
        {
            Name = Resources.EnableDigitalZoom_Name;
            Category = Resources.Category_TabItem;
            Description = Resources.EnableDigitalZoom_Description;
            Image = App.CreateImageSource("EnableDigitalZoom_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager mgr = GetContextManager(CONTEXT_OUTPUT, application, specificContext);
            if (mgr == null)
                return false;

            if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(mgr))
                return false;

			if (DragonflyTaskHelper.IsDragonflyStreamAlternate(mgr))
                return false;

			// Offered only for exactly one selected item whose Tag is empty, the opposite of the
			// disable task's condition.
			var items = GetSelectedRenderPanelItems(null, mgr, true);
            if (items.Length == 1)
            {
                if ((items[0].Tag) == null)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager mgr = null;
            if (application == null)
                return;

            if (!application.ContextManagers.TryGetValue(ApplicationTaskBase.CONTEXT_OUTPUT, out mgr))
                return;

            // Only the first selected item is used, in line with the one-item rule in CanExecute.
            RenderPanelItem[] items = GetSelectedRenderPanelItems(application, mgr, true);

            if(items.Length>0)
            {
                IStreamRenderInfo info = null;
                // Picks the first stream render info with a non-null VideoOverlay; if none has
                // one, no control is created and Tag stays null.
                foreach (var _info in items[0].StreamRenderInfos)
                {
                    if (_info.VideoOverlay != null)
                    {
                        info = _info;
                        break;
                    }
                }

                if (info != null)
                {
                    DigitalZoomControl dzc = new DigitalZoomControl(info);
                    // Storing the control in Tag is what makes the disable task available
                    // afterwards; the render destination, a Windows Forms control, then receives
                    // focus.
                    items[0].Tag = dzc;
                    (info.RenderDestination as System.Windows.Forms.Control).Focus();
                }               
            }
            return;
        }

    }
}
