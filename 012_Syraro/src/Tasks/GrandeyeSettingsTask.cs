/*
 * Shows a settings dialog for a Grandeye stream and writes the chosen orientation and view type
 * back through the stream's player. CanExecute offers the task only for Grandeye alternate streams
 * in the output context. OnExecute finds the window that hosts the selected output. It then gets
 * the Grandeye settings interface and stream number from the first stream render info of the
 * single selected item. It fills the dialog from the current settings and, after OK, applies only
 * the values the user changed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using DSGraphSupport;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Syraro.Properties;

namespace Syraro.Tasks
{
    public class GrandeyeSettingsTask : ApplicationTaskBase
    {
        public GrandeyeSettingsTask()
        {
            Name = Resources.GrandeyeSettingsTask_TaskName;
            Category = Resources.Category_TabItem;
            Description = Resources.GrandeyeSettingsTask_TaskDescription;
            Image = App.CreateImageSource("GrandeyeSettingsTask.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Any exception during the checks is swallowed and the task is reported as
            // unavailable; a null App.IntegralApplication also makes it unavailable.
            try
            {
                IntegralApplication app = App.IntegralApplication;
                if (app == null)
                    return false;

                IContextManager mgr = GetContextManager(CONTEXT_OUTPUT, application, specificContext);
                if (mgr == null)
                    return false;

                if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(mgr))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            if (application == null)
                return;

            IContextManager mgr = GetContextManager(CONTEXT_OUTPUT, application);
            if (mgr == null)
                return;

            // window stays null when the selected output is not inside an OutputContentControl
            // hosted by a Window, and the dialog then opens without an owner. Without an output
            // manager the method returns.
            Window window = null;
            IOutputManager om = GetOutputManager(application);
            if (om != null)
            {
                OutputContentControl control = GetHostControl(om.SelectedOutput as DependencyObject);
                if (control != null)
                {
                    window = control.DockingHost as Window;
                }
            }
            else
                return;

            IIntegralGrandeyeSettings grandeyeSettingsInterface = null;
            int StreamNo = -1;

            // Requires exactly one selected item. Only that item's first stream render info is
            // used, and the method returns if its player is not a StreamPlayer or supplies no
            // settings interface.
            RenderPanelItem[] items = GetSelectedRenderPanelItems((IntegralApplication)null, mgr, true);
            if (items.Length == 1)
            {
                RenderPanelItem item = items[0];
                StreamRenderInfoCollection newRenderInfos = item.StreamRenderInfos;
                StreamRenderInfo streamRenderInfo = newRenderInfos[0] as StreamRenderInfo;
                StreamPlayer spt = streamRenderInfo.Player as StreamPlayer;
                if (spt != null)
                {
                    grandeyeSettingsInterface = spt.GetGrandeyeSettingsInterface();
                    StreamNo = streamRenderInfo.StreamNumber;
                }
                else
                    return;
                if (grandeyeSettingsInterface == null)
                    return;

                using (GrandeyeSettingsDialog dlg = new GrandeyeSettingsDialog())
                {
                    int orientationCurr = 0;
                    int viewTypeCurr = 0;
                    int PTZ_downCurr = 0;
                    int PTZ_unWrappedCurr = 0;
                    // All four current values are read, but only orientation and view type go into
                    // the dialog and are compared afterwards.
                    grandeyeSettingsInterface.GetGrandeyeCurrentSettings(StreamNo, out orientationCurr, out viewTypeCurr, out PTZ_downCurr, out PTZ_unWrappedCurr);
                    dlg.Orientation = orientationCurr;
                    dlg.ViewType = viewTypeCurr;

                    // The host window's Topmost is cleared while the modal dialog is open so the
                    // window does not cover it, and is set to true once the dialog closes.
                    if (window != null)
                    {
                        window.Topmost = false;
                    }

                    string intent = DialogCommands.Cancel.Name;

                    intent = dlg.ShowDialog(window, WindowStartupLocation.CenterOwner);

                    if (window != null)
                    {
                        window.Topmost = true;
                    }

                    // Only OK applies changes, and each setter is called only when its value
                    // differs from the one read before the dialog opened.
                    if (intent == DialogCommands.Ok.Name)
                    {
                        if (dlg.Orientation != orientationCurr)
                            grandeyeSettingsInterface.SetGrandeyeOrientation(StreamNo, dlg.Orientation);
                        if (dlg.ViewType != viewTypeCurr)
                            grandeyeSettingsInterface.SetGrandeyeViewType(StreamNo, dlg.ViewType);
                    }
                }
            }
        }

        private RenderPanelItem[] GetNonEmptySelectedRenderPanelItems(IContextManager mgr)
        {
            return GetSelectedItems<RenderPanelItem>(mgr).Where(item => item.Streams.Count > 0).ToArray();
        }

        /// <summary>
        /// The same logical-tree walk as in DockTabTask: returns the nearest OutputContentControl
        /// at or above o, or null.
        /// </summary>
        private OutputContentControl GetHostControl(DependencyObject o)
        {
            while (o != null)
            {
                if (o is OutputContentControl)
                {
                    return o as OutputContentControl;
                }
                o = LogicalTreeHelper.GetParent(o);
            }
            return null;
        }

    }
}
