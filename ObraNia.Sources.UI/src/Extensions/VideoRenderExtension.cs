using System;
using System.Drawing;
using System.Linq;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Shows cameras (with the slot's audio and data) in a video window, a Windows Forms panel the
    /// player draws in.
    /// </summary>
    public class VideoRenderExtension : StreamRenderExtension
    {
        protected override Type Destination
        {
            get { return typeof(System.Windows.Forms.Panel); }
        }

        protected override bool Accepts(StreamCollection streams)
        {
            return streams.Cameras.Count > 0;
        }

        public override object CreateDestination(string destinationType)
        {
            System.Windows.Forms.Panel window = base.CreateDestination(destinationType) as System.Windows.Forms.Panel;
            if (window != null)
                window.BackColor = Color.Black;
            return window;
        }
    }

    /// <summary>
    /// Plays a slot of audio channels only; the slot names them.
    /// </summary>
    public class AudioRenderExtension : StreamRenderExtension
    {
        protected override Type Destination
        {
            get { return null; }
        }

        protected override bool Accepts(StreamCollection streams)
        {
            return streams.Count > 0 && streams.AudioChannels.Count == streams.Count;
        }

        public override void RenderRange(RenderPanelItem[] items)
        {
            foreach (RenderPanelItem item in items)
                item.Text = string.Join("\n", item.Streams.Select(s => s.Name));
            base.RenderRange(items);
        }
    }
}
