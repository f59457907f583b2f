using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;

namespace ObraNia.Sources
{
    /// <summary>
    /// Each item is one bit so items can be combined in EnabledItems; hidden items are marked not
    /// browsable. The overlay engine takes the low 32 bits; the items above them never reach it.
    /// </summary>
    [Serializable()]
    [Flags()]
    public enum VideoOverlayItems : long
    {
        /// <summary>
        /// Hidden from property grids because it shows nothing.
        /// </summary>
        [Browsable(false)]
        None = 0x00000000,
        /// <summary>
        /// Bit values are fixed and persisted with Serializable, so existing ones must not change.
        /// </summary>
        CameraName = 0x00000001,        // camera name
        FrameTimeGMT = 0x00000002,      // time the image was recorded, in GMT
        FrameNum = 0x00000004,          // database frame number
        FrameSize = 0x00000008,         // size of the compressed frame in bytes
        [Browsable(false)]
        PTZView = 0x00000010,           // Display PTZ window
        ActiveAlert = 0x00000020,       // Live Viewer Report status
        FrameRate = 0x00000040,         // Frame Rate
        FrameTimeLocal = 0x00000080,    // time the image was recorded, in the local time zone of the recorder
        FrameTimeServer = 0x00000100,   // time the image was recorded, in the local time zone where the client is running
        FrameDateGMT = 0x00000200,      // the date the image was recorded, in GMT
        FrameDateLocal = 0x00000400,    // the date the image was recorded, in the local time zone of the recorder
        FrameDateServer = 0x00000800,   // the date the image was recorded, in the local time zone where the client is running
        ImageFlags = 0x00001000,        // Image flags: Indicates whether this frame is an I, B, or P frame (for MPEG images) or triggered, motion start, or motion continued (for Motion Wavelet images) 
        GenericText1 = 0x00002000,      // Text Overlay 1: displays custom text through the SetGenericTextOverlay() function
        GenericText2 = 0x00004000,      // Text Overlay 2
        GenericText3 = 0x00008000,      // Text Overlay 3
        GenericText4 = 0x00010000,      // Text Overlay 4
        [Browsable(false)]
        NoVideoYetText = 0x00020000,    // "No Video" string; on when there is no video
        [Browsable(false)]
        InfoScreen = 0x00040000,        // Shows informational screen; the items are configurable with the 
                                        // recorder's Config Manager application
        [Browsable(false)]
        MotionMask = 0x00080000,        // Mask that shows what areas have motion. The kind of mask is
                                        // specified with the SetMotionMask() function.
        EventTextWithBox = 0x00100000,  // The text information from the Futronic fingerprint reader
        /// <summary>
        /// Bits 0x00400000 to 0x02000000 belong to the four counters, so new items must avoid them.
        /// </summary>
        AverageFrameSize = 0x00200000,  // Average frame size of the compressed frames

        Counter1 = 0x00400000,          // Counters for the number of images compressed by the recorder
        Counter2 = 0x00800000,          // since the last counter refresh occurred
        Counter3 = 0x01000000,
        Counter4 = 0x02000000,
        /// <summary>
        /// Equals Counter1 | Counter2 | Counter3 | Counter4: 0x00400000 + 0x00800000 + 0x01000000 +
        /// 0x02000000 = 0x03C00000.
        /// </summary>
        [Browsable(false)]
        CounterAll = 0x03C00000,        // All counters

        MotionBlocks = 0x04000000,      // Draw motion blocks
        RemoveMillisecond = 0x08000000, // Time stamp without milliseconds
        RenderMethod = 0x10000000,      // Display current render method

        /// <summary>
        /// The date and time in the recorder's zone, in the client's zone, in both.
        /// </summary>
        [Browsable(false)]
        DateTime = FrameDateLocal | FrameTimeLocal,
        [Browsable(false)]
        ClientDateTime = FrameDateServer | FrameTimeServer,
        [Browsable(false)]
        BothDateTime = DateTime | ClientDateTime,

