using System.Collections.Generic;
using System.Linq;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// For building a group: a slot takes the streams its inner extensions could show, and keeps
    /// the destination they would use, but only lists the streams (GroupBuilderPanel); nothing is
    /// rendered.
    /// </summary>
    public class GroupBuilderRenderExtension : IRenderExtension
    {
        private readonly List<IRenderExtension> _renderExtensions = new List<IRenderExtension>();

        public IList<IRenderExtension> RenderExtensions
        {
            get { return _renderExtensions; }
        }

        public RenderPossibility[] GetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            // No streams gives null, the same as nothing offered.
            if (newStreams.Count == 0)
                return null;
            // An inner extension's null counts as no possibilities.
            RenderPossibility[] possibilities = _renderExtensions
                .SelectMany(extension => extension.GetRenderPossibilities(existingItem, newStreams, destinationType) ?? new RenderPossibility[0])
                .Select(p => new RenderPossibility { RenderAction = p.RenderAction, DestinationType = p.DestinationType, RenderProvider = this })
                .ToArray();
            // Empty becomes null, as the empty-stream case.
            return possibilities.Length > 0 ? possibilities : null;
        }

        public object CreateDestination(string destinationType)
        {
            // The destination type is ignored; every slot gets a GroupBuilderPanel.
            return new GroupBuilderPanel();
        }

        public void RenderRange(RenderPanelItem[] items)
        {
            foreach (RenderPanelItem item in items)
            {
                GroupBuilderPanel panel = item.RenderDestination as GroupBuilderPanel;
                if (panel != null)
                    panel.SetStreams(item.Streams);
            }
            RenderProgressEventHandler handler = RenderProgress;
            if (handler != null)
                handler(this, new RenderProgressEventArgs(100));
        }

        public void UnrenderRange(RenderPanelItem[] items)
        {
            foreach (RenderPanelItem item in items)
            {
                GroupBuilderPanel panel = item.RenderDestination as GroupBuilderPanel;
                if (panel != null)
                    panel.SetStreams(new StreamCollection());
            }
        }

        public bool SupportsBackgroundRendering
        {
            get { return false; }
        }

        public event RenderProgressEventHandler RenderProgress;
    }
}
