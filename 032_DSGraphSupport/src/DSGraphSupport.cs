/*
 * Declares managed COM interop views of a graph-support component: dual interfaces for
 * pan-tilt-zoom control, sample authentication, smart search, transport and video format queries,
 * one dispatch-only event interface with a matching delegate per event, and the integer enums
 * passed through these calls. None of the interfaces has a managed body; each call goes through
 * the runtime's COM interop to an object obtained elsewhere. Most methods hand back a
 * DSGSReturnCodes value, while stream IDs, flags and booleans travel as plain ints, so enum values
 * must be cast at the call site.
 */
namespace DSGraphSupport
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Because the interface is dual and ComImport, its declared method order defines the vtable
    /// slots used by early-bound calls, so methods must not be reordered, inserted or removed even
    /// though each also carries a DispId. Without PreserveSig, a failing HRESULT is raised as an
    /// exception and the declared return type is the out-retval value.
    /// </summary>
    [ComImport, Guid("42BE9141-5D10-44e4-B8A5-D2FFFE482359"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IIntegralPTZ
    {
        /// <summary>
        /// nCommand and nSpeed are plain ints; a PTZCommands value has to be cast to int before it
        /// is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        DSGSReturnCodes SendPTZCommand([In] int lStreamID, [In] int nCommand, [In] int nSpeed);
        /// <summary>
        /// Pan, keyed by stream ID like Tilt and Zoom.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2), SpecialName]
        int get_Pan([In] int lStreamID);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Pan([In] int lStreamID, [In] int pVal);
        /// <summary>
        /// Tilt and Zoom are indexed properties keyed by stream ID, which is why getter and setter
        /// share a DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3), SpecialName]
        int get_Tilt([In] int lStreamID);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Tilt([In] int lStreamID, [In] int pVal);
        [SpecialName, DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        int get_Zoom([In] int lStreamID);
        [DispId(4), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_Zoom([In] int lStreamID, [In] int pVal);
    }

    /// <summary>
    /// This is a pure dispinterface, so the source object calls these members only by DispId
    /// through IDispatch; the DispIds, not names or order, must match what the source raises.
    /// </summary>
    [ComImport, Guid("98DBB2CF-6FC2-456E-9E80-3765772361DE"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IGenericGraphManagerEvents
    {
        /// <summary>
        /// SampleTime is marshaled as COM CURRENCY, a 64-bit integer scaled by 10,000, so it holds
        /// four decimal places at most; vtExtendedData arrives as a VARIANT whose content type the
        /// signature does not fix.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnNewSample([In] int StreamID, [In] int ChannelType, [In] int SampleNumber, [In] int SampleSize, [In, MarshalAs(UnmanagedType.Currency)] decimal SampleTime, [In, MarshalAs(UnmanagedType.Struct)] object vtExtendedData);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void OnNewGraphEvent([In] int lEventCode);
        /// <summary>
        /// The 64-bit stream time is split into two 32-bit halves; combine them as
        /// ((ulong)StreamTimeHigh &lt;&lt; 32) | StreamTimeLow, so high 1 and low 5 give
        /// 4,294,967,301.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void OnNewTDSample([In] int StreamID, [In] uint StreamTimeHigh, [In] uint StreamTimeLow);
    }

    /// <summary>
    /// Each delegate mirrors one event method's parameters and marshaling exactly, so a handler of
    /// this type can stand in for that dispinterface member.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IGenericGraphManagerEvents_OnNewGraphEventEventHandler([In] int lEventCode);

    [ComVisible(false)]
    public delegate void _IGenericGraphManagerEvents_OnNewSampleEventHandler([In] int StreamID, [In] int ChannelType, [In] int SampleNumber, [In] int SampleSize, [In, MarshalAs(UnmanagedType.Currency)] decimal SampleTime, [In, MarshalAs(UnmanagedType.Struct)] object vtExtendedData);

    [ComVisible(false)]
    public delegate void _IGenericGraphManagerEvents_OnNewTDSampleEventHandler([In] int StreamID, [In] uint StreamTimeHigh, [In] uint StreamTimeLow);

    /// <summary>
    /// The SafeArray outputs are typed by their subtype: VT_I4 arrays hold int elements, while the
    /// corrupt-sample-times array from GetCorruptSamplesList is VT_I8 and holds long elements.
    /// </summary>
    [ComImport, Guid("64BBEB86-C7F4-4C0a-BFDF-23EBB5936BE6"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IIntegralSampleAuthentication
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        DSGSReturnCodes GetSampleAuthenticationSupported([Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saStreamIDsAuthenticationSupported);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        DSGSReturnCodes AuthenticateRenderedSamples([Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saCorruptStreamIDs);
        /// <summary>
        /// The flag is an int, not a bool, so the caller supplies the numeric value the component
        /// expects.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes AuthenticateStreams([In] int bRenderedStreamsOnly);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes CancelAuthentication();
        /// <summary>
        /// Three counts and the corrupt stream ID array come back together from one call, so they
        /// describe the same authentication result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        DSGSReturnCodes GetAuthenticationResults(out int NumSamples, out int NumSamplesAuthentic, out int NumSamplesCorrupt, [Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saCorruptStreamIDs);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        DSGSReturnCodes GetCorruptSamplesList([In] int StreamID, [Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I8)] out Array saCorruptSampleTimes);
    }

    /// <summary>
    /// GetProgress, SmartSearchCancel and GetCurrentSmartSearchStream return void, so unlike the
    /// other members they yield no DSGSReturnCodes; any failure from them appears only as an
    /// exception.
    /// </summary>
    [Guid("01CF8326-0793-458a-8186-9875BD90BA9D"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IIntegralSmartSearch
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        DSGSReturnCodes GetSmartSearchSupported([In] int StreamID, out int bSmartSearchSupported);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        DSGSReturnCodes GetSmartSearchResolution([In] int StreamID, out int XBlocks, out int YBlocks);
        /// <summary>
        /// The search mask is passed by reference, so the component may replace the Array object;
        /// the caller should read it back after the call rather than keep the old reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        DSGSReturnCodes SmartSearchStart([In] int StreamID, [In] int Sensitivity, [In] int NumRequiredMatchingBlocks, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref Array saSearchMask);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void GetProgress([In] int StreamID, out int PercentComplete);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SmartSearchCancel([In] int StreamID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void GetCurrentSmartSearchStream(out int StreamID);
    }

    /// <summary>
    /// Results are exchanged as VT_UI4 SafeArrays, so elements are uint; SetSmartSearchData also
    /// takes an explicit count alongside the array.
    /// </summary>
    [ComImport, Guid("A41A703A-4F5E-4E63-8202-6EE9B0B8A173"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IIntegralSmartSearchData
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetSmartSearchData([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI4)] Array pSmartSearchResults, [In] uint ResultCount);
        /// <summary>
        /// The array is in/out by reference: the caller's array is sent in and may be replaced by
        /// the one returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        DSGSReturnCodes GetSmartSearchData([In, Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI4)] ref Array pSmartSearchResults);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes ClearSmartSearchData();
    }

    /// <summary>
    /// DispIds run from 1 to 25 with no gaps, written partly in hex (0x10 is 16, 0x19 is 25) and
    /// once in decimal (20), so a new member belongs at the end with DispId 26.
    /// </summary>
    [Guid("950D15B8-52FA-4DE9-B268-6DF1BD1EF070"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IIntegralTransport
    {
        /// <summary>
        /// The position arguments here are [In, Out] ref, so the caller's current value is sent to
        /// the component as well as overwritten; initialise it before calling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        DSGSReturnCodes GetDuration([In, Out] ref long pDuration);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        DSGSReturnCodes GetCurrentPosition([In, Out] ref long pCurrentPosition);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        DSGSReturnCodes SetCurrentPosition([In] long CurrentPosition);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes SampleAdvance([In] int bForward);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes Play();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        DSGSReturnCodes Pause();
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes Stop();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes PlayReverse();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        DSGSReturnCodes PlayFastReverse();
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes PlayBOF();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        DSGSReturnCodes PlayFastForward();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        DSGSReturnCodes PlayEOF();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        DSGSReturnCodes GetRate(out double dbRate);
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes IsRunning(out int pRunning);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        DSGSReturnCodes SetStopPosition([In] long StopPosition);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        DSGSReturnCodes ConvertAbsoluteTimeToAdjustedTime([In] long AbsoluteTime, out long pAdjustedTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        DSGSReturnCodes ConvertAdjustedTimeToAbsoluteTime([In] long AdjustedTime, out long pAbsoluteTime);
        /// <summary>
        /// The Currency variants carry the same kind of times as the long variants but as COM
        /// CURRENCY, which keeps four decimal places and overflows beyond about ±922 trillion.
        /// </summary>
        [DispId(0x12), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetDurationCurrency([Out, MarshalAs(UnmanagedType.Currency)] out decimal pDuartionCurrency);
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetCurrentPositionCurrency([In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal pCurrentPositionCurrency);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
        DSGSReturnCodes SetCurrentPositionCurrency([In, MarshalAs(UnmanagedType.Currency)] decimal CurrentPositionCurrency);
        [DispId(0x15), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes ConvertAbsoluteTimeToAdjustedTimeCurrency([In, MarshalAs(UnmanagedType.Currency)] decimal AbsoluteTimeCurrency, [MarshalAs(UnmanagedType.Currency), Out] out decimal pAdjustedTimeCurrency);
        [DispId(0x16), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes ConvertAdjustedTimeToAbsoluteTimeCurrency([In, MarshalAs(UnmanagedType.Currency)] decimal AdjustedTimeCurrency, [MarshalAs(UnmanagedType.Currency), Out] out decimal pAbsoluteTimeCurrency);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        DSGSReturnCodes SetStopPositionCurrency([In, MarshalAs(UnmanagedType.Currency)] decimal StopPositionCurrency);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes IsExporting(out int pExporting);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)]
        DSGSReturnCodes PlayAtRate([In] double dRate);
    }

    [Guid("94567D53-D61E-4BFA-B14C-9C0E12E1A27F"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IIntegralVideoFormat
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        DSGSReturnCodes GetAspectRatio([In] int StreamID, out double AspectRatio);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetDeinterlaceRequired([In] int StreamID, out int DeinterlaceRequired);
    }

    /// <summary>
    /// Values are single bits that can be ORed together: All is 0xfc, the OR of TimeLapse 4,
    /// MotionEvent 8, Continuous 0x10, Manual 0x20, Motion 0x40 and Alarm 0x80. The enum has no
    /// Flags attribute, so a combined value prints as a number rather than as member names.
    /// </summary>
    [Guid("D8A16305-8FC3-43CB-8433-E3A36B7ED3E2")]
    public enum IncludedSamples
    {
        Alarm = 0x80,
        All = 0xfc,
        Continuous = 0x10,
        Manual = 0x20,
        Motion = 0x40,
        MotionEvent = 8,
        None = 0,
        TimeLapse = 4
    }

    /// <summary>
    /// Values run 0 to 7 and are distinct codes, not bits, so they are not meant to be combined.
    /// </summary>
    [Guid("A35ADEE5-ED92-4EE3-A9A1-8ED20529C65C")]
    public enum InfoScreenType
    {
        InfoScreenConfiguringCam = 6,
        InfoScreenConnectingCam = 7,
        InfoScreenNoAccess = 3,
        InfoScreenNone = 0,
        InfoScreenNoVideo = 2,
        InfoScreenRecorderDisconnected = 1,
        InfoScreenSampleNotAccessible = 4,
        InfoScreenSamplePending = 5
    }

    [Guid("59248192-135C-4003-BC74-3932AA739CD0")]
    public enum OverlayAreas
    {
        OverlayAreaBackGrnd = 1,
        OverlayAreaShadow = 2,
        OverlayAreaText = 0
    }

    /// <summary>
    /// Members are bit flags except All, which is -1 so every bit is set, and AnalyticsCounts,
    /// which is 0x3c00000, the OR of the four AnalyticsCount bits 0x400000, 0x800000, 0x1000000 and
    /// 0x2000000.
    /// </summary>
    [Guid("E15C0CA8-F10D-4439-B672-9910863AB3CF")]
    public enum OverlayItems
    {
        OverlayItemActiveAlert = 0x20,
        OverlayItemAll = -1,
        OverlayItemAnalyticsCount1 = 0x400000,
        OverlayItemAnalyticsCount2 = 0x800000,
        OverlayItemAnalyticsCount3 = 0x1000000,
        OverlayItemAnalyticsCount4 = 0x2000000,
        OverlayItemAnalyticsCounts = 0x3c00000,
        OverlayItemAvgFrameSize = 0x200000,
        OverlayItemCameraName = 1,
        OverlayItemEventTextWithBox = 0x100000,
        OverlayItemFrameDateGMT = 0x200,
        OverlayItemFrameDateLocal = 0x400,
        OverlayItemFrameDateServer = 0x800,
        OverlayItemFrameNum = 4,
        OverlayItemFrameRate = 0x40,
        OverlayItemFrameSize = 8,
        OverlayItemFrameTimeGMT = 2,
        OverlayItemFrameTimeLocal = 0x80,
        OverlayItemFrameTimeServer = 0x100,
        OverlayItemGenericText1 = 0x2000,
        OverlayItemGenericText2 = 0x4000,
        OverlayItemGenericText3 = 0x8000,
        OverlayItemGenericText4 = 0x10000,
        OverlayItemImageFlags = 0x1000,
        OverlayItemInfoScreen = 0x40000,
        OverlayItemMotionBlocks = 0x4000000,
        OverlayItemMotionMask = 0x80000,
        OverlayItemNoVideoYetText = 0x20000,
        OverlayItemNone = 0,
        OverlayItemPTZView = 0x10,
        OverlayItemRemoveMillisecond = 0x8000000,
        OverlayItemRenderMethod = 0x10000000
    }

    /// <summary>
    /// Diagonal moves are the OR of two single directions: DOWNRIGHT 5 is DOWN 4 | RIGHT 1,
    /// DOWNLEFT 6 is 4 | LEFT 2, UPRIGHT 9 is UP 8 | 1 and UPLEFT 10 is 8 | 2; focus, iris and zoom
    /// use separate higher bits.
    /// </summary>
    [Guid("C88AFE5A-6CD3-4ACD-A2B9-B2282269BDBD")]
    public enum PTZCommands
    {
        PTZ_FUNC_DOWN = 4,
        PTZ_FUNC_DOWNLEFT = 6,
        PTZ_FUNC_DOWNRIGHT = 5,
        PTZ_FUNC_FOCUS_FAR = 0x80,
        PTZ_FUNC_FOCUS_NEAR = 0x40,
        PTZ_FUNC_IRIS_CLOSE = 0x100,
        PTZ_FUNC_IRIS_OPEN = 0x200,
        PTZ_FUNC_LEFT = 2,
        PTZ_FUNC_OFF = 0,
        PTZ_FUNC_RIGHT = 1,
        PTZ_FUNC_UP = 8,
        PTZ_FUNC_UPLEFT = 10,
        PTZ_FUNC_UPRIGHT = 9,
        PTZ_FUNC_ZOOM_IN = 0x20,
        PTZ_FUNC_ZOOM_OUT = 0x10
    }

    /// <summary>
    /// Values 0 to 7 are distinct ordinals rather than bits.
    /// </summary>
    [Guid("0CC2647A-273F-4D26-90B1-1264E160F394")]
    public enum StreamCapability
    {
        Capability_ActiveAlert = 1,
        Capability_ClientLocalTime = 5,
        Capability_Dragonfly = 7,
        Capability_GMT = 4,
        Capability_Grandeye = 6,
        Capability_ImageBorder = 3,
        Capability_IPIX = 0,
        Capability_ServerLocalTime = 2
    }

    /// <summary>
    /// efMaxFormats and efH264 share the value 10, so converting 10 back to a name may give either
    /// member, and a switch cannot list both as separate cases.
    /// </summary>
    [Guid("01262F3C-B44C-4DDF-B8A7-1D9804CAD108")]
    public enum StreamExportFormats
    {
        efDV = 6,
        efH264 = 10,
        efIndeo = 2,
        efMaxFormats = 10,
        efMJPEG = 7,
        efMPEG1 = 3,
        efMPEG2 = 4,
        efMPEG2DVD = 5,
        efMPEG4 = 9,
        efUnknown = 0,
        efVideo1 = 8,
        efXPA = 1
    }

    /// <summary>
    /// The known types are powers of two (1, 2, 4, 8) with 0 for unknown.
    /// </summary>
    [Guid("8EDAE85C-0802-4DF4-BC37-656E6A6DEA2F")]
    public enum StreamTypes
    {
        StreamTypeAudio = 1,
        StreamTypeTD = 2,
        StreamTypeUnknown = 0,
        StreamTypeVideo = 4,
        DSGS_STREAM_TYPE_MPEG4 = 8
    }

    /// <summary>
    /// Every format other than None is a separate bit from 1 to 0x10, so a value can describe
    /// several formats at once.
    /// </summary>
    [Guid("FB44541A-BA62-4D77-A135-A9CC40B6B22D")]
    public enum SupportedRendererColorFormats
    {
        ColorFormatARGB32 = 8,
        ColorFormatNone = 0,
        ColorFormatRGB32 = 0x10,
        ColorFormatUYVY = 4,
        ColorFormatYUY2 = 2,
        ColorFormatYV12 = 1
    }
}
