/*
 * Holds six plain adjustment values for a video overlay, pushes them onto an IVideoOverlay in one
 * call, and compares instances by value. CopyTo sets brightness, contrast and inversion as overlay
 * properties and hands the three zoom values over together through SetVisibleRegion. A null
 * overlay is ignored. Equals and GetHashCode both read all six fields, so settings with equal
 * fields always get equal hash codes.
 */
using System.Text;

namespace ObraNia.Sources
{
    /// <summary>
    /// Holds the image adjustments (brightness, contrast, inversion and zoom) applied to a video overlay.
    /// </summary>
    public class ImageAdjustmentSettings
    {
        private int _brightness;
        private int _contrast;
        private bool _inverse;
        private int _zoomPercentX;
        private int _zoomPercentY;
        private int _zoomFactor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAdjustmentSettings"/> class.
        /// </summary>
        public ImageAdjustmentSettings()
        {
        }

        #region --Properties--

        public int Brightness
        {
            get { return _brightness; }
            set { _brightness = value; }
        }

        public int Contrast
        {
            get { return _contrast; }
            set { _contrast = value; }
        }

        public bool Inverse
        {
            get { return _inverse; }
            set { _inverse = value; }
        }

        public int ZoomPercentX
        {
            get { return _zoomPercentX; }
            set { _zoomPercentX = value; }
        }

        public int ZoomPercentY
        {
            get { return _zoomPercentY; }
            set { _zoomPercentY = value; }
        }

        public int ZoomFactor
        {
            get { return _zoomFactor; }
            set { _zoomFactor = value; }
        }

        #endregion

        /// <summary>
        /// Applies the current adjustments to the overlay.
        /// </summary>
        /// <param name="overlay">The destination overlay.</param>
        public void CopyTo(IVideoOverlay overlay)
        {
            // A null overlay leaves nothing changed and raises no error.
            if (overlay != null)
            {
                overlay.Brightness = _brightness;
                overlay.Contrast = _contrast;
                overlay.Inverse = _inverse;
                // The overlay has no separate zoom properties here, so the two percentages and the
                // factor travel together in one call.
                overlay.SetVisibleRegion(_zoomPercentX, _zoomPercentY, _zoomFactor);
            }
        }

        public override bool Equals(object obj)
        {
            ImageAdjustmentSettings other = obj as ImageAdjustmentSettings;
            // Null and any object that is not an ImageAdjustmentSettings fail the as cast and
            // compare unequal.
            if (other == null)
                return false;

            if (other.Brightness != _brightness)
                return false;
            if (other.Contrast != _contrast)
                return false;
            if (other.Inverse != _inverse)
                return false;
            if (other.ZoomFactor != _zoomFactor)
                return false;
            if (other.ZoomPercentX != _zoomPercentX)
                return false;
            if (other.ZoomPercentY != _zoomPercentY)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // The six values are joined with no separator, so equal settings always build the same
            // string. Different settings can also build the same string, for example brightness 1
            // with contrast 23 and brightness 12 with contrast 3 both start "123". That only
            // shares a hash code, and Equals still tells the two apart.
            StringBuilder sb = new StringBuilder();
            sb.Append(_brightness.ToString());
            sb.Append(_contrast.ToString());
            sb.Append(_inverse.ToString());
            sb.Append(_zoomFactor.ToString());
            sb.Append(_zoomPercentX.ToString());
            sb.Append(_zoomPercentY.ToString());
            return sb.ToString().GetHashCode();
        }
    }
}
