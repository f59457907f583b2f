using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Digital zoom on a rendered camera's video window: the wheel zooms in and out around the
    /// pointer, dragging with the left button moves the visible part. The region goes to the video
    /// overlay as the visible part's top left corner in percent of the picture and the zoom in
    /// percent (100: the whole picture). Disposing shows the whole picture again.
    /// </summary>
    public class DigitalZoomControl : IDisposable
    {
        internal const int MinZoom = 100;
        internal const int MaxZoom = 800;
        internal const int ZoomStep = 25;

        private readonly IStreamRenderInfo _renderInfo;
        private Control _window;
        private Point? _dragFrom;
        private int _percentX, _percentY, _zoom = MinZoom;

        public DigitalZoomControl(IStreamRenderInfo renderInfo)
        {
            _renderInfo = renderInfo;
            _window = renderInfo != null ? renderInfo.RenderDestination as Control : null;
            if (_window != null)
            {
                _window.MouseWheel += Window_MouseWheel;
                _window.MouseDown += Window_MouseDown;
                _window.MouseMove += Window_MouseMove;
                _window.MouseUp += Window_MouseUp;
            }
        }

        /// <summary>
        /// The region after zooming by 'steps' wheel steps with the pointer at 'pointer' (its share
        /// of the window, 0 to 1): the point of the picture under the pointer stays under it.
        /// </summary>
        internal static void Zoom(ref int percentX, ref int percentY, ref int zoom, int steps, PointF pointer)
        {
            int newZoom = Math.Max(MinZoom, Math.Min(MaxZoom, zoom + steps * ZoomStep));
            // The picture point under the pointer, in percent of the picture.
            float pictureX = percentX + pointer.X * 100f * MinZoom / zoom;
            float pictureY = percentY + pointer.Y * 100f * MinZoom / zoom;
            zoom = newZoom;
            percentX = Clamp(pictureX - pointer.X * 100f * MinZoom / newZoom, newZoom);
            percentY = Clamp(pictureY - pointer.Y * 100f * MinZoom / newZoom, newZoom);
        }

        /// <summary>
        /// The region after dragging the picture by 'moved' (shares of the window).
        /// </summary>
        internal static void Pan(ref int percentX, ref int percentY, int zoom, PointF moved)
        {
            percentX = Clamp(percentX - moved.X * 100f * MinZoom / zoom, zoom);
            percentY = Clamp(percentY - moved.Y * 100f * MinZoom / zoom, zoom);
        }

        /// <summary>
        /// Keeps the visible part, 100 * 100 / zoom percent wide, on the picture.
        /// </summary>
        private static int Clamp(float corner, int zoom)
        {
            float largest = 100f - 100f * MinZoom / zoom;
            return (int)Math.Round(Math.Max(0, Math.Min(largest, corner)));
        }

        private void Apply()
        {
            IVideoOverlay overlay = _renderInfo != null ? _renderInfo.VideoOverlay : null;
            if (overlay != null)
                overlay.SetVisibleRegion(_percentX, _percentY, _zoom);
        }

        private PointF Share(Point point)
        {
            Size size = _window.ClientSize;
            return new PointF(size.Width > 0 ? (float)point.X / size.Width : 0, size.Height > 0 ? (float)point.Y / size.Height : 0);
        }

        private void Window_MouseWheel(object sender, MouseEventArgs e)
        {
            Zoom(ref _percentX, ref _percentY, ref _zoom, e.Delta / SystemInformation.MouseWheelScrollDelta, Share(e.Location));
            Apply();
        }

        private void Window_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                _dragFrom = e.Location;
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_dragFrom.HasValue || e.Button != MouseButtons.Left)
                return;
            PointF from = Share(_dragFrom.Value), to = Share(e.Location);
            Pan(ref _percentX, ref _percentY, _zoom, new PointF(to.X - from.X, to.Y - from.Y));
            _dragFrom = e.Location;
            Apply();
        }

        private void Window_MouseUp(object sender, MouseEventArgs e)
        {
            _dragFrom = null;
        }

        public void Dispose()
        {
            if (_window != null)
            {
                _window.MouseWheel -= Window_MouseWheel;
                _window.MouseDown -= Window_MouseDown;
                _window.MouseMove -= Window_MouseMove;
                _window.MouseUp -= Window_MouseUp;
                _window = null;
            }
            _percentX = _percentY = 0;
            _zoom = MinZoom;
            Apply();
        }
    }
}
