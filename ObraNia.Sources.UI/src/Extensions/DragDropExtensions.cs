using System.Windows;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Refuses every drop while it is registered (a panel whose streams must stay as they are, such
    /// as during a smart search or an authentication).
    /// </summary>
    public class DisableDragDropExtension : IDragDropExtension
    {
        public bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            effect = DragDropEffects.None;
            handled = true;
            return false;
        }

        public void NotifyDrop(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            effect = DragDropEffects.None;
            handled = true;
        }

        public void NotifyDropElsewhere(IRenderPanel panel, RenderPanelItem item, object data)
        {
        }
    }

    /// <summary>
    /// An analog output panel takes cameras of recorders with analog outputs only; anything else
    /// is refused.
    /// </summary>
    public class AnalogDragDropExtension : IDragDropExtension
    {
        internal static bool IsAnalogCamera(object data)
        {
            ICamera camera = data as ICamera;
            IAnalog recorder = camera != null ? camera.Source as IAnalog : null;
            return recorder != null && recorder.HasAnalogOutputs;
        }

        public bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            if (IsAnalogCamera(data))
            {
                handled = false;
                return true;
            }
            effect = DragDropEffects.None;
            handled = true;
            return false;
        }

        public void NotifyDrop(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            handled = !IsAnalogCamera(data);
            if (handled)
                effect = DragDropEffects.None;
        }

        public void NotifyDropElsewhere(IRenderPanel panel, RenderPanelItem item, object data)
        {
        }
    }

    /// <summary>
    /// A group being built holds live streams: a stream of a search result dropped on it is
    /// replaced by the live stream it was found for, and refused when it has none.
    /// </summary>
    public class DxSearchDragDropExtension : IDragDropExtension
    {
        /// <summary>
        /// False for a search stream without a live stream; true otherwise, with 'data' the
        /// stream to keep.
        /// </summary>
        internal static bool ToLiveStream(ref object data)
        {
            IStream stream = data as IStream;
            if (stream == null || !(stream.Source is ISeekableSource))
                return true;
            if (stream.Parent == null)
                return false;
            data = stream.Parent;
            return true;
        }

        public bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            handled = !ToLiveStream(ref data);
            if (handled)
                effect = DragDropEffects.None;
            return false;
        }

        public void NotifyDrop(IRenderPanel panel, RenderPanelItem item, ref object data, ref DragDropEffects effect, DragDropKeyStates keyStates, out bool handled)
        {
            handled = !ToLiveStream(ref data);
            if (handled)
                effect = DragDropEffects.None;
        }

        public void NotifyDropElsewhere(IRenderPanel panel, RenderPanelItem item, object data)
        {
        }
    }
}
