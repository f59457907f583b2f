using System;
using System.Collections.Generic;
using System.Drawing;

namespace ObraNia.Sources
{
    /// <summary>
    /// Exposes data used to populate the default VideoOverlayDescriptors
    /// supported by the video overlay effect
    /// </summary>
    internal static class VideoOverlayDefaults
    {
        /// <summary>
        /// predefined overlay position mapping
        /// </summary>
        private static Dictionary<VideoOverlayItems, Point> _positions = new Dictionary<VideoOverlayItems, Point>();

        /// <summary>
        /// map of default instances of the descriptors for each overlay visual
        /// </summary>
        private static Dictionary<VideoOverlayItems, VideoOverlayDescriptor> _defaults;

        /// <summary>
        /// returns a custom predefined color for text 
        /// or an opaque white as default
        /// </summary>
        /// <param name="item">the item a text color is requested</param>
        /// <returns>literal predefined color for the text and opaque white if not defined for the item</returns>
        public static Color ColorText(VideoOverlayItems item)
        {
            // Opaque white (alpha 255) is used for every item that has no case below.
            var colorText = Color.FromArgb(255, 255, 255, 255); //default text color

            switch (item)
            {
                // Alpha 130 makes the text partly see-through, so the flags do not fully hide the
                // video under them.
                case VideoOverlayItems.ImageFlags:
                    colorText = Color.FromArgb(130, 255, 0, 0); 
                    break;
                case VideoOverlayItems.PTZView:
                    colorText = Color.FromArgb(80, 255, 0, 0);
                    break;
                case VideoOverlayItems.EventTextWithBox:
                    colorText = Color.FromArgb(255, 0, 0, 0);
                    break;
                // MotionBlocks is given no background case, so it keeps the default
                // semi-transparent black background.
                case VideoOverlayItems.MotionBlocks:
                    colorText = Color.FromArgb(128, 0, 128, 255);
                    break;
                default:
                    break;
            }

            return colorText;
        }

        /// <summary>
        /// returns a custom predefined color for text background
        /// or semi-transparent grayish default
        /// </summary>
        /// <param name="item">the item a background text color is requested</param>
        /// <returns>literal predefined color for the text background and semi-transparent gray if not defined for the item</returns>
        public static Color ColorBackground(VideoOverlayItems item)
        {
            // Alpha 80 of 255 (about 31%) darkens the video behind the text without hiding it.
            Color colorBackground = Color.FromArgb(80, 0, 0, 0);

            switch (item)
            {
                // Alpha 1 makes the background nearly invisible while still keeping a colour value
                // set.
                case VideoOverlayItems.ImageFlags:
                    colorBackground = Color.FromArgb(1, 255, 0, 0);
                    break;
                case VideoOverlayItems.PTZView:
                    colorBackground = Color.FromArgb(1, 255, 0, 0);
                    break;
                // Opaque red box behind the opaque black text set for this item in ColorText.
                case VideoOverlayItems.EventTextWithBox:
                    colorBackground = Color.FromArgb(255, 255, 0, 0);
                    break;
                default:
                    break;
            }

            return colorBackground;
        }

        /// <summary>
        /// returns the predefined color for the text shadow,
        /// opaque black for every item
        /// </summary>
        /// <param name="item">the item a shadow text color is requested</param>
        /// <returns>opaque black</returns>
        public static Color ColorShadow(VideoOverlayItems item)
        {
            // The item is ignored; every item gets the same opaque black shadow.
            return Color.FromArgb(255, 0, 0, 0);
        }

        /// <summary>
        /// returns a custom predefined height (in pixels) for font
        /// </summary>
        /// <param name="item">the item a height is requested</param>
        /// <returns>literal predefined height in pixels for the font</returns>
        public static int FontHeight(VideoOverlayItems item)
        {
            // EventTextWithBox is the only item that gets a smaller height, 4; all others use 6.
            var height = 6;

            if (item == VideoOverlayItems.EventTextWithBox)
                height = 4;

            return height;
        }

        /// <summary>
        /// returns the predefined font name for an item
        /// </summary>
        /// <param name="item">the item a font name is requested</param>
        /// <returns>default font name</returns>
        public static string FontName(VideoOverlayItems item)
        {
            return "Lucida Console";
        }

