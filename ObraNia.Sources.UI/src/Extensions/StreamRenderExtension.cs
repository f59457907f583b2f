using System;
using System.Diagnostics;
using System.Linq;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Base of the panel's render extensions: offers to replace an item's content with the streams
    /// it accepts (or to add them to it, see GetRenderPossibilities), creates its destination
    /// control, and renders each of the item's streams into it
    /// through the player of the stream's source, as the sources expect (audio only while the
    /// item's audio is enabled). A stream that cannot be rendered is named in the item's text. The
    /// panel unrenders the items' render infos itself; unrendering here clears what RenderRange set
    /// on the item.
    /// </summary>
    public abstract class StreamRenderExtension : IRenderExtension
    {
        /// <summary>
        /// The control the streams are drawn in; null: none, the item shows text.
        /// </summary>
        protected abstract Type Destination { get; }

        protected abstract bool Accepts(StreamCollection streams);

        /// <summary>
        /// Replace on an empty slot, ReplaceView on one that shows streams; AddView when this
        /// extension shows the slot and takes the new streams only beside what it holds (audio or
        /// data added to a camera).
        /// </summary>
        public virtual RenderPossibility[] GetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            StreamCollection shown = existingItem != null ? existingItem.Streams : new StreamCollection();
            bool add = shown.Count > 0 && existingItem.RenderExtension == this && !Accepts(newStreams)
                && Accepts(new StreamCollection(shown.Union(newStreams)));
            if (!add && !Accepts(newStreams))
                return null;
            return new[]
            {
                new RenderPossibility
                {
                    RenderAction = add ? RenderAction.AddView : shown.Count > 0 ? RenderAction.ReplaceView : RenderAction.Replace,
                    DestinationType = Destination != null ? Destination.FullName : null,
                    RenderProvider = this
                }
            };
        }

        public virtual object CreateDestination(string destinationType)
        {
            if (string.IsNullOrEmpty(destinationType) || Destination == null)
                return null;
            return Activator.CreateInstance(Destination);
        }

        public virtual void RenderRange(RenderPanelItem[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                RenderPanelItem item = items[i];
                foreach (IStream stream in item.Streams.Where(s => !(s is IAudioChannel)))
                    Render(item, stream, CreateParameter(item, stream));
                RenderPanel panel = item.Owner as RenderPanel;
                if (panel != null)
                    panel.RenderAudio(item);
                OnRenderProgress((i + 1) * 100 / items.Length);
            }
        }

        public virtual void UnrenderRange(RenderPanelItem[] items)
        {
            foreach (RenderPanelItem item in items)
                item.ClearValue(RenderPanelItem.TextProperty);
        }

        public bool SupportsBackgroundRendering
        {
            get { return false; }
        }

        public event RenderProgressEventHandler RenderProgress;

        protected void OnRenderProgress(int percent)
        {
            RenderProgressEventHandler handler = RenderProgress;
            if (handler != null)
                handler(this, new RenderProgressEventArgs(percent));
        }

        protected virtual RenderParameter CreateParameter(RenderPanelItem item, IStream stream)
        {
            return new RenderParameter(item.RenderDestination);
        }

        protected static void Render(RenderPanelItem item, IStream stream, RenderParameter parameter)
        {
            RenderPanel panel = item.Owner as RenderPanel;
            if (panel == null)
                return;
            // A camera of a remote recorder is shown only while its system allows one more.
            IRemoteSource remote = stream is ICamera ? stream.Source as IRemoteSource : null;
            if (remote != null && !remote.AllowRemoteStream(stream))
            {
                panel.RefuseRemoteStream(new RemoteStreamArgs(remote.MaxCameraStreams));
                item.Text = string.IsNullOrEmpty(item.Text) ? stream.Name : item.Text + "\n" + stream.Name;
                return;
            }
            try
            {
                IStreamRenderInfo info = stream.Render(parameter);
                if (info != null)
                    item.StreamRenderInfos.Add(info);
            }
            catch (Exception e)
            {
                if (remote != null)
                    remote.DecrementRemoteStream();
                Trace.WriteLine(string.Format("{0} cannot be rendered: {1}", stream.Name, e));
                string reason = e.InnerException != null ? e.InnerException.Message : e.Message;
                item.Text = string.IsNullOrEmpty(item.Text)
                    ? string.Format("{0}: {1}", stream.Name, reason)
                    : string.Format("{0}\n{1}: {2}", item.Text, stream.Name, reason);
            }
        }
    }
}