        // The analog clocks, event glow, image quality, pan and tilt readings and the time and
        // date styles the client asks for.
        [Browsable(false)]
        Analogs = 0x100000000,
        [Browsable(false)]
        ClientAnalogs = 0x200000000,
        [Browsable(false)]
        BothAnalogs = Analogs | ClientAnalogs,
        [Browsable(false)]
        EventGlow = 0x400000000,
        [Browsable(false)]
        ImageQuality = 0x800000000,
        [Browsable(false)]
        Pan = 0x1000000000,
        [Browsable(false)]
        Tilt = 0x2000000000,
        [Browsable(false)]
        MilitaryTime = 0x4000000000,
        [Browsable(false)]
        MilitaryDate = 0x8000000000,
        [Browsable(false)]
        StandardTime = 0x10000000000,
        [Browsable(false)]
        StandardDate = 0x20000000000,
        [Browsable(false)]
        InternationalTime = 0x40000000000,
        [Browsable(false)]
        InternationalDate = 0x80000000000,

        /// <summary>
        /// Every bit of the engine's 32-bit mask, unused bits included.
        /// </summary>
        [Browsable(false)]
        All = 0xFFFFFFFF
    }

    [Serializable()]
    public enum VideoOverlayLayer
    {
        /// <summary>
        /// Each overlay item has its own colour and visibility for each of these layers.
        /// </summary>
        Text = 0,
        Background = 1,
        Shadow = 2
    }

    public interface IVideoOverlay
    {
        VideoOverlayItems EnabledItems { set; get; }
        /// <summary>
        /// Format is a raw int meaning the same in Get and Set.
        /// </summary>
        void GetOverlayPosition(VideoOverlayItems Item, out Point Position, out int Format);
        void SetOverlayPosition(VideoOverlayItems Item, Point Position, int Format);
        void GetOverlayFont(VideoOverlayItems Item, out int Height, out string FontName);
        void SetOverlayFont(VideoOverlayItems Item, int Height, string FontName);
        void GetOverlayColor(VideoOverlayItems Item, VideoOverlayLayer Layer, out bool Visible, out Color Color);
        void SetOverlayColor(VideoOverlayItems Item, VideoOverlayLayer Layer, bool Visible, Color Color);
        void GetGenericTextOverlayData(VideoOverlayItems Item, out string[] TextOverlayLines);
        void SetGenericTextOverlayData(VideoOverlayItems Item, string[] TextOverlayLines);
        Mask GetMotionMask();
        void SetMotionMask(Mask mask);
        /// <summary>
        /// Passed by ref; XBlocks by YBlocks gives the grid size of MaskData.
        /// </summary>
        void GetRawMotionMask(ref int XBlocks, ref int YBlocks, ref Array MaskData);
        /// <summary>
        /// Position is given as percentages together with a zoom factor.
        /// </summary>
        void GetVisibleRegion(out int PercentX, out int PercentY, out int ZoomFactor);
        void SetVisibleRegion(int PercentX, int PercentY, int ZoomFactor);
        int Brightness { get; set; }
        int Contrast { get; set; }
        bool Inverse { get; set; }          // Turns the inverse property of the video on or off.
        bool IgnoreAspectRatio { get; set; } // Turns on/off the fixed aspect ratio mode.
        VideoOSDSettings GetOSDSettings();
        void SetOSDSettings(VideoOSDSettings settings);
        ImageAdjustmentSettings GetImageAdjustmentSettings();
        void SetImageAdjustmentSettings(ImageAdjustmentSettings settings);
        /// <summary>
        /// The aspect ratio is returned apart from the bitmap because its pixels may not match the
        /// display shape.
        /// </summary>
        void GetCurrentImage(bool ShowOverlay, out Bitmap Bitmap, out double DesiredAspectRatio);
    }
}
