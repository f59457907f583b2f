using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Edits the motion mask of a rendered camera: clicking or dragging the left button over the
    /// video window sets (or, starting on a set cell, clears) the grid cells under the pointer. The
    /// video overlay draws the mask: every change is handed to it, and Visible shows or hides its
    /// mask item. The mask's text form has one '1' (set) or '0' per cell, row by row.
    /// </summary>
    public class MotionMaskControl : IDisposable
    {
        private readonly Mask _mask = new Mask();
        private IStreamRenderInfo _renderInfo;
        private Control _window;
        private bool? _painting;
        private Color _maskColor = Color.FromArgb(96, Color.Blue);
        private bool _visible;

        public event EventHandler MaskChanged;

        /// <summary>
        /// Whether the mouse edits the mask.
        /// </summary>
        public bool Enabled { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                ShowOnOverlay();
            }
        }

        public Color MaskColor
        {
            get { return _maskColor; }
            set
            {
                _maskColor = value;
                ShowOnOverlay();
            }
        }

        /// <summary>
        /// The camera whose video window is edited on; null detaches.
        /// </summary>
        public IStreamRenderInfo RenderInfo
        {
            get { return _renderInfo; }
            set
            {
                Attach(null);
                _renderInfo = value;
                Attach(value != null ? value.RenderDestination as Control : null);
                ShowOnOverlay();
                PushToOverlay();
            }
        }

        /// <summary>
        /// Columns (Width) and rows (Height) of the grid.
        /// </summary>
        public Size MaskSize
        {
            get { return new Size(_mask.Columns, _mask.Rows); }
            set
            {
                _mask.Columns = value.Width;
                _mask.Rows = value.Height;
                _mask.Clear();
                PushToOverlay();
            }
        }

        public string MaskString
        {
            get
            {
                StringBuilder text = new StringBuilder(_mask.Count);
                for (int i = 0; i < _mask.Count; i++)
                    text.Append(_mask[i] ? '1' : '0');
                return text.ToString();
            }
            set
            {
                _mask.Clear();
                string cells = value ?? string.Empty;
                for (int i = 0; i < cells.Length && i < _mask.Count; i++)
                    _mask[i] = cells[i] == '1';
                Changed();
            }
        }

        public void ClearMask()
        {
            _mask.Clear();
            Changed();
        }

        public void InvertMask()
        {
            _mask.Invert();
            Changed();
        }

        /// <summary>
        /// The grid's size and one byte per cell (1: set), row by row; false for a grid of no cells.
        /// </summary>
        public bool GetMotionMask(out int width, out int height, out byte[] maskData)
        {
            width = _mask.Columns;
            height = _mask.Rows;
            maskData = _mask.ToArray().Select(cell => (byte)(cell != 0 ? 1 : 0)).ToArray();
            return maskData.Length > 0;
        }

        /// <summary>
        /// Sets or clears the cell under 'point' of a window of 'bounds'; false when the point is
        /// off the grid or the cell already has that value.
        /// </summary>
        internal bool Paint(PointF point, RectangleF bounds, bool set)
        {
            int index = _mask.GetIndex(point, bounds);
            if (index < 0 || index >= _mask.Count || _mask[index] == set)
                return false;
            _mask[index] = set;
            Changed();
            return true;
        }

        /// <summary>
        /// Whether the cell under 'point' is set (false off the grid).
        /// </summary>
        internal bool IsSet(PointF point, RectangleF bounds)
        {
            return _mask[_mask.GetIndex(point, bounds)];
        }

        private void Changed()
        {
            PushToOverlay();
            EventHandler handler = MaskChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private IVideoOverlay Overlay
        {
            get { return _renderInfo != null ? _renderInfo.VideoOverlay : null; }
        }

        private void PushToOverlay()
        {
            if (Overlay != null)
                Overlay.SetMotionMask(new Mask(_mask.Columns, _mask.Rows, _mask.ToArray()));
        }

        private void ShowOnOverlay()
        {
            IVideoOverlay overlay = Overlay;
            if (overlay == null)
                return;
            overlay.SetOverlayColor(VideoOverlayItems.MotionMask, VideoOverlayLayer.Background, true, _maskColor);
            if (_visible)
                overlay.EnabledItems |= VideoOverlayItems.MotionMask;
            else
                overlay.EnabledItems &= ~VideoOverlayItems.MotionMask;
        }

        private void Attach(Control window)
        {
            if (_window != null)
            {
                _window.MouseDown -= Window_MouseDown;
                _window.MouseMove -= Window_MouseMove;
                _window.MouseUp -= Window_MouseUp;
            }
            _window = window;
            _painting = null;
            if (_window != null)
            {
                _window.MouseDown += Window_MouseDown;
                _window.MouseMove += Window_MouseMove;
                _window.MouseUp += Window_MouseUp;
            }
        }

        private void Window_MouseDown(object sender, MouseEventArgs e)
        {
            if (!Enabled || e.Button != MouseButtons.Left)
                return;
            RectangleF bounds = _window.ClientRectangle;
            _painting = !IsSet(e.Location, bounds);
            Paint(e.Location, bounds, _painting.Value);
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (Enabled && _painting.HasValue && e.Button == MouseButtons.Left)
                Paint(e.Location, _window.ClientRectangle, _painting.Value);
        }

        private void Window_MouseUp(object sender, MouseEventArgs e)
        {
            _painting = null;
        }

        public void Dispose()
        {
            Attach(null);
            _renderInfo = null;
        }
    }
}
