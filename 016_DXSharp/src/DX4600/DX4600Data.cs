/*
 * Declares the enums and structs that carry DX4600-family SDK values between managed code and the
 * native library. These cover codec and data-type codes, indicator events, reverse direction and
 * smart-algorithm kinds, plus records for alarm links, bookmarks, camera settings, connect
 * results, per-date data flags and versions. None of the structs has a StructLayout attribute, so
 * they keep the C# default sequential layout. Their MarshalAs attributes fix the sizes of inline
 * arrays and strings so that each struct matches a fixed-size native record.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using DXSharp;

// Convention follows Microsoft Naming.
// http://msdn.microsoft.com/en-us/library/ms229029.aspx
// Please try to maintain consistency.
namespace DXSharp.DX4600
{
    /// <summary>
    /// Backed by a byte, so every value must fit in 0 to 255, and a field holding it takes one
    /// byte.
    /// </summary>
    public enum CodecType : byte
    {
        RAW_VIDEO = 0,
        P600 = 1,
        S50X = 2,
        JPEG2000 = 3,
        LE21X = 4,
        LE50X = 5,
        H264 = 6,
        MPEG4 = 7,
        MJPEG = 8,
        PCM = 9,
        ADPCM = 10,
        UNKNOWN_CODEC = 11,
        G726 = 12,
        PCMU = 13,
        PCMA = 14,
        AAC = 15,
        MPA = 16,
        IMA_ADPCM = 17,
        MAX_SUPPORT_CODEC = 18,
        /// <summary>
        /// Codecs the client names for older recorders; not in the SDK's list above, so they take
        /// the next values after MAX_SUPPORT_CODEC.
        /// </summary>
        XVID = 19,
        DRANETIA = 20,
        MPEG4_2 = 21,
        DVD = 22,
    }

    /// <summary>
    /// Each value is a distinct single bit, so values can be combined with bitwise OR and tested
    /// with AND, though the enum has no Flags attribute.
    /// </summary>
    public enum DataType : byte
    {
        D_VIDEO = 1,
        D_AUDIO = 2,
        D_TEXT = 4,
        D_SENSOR = 8,
        D_RECT = 16,
        D_UNKNOWN = 32,
    }

    public enum IndicatorEventType : int
    {
        DX4X00_INDICATOR_EVENT_RECORD_REMAINS_BLOCK = 0x00000000,
        DX4X00_INDICATOR_EVENT_RECORD_PROGRESS = 0x00000001,
        DX4X00_INDICATOR_EVENT_RECORD_COMPLETE = 0x00000002,
        DX4X00_INDICATOR_EVENT_UPDATE_START = 0x00000003,
        DX4X00_INDICATOR_EVENT_UPDATE_PROGRESS = 0x00000004,
        DX4X00_INDICATOR_EVENT_UPDATE_COMPLETE = 0x00000005,
        DX4X00_INDICATOR_EVENT_UPDATE_FAIL = 0x00000006,
        DX4X00_INDICATOR_EVENT_SCHEDULE_UPDATE = 0x00000007
    }

    public enum ReverseDirection : int
    {
        REVERSE_DIRECTION_DOWN = 0,
        REVERSE_DIRECTION_UP = 1,
    }

    public enum SmartAlgoType : int
    {
        VG_LEAVE_LINE = 0,
        VG_LINE_PASS = 1,
        VG_REGIONAL = 2,
        VG_DETECT_FACE = 3,
        VG_CLOSE_UP = 4,
        VG_PEOPLE_NUMBER = 5,
        VG_AREA_TEST = 6,
        VG_VIDEO_DEFFECT_DETECT = 7,
        VG_SMART_ALGO_MAX = 21,
    }

    #region Structs

    public struct AlarmLinkInfo
    {
        /// <summary>
        /// Marshals as 24 elements stored inline in the native record rather than as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public EachAlarmInLinkInfo[] AlarmLinkInfos;
        /// <summary>
        /// Marshals the delegate as a native function pointer. The delegate must stay referenced
        /// from managed code for as long as native code may call it, or the garbage collector can
        /// reclaim it.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.AlarmLinkInfoCallback AlarmLinkCallback;
    }

    public struct BookmarkItem
    {
        public Win32.SYSTEMTIME BookmarkTime;
        public uint ChannelMask;
    }

    public struct CameraInfo
    {
        /// <summary>
        /// An inline buffer of 32 characters in the default ANSI charset, so at most 31 characters
        /// survive marshaling once the terminating null is counted.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string CameraName;
        public ushort Width;
        public ushort Height;
        public byte Framerate;
        public RecordingSchedule Schedule;
        public QualitySetting Quality;
        public byte Audio;
        public byte VideoStandard;
        public byte Covert;
        public byte PTZ;
        public byte VideoLoss;
        public int AlarmIn;
        public int AlarmOut;
        public byte CameraDisabled;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Reserved;
    }

    public struct CameraInfoRequest
    {
        /// <summary>
        /// Like the alarm array above, these 24 records are laid out inline, one CameraInfo after
        /// another.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public CameraInfo[] Cameras;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.CameraInfoCallback CameraCallback;
    }

    public struct ConnectCallbackInfo
    {
        public NetStatus ConnectResult;
        public NetStatus LoginResult;
    }

    public struct DataInfoOfDate
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public bool[] HasData;
    }

    public struct Version
    {
        public int Day;
        public int Month;
        public int Year;
        public int Release;
    }

    #endregion
}
