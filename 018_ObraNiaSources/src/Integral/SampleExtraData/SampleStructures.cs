using System;
using System.Runtime.InteropServices;

namespace Integral.SampleExtraData
{
    // IMAGEINFOHDR management
    [FlagsAttribute()]
    public enum ImageFlags : uint
    {       // size of the FLAGS field (4 bytes)
        /// <summary>
        /// Bits are combined into one 4-byte field, so test with a mask rather than equality.
        /// </summary>
        IMAGEFLAG_ALARM = 0x00000080,                // 128 - Alarm image
        IMAGEFLAG_MOTION = 0x00000040,                // 64 - Motion based image
        IMAGEFLAG_MANUAL = 0x00000020,                // 32 - Manual image
        IMAGEFLAG_CONTINUOUS = 0x00000010,                // 16 - Continuous archiving image
        IMAGEFLAG_MOTIONEVENT = 0x00000008,                // 8 - no activity for continuouse - emd of event
        IMAGEFLAG_PROGRESSIVE = 0x00000001,                // 1 - This image is compressed - but is Progressive JPEG
    }

    /// <summary>
    /// Codes are implicit and positional from 0, so inserting or reordering members changes the
    /// values stored in recorded data; append new types at the end only.
    /// </summary>
    enum INTEGRAL_SAMPLE_TYPES : int
    {
        // No subtype exists
        INTEGRAL_SAMPLE_TYPE_RAW_DATA = 0,

        // This type respresent one image that comes as a samples
        // in this case the Description follows by this structure
        //      IMAGEINFOHDR
        // and after this the image itself.
        INTEGRAL_SAMPLE_TYPE_INTEGRAL_IMAGE,

        // This type the text of the active alert containst a Key that provides a way to pull the ActiveAlert
        // from the image DB.
        INTEGRAL_SAMPLE_TYPE_ACTIVEALERT,

        // This type respresent panorama image that comes as a samples
        INTEGRAL_SAMPLE_TYPE_IPIX,

        // This type cotain IMAGEINFOHDR and DSIMAGEINFO
        // Immediately follows below
        INTEGRAL_SAMPLE_TYPE_DSIMAGEINFO,

        // This type cotain EVENTTEXT structure which holds the T&D text
        // available also for Audio, AVI, Panorama and Image
        INTEGRAL_SAMPLE_TYPE_TD,

        // MPEG4 Frame Header
        INTEGRAL_SAMPLE_TYPE_MPEG4_FRAME,

        // Text Overlay Data (T&D) supports frame by frame in MPEG4
        INTEGRAL_SAMPLE_TYPE_EVENT_TEXT_W_BOX,

        // EACH MOTION AREA TRIGGER
        INTEGRAL_SAMPLE_TYPE_MOTION_TRIGGERS,

        // The BLOCK for RTSP Client Server Connection
        INTEGRAL_SAMPLE_TYPE_RTSP_INFO,

        // video analytics metadata in figo format
        INTEGRAL_SAMPLE_TYPE_ANALYTICS_OBJECT,

        // legacy: the PTZ operation reflecting motion
        INTEGRAL_SAMPLE_TYPE_ENDURA_CAMERA_MOTION,

        // legacy: drawing primitive annotation of video analytics 
        INTEGRAL_SAMPLE_TYPE_ENDURA_DRAWING_PRIMITIVES,

        // legacy: track line annotation and trajectory of an object
        INTEGRAL_SAMPLE_TYPE_ENDURA_TRACK_LINES,
    }

    /// <summary>
    /// sample extra data
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct INTEGRAL_SAMPLE_DESCRIPTION
    {
        /// <summary>
        /// Holds an INTEGRAL_SAMPLE_TYPES code widened to UInt32.
        /// </summary>
        public UInt32 dwType; // 0 Not specified
        public UInt32 dwSize;
    }

    /// <summary>
    /// the object which is recorded in the image DB with the image
    /// each MPEG4 frame
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct INTEGRAL_MPEG4_FRAME_HEADER
    {
        /// <summary>
        /// Sequential layout with no padding between fields gives an 8-byte header: 4 + 2 + 2.
        /// </summary>
        public UInt32 FrameLength;
        public UInt16 RefForward;
        public UInt16 RefBackward;
    }

    /// <summary>
    /// the object which is recorded in the image DB with the image
    /// hold the text which is the result of T&amp;D or any text which recorded together with image
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct GARDARIA_FRAME
    {
        /// <summary>
        /// Placed first, the 8-byte value sits at offset 0 and the Int32 at offset 8, so the text
        /// array starts at offset 12.
        /// </summary>
        public Int64 FrameAbsoluteTime; // GetAbsoluteTime()
        public Int32 TDTextLength;
        /// <summary>
        /// Marshaling copies exactly 256 elements inline, so the managed array must be allocated
        /// with that size before it is passed to native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public char[] pTDText;
    }

    /// <summary>
    /// The event text shown in a box over recorded video (sample extra data type
    /// EventTextWithBox): the length, then the text, laid out as GARDARIA_FRAME's.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct INTEGRAL_EVENT_W_BOX
    {
        public UInt32 TextLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public char[] EventText;
    }
}