        /// <summary>
        /// returns a custom predefined Point [x,y] for an item
        /// </summary>
        /// <param name="item">the item a Point position is requested</param>
        /// <returns>an empty Point is there is no default or a literal Point with the predefined position for the item</returns>
        public static Point Position(VideoOverlayItems item)
        {
            // Items with no entry in _positions, such as None, CounterAll and All, return
            // Point.Empty, which is (0,0).
            Point position = Point.Empty;

            if (_positions.ContainsKey(item))
                position = _positions[item];

            return position;
        }

        /// <summary>
        /// A null descriptor counts as default. Otherwise it must equal, by object.Equals, the
        /// instance built for its item in the static constructor, so the result depends on how
        /// VideoOverlayDescriptor overrides Equals.
        /// </summary>
        public static bool IsDefault(VideoOverlayDescriptor descriptor)
        {
            if (descriptor == null)
                return true;

            return (_defaults.ContainsKey(descriptor.Item) && object.Equals(descriptor, _defaults[descriptor.Item]));
        }

        /// <summary>
        /// Positions must be added before any lookup. Add throws on a duplicate key, so each item
        /// may appear only once.
        /// </summary>
        static VideoOverlayDefaults()
        {
            // Coordinates run from 0 to 100 on both axes, for example (100, 93) for FrameSize and
            // (0, 100) for MotionBlocks.
            _positions.Add(VideoOverlayItems.CameraName, new Point(0, 00));
            _positions.Add(VideoOverlayItems.FrameNum, new Point(100, 00));
            _positions.Add(VideoOverlayItems.AverageFrameSize, new Point(100, 81));
            _positions.Add(VideoOverlayItems.FrameRate, new Point(100, 87));
            _positions.Add(VideoOverlayItems.FrameSize, new Point(100, 93));
            _positions.Add(VideoOverlayItems.FrameDateLocal, new Point(00, 81));
            _positions.Add(VideoOverlayItems.FrameDateServer, new Point(00, 87));
            _positions.Add(VideoOverlayItems.FrameDateGMT, new Point(00, 93));
            // Time items sit 30 to the right of the date items on the same rows 81, 87 and 93, so
            // each date and time pair shares a line.
            _positions.Add(VideoOverlayItems.FrameTimeLocal, new Point(30, 81));
            _positions.Add(VideoOverlayItems.FrameTimeServer, new Point(30, 87));
            _positions.Add(VideoOverlayItems.FrameTimeGMT, new Point(30, 93));
            _positions.Add(VideoOverlayItems.ActiveAlert, new Point(35, 00));
            _positions.Add(VideoOverlayItems.GenericText1, new Point(100, 16));
            _positions.Add(VideoOverlayItems.GenericText2, new Point(100, 22));
            _positions.Add(VideoOverlayItems.GenericText3, new Point(100, 28));
            _positions.Add(VideoOverlayItems.GenericText4, new Point(100, 34));
            _positions.Add(VideoOverlayItems.EventTextWithBox, new Point(50, 10));
            _positions.Add(VideoOverlayItems.Counter1, new Point(50, 75));
            _positions.Add(VideoOverlayItems.Counter2, new Point(50, 81));
            _positions.Add(VideoOverlayItems.Counter3, new Point(50, 87));
            _positions.Add(VideoOverlayItems.Counter4, new Point(50, 93));

            _positions.Add(VideoOverlayItems.MotionBlocks, new Point(0, 100));
            
            _defaults = new Dictionary<VideoOverlayItems, VideoOverlayDescriptor>();
            foreach (VideoOverlayItems visual in Enum.GetValues(typeof(VideoOverlayItems)))
            {
                switch (visual)
                {
                    // These enum values are not single visuals, so they get no default descriptor.
                    // IsDefault will return false for them unless the descriptor is null.
                    case VideoOverlayItems.None:
                    case VideoOverlayItems.CounterAll:
                    case VideoOverlayItems.DateTime:
                    case VideoOverlayItems.ClientDateTime:
                    case VideoOverlayItems.BothDateTime:
                    case VideoOverlayItems.BothAnalogs:
                    case VideoOverlayItems.All:
                        break;
                    default:
                        _defaults.Add(visual, new VideoOverlayDescriptor(visual));
                        break;
                }

            }
            
        }

    }


}
