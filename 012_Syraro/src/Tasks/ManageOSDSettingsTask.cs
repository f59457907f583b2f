using System.Windows;
using Integral.Common.Persistence;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Edits the on-screen display of the selected cells that show video. Ok applies the edited
    /// settings to each cell's overlay and keeps them in the local cache for its camera (a
    /// recorded stream's live camera), where RenderPanelHelper.LoadOSDSettings finds them again;
    /// Cancel puts the overlays back as they were.
    /// </summary>
    class ManageOSDSettingsTask : ApplicationTaskBase
    {
        public ManageOSDSettingsTask()
        {
            Name = Resources.ManageOSDSettings_Name;
            Category = Resources.Category_TabItem;
            Description = Resources.ManageOSDSettings_Description;
            Image = App.CreateImageSource("ManageOSDSettings_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager output = GetContextManager(CONTEXT_OUTPUT, application ?? App.IntegralApplication, specificContext);
            return output != null && GetSelectedRenderPanelItems(application, output, true).Length > 0;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            RenderPanelItem[] items = GetSelectedRenderPanelItems(application, null, true);
            if (items.Length == 0)
                return;

            using (ManageOSDSettingsDialog dialog = new ManageOSDSettingsDialog())
            {
                dialog.SelectedRenderPanelItems = items;
                bool apply = dialog.ShowDialog(application.MainPage, WindowStartupLocation.CenterOwner) == DialogCommands.Ok.Name;
                dialog.RestoreOSD = !apply;
                if (!apply)
                    return;

                LocalCache cache = LocalCache.Instance;
                foreach (RenderPanelItem item in items)
                {
                    IVideoOverlay overlay = item.StreamRenderInfos.FindVideoOverlayByRenderDestination(item.RenderDestination);
                    if (overlay == null || item.Streams.Count == 0)
                        continue;
                    IStream stream = item.Streams[0];
                    if ((stream is ISeekableStream || stream is ISeekableSource) && stream.Parent != null)
                        stream = stream.Parent;
                    cache.OSDSettings.Add(stream, overlay.GetOSDSettings());
                }
                cache.Save();
            }
        }
    }
}
