using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// A panel that shows a RenderGroup: one item per slot of the group's layout.
    /// </summary>
    public interface IRenderPanel : IDisposable
    {
        RenderGroup RenderGroup { get; set; }

        LayoutFormat LayoutFormat { get; set; }

        /// <summary>
        /// The items in slot order: Items[i].DestinationIndex is i.
        /// </summary>
        IList<RenderPanelItem> Items { get; }

        IList<RenderPanelItem> SelectedItems { get; }

        bool IgnoreAspectRatio { get; set; }

        bool IsTransportVisible { get; set; }

        /// <summary>
        /// Restarts playback from the beginning each time it completes.
        /// </summary>
        bool LoopContinuously { get; set; }

        event RoutedEventHandler RenderGroupChanged;

        event SelectionChangedEventHandler SelectionChanged;

        event ProgressChangedEventHandler RenderProgressChanged;

        event EventHandler RenderComplete;

        /// <summary>
        /// Raised before an item starts playing audio: every panel is to stop its own.
        /// </summary>
        event EventHandler StopAllAudioStreamsRequested;

        /// <summary>
        /// Stops the audio of every item; true when none plays any more.
        /// </summary>
        bool StopAllAudioStreams();

        /// <summary>
        /// Empties every item, keeping the layout.
        /// </summary>
        void Clear();
    }

    public static class RenderPanelExtensions
    {
        /// <summary>
        /// The stream render infos of every item of the panel.
        /// </summary>
        public static IList<IStreamRenderInfo> SelectStreamRenderInfos(this IRenderPanel panel)
        {
            List<IStreamRenderInfo> infos = new List<IStreamRenderInfo>();
            foreach (RenderPanelItem item in panel.Items)
                infos.AddRange(item.StreamRenderInfos);
            return infos;
        }

        /// <summary>
        /// The video overlays of every item of the panels, each once.
        /// </summary>
        public static IList<IVideoOverlay> SelectOverlays(this IEnumerable<IRenderPanel> panels)
        {
            List<IVideoOverlay> overlays = new List<IVideoOverlay>();
            foreach (IRenderPanel panel in panels)
            {
                foreach (IStreamRenderInfo info in panel.SelectStreamRenderInfos())
                {
                    if (info.VideoOverlay != null && !overlays.Contains(info.VideoOverlay))
                        overlays.Add(info.VideoOverlay);
                }
            }
            return overlays;
        }
    }
}
