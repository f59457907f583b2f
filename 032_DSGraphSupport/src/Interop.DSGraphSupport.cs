namespace DSGraphSupport {
    using System.Runtime.InteropServices;

    /// <summary>
    /// Values are single bits (1, 2, 4 and so on), so a caller can OR several formats into one
    /// mask, with zero meaning no format.
    /// </summary>
    [Guid("C7A37BA3-098F-42CC-BF24-4C26483315E0")]
    public enum EncodeFormat {

        EncodeFormatNone = 0,

        EncodeFormatMPEG2 = 1,

        EncodeFormatMPEG4 = 2,

        EncodeFormatH264 = 4,

        EncodeFormatH263 = 8,

        EncodeFormatXPAMPEG4 = 16,

        EncodeFormatXPAH264 = 32,

        EncodeFormatXPAH263 = 64,
    }

    /// <summary>
    /// Values after Off are single bits, so Off must stay zero and any new mode needs the next free
    /// bit.
    /// </summary>
    [Guid("E2FEE4C1-E606-4E45-8A59-DF3662B2D0B6")]
    public enum DeinterlaceModes {

        Off = 0,

        FieldAverage = 1,

        MotionAdaptive = 2,

        Directional = 4,
    }

    /// ### This enum describes the return codes of the DSGraphSupport module.<p>
    [Guid("B0F4ECC6-EB9D-45F7-8EDA-67819944105A")]
    public enum DSGSReturnCodes {

        /// Success released
        DSGSNoError = 0,

        /// Failed released
        DSGSError = -1,

        /// Unknown Stream Type released
        DSGSStreamAddFailed = -2,

        /// Possibly unsupported header format in stream released
        DSGSCouldNotGetStreamInfo = -3,

        /// Provider could not be loaded as file writer released
        DSGSFileWriterLoadFailed = -4,

        /// Another stream is already being exported released
        DSGSOverStreamExportLimit = -5,

        /// Stream type is not supported by GraphManager released
        DSGSInvalidStreamType = -6,

        /// Parameter provided to encoder is not valid released
        DSGSInvalidExportEncoderParameter = -7,

        /// Parameter provided to encoder is not valid released
        DSGSInvalidParameter = -7,

        /// Export format has not been defined released
        DSGSExportFormatNotDefined = -8,

        /// Last sample of stream has been read released
        DSGSEndOfStream = -9,

        /// Stream has reached an error state released
        DSGSProviderTerminalError = -10,

        /// Provider is not opening stream is it live released
        DSGSProviderLiveFrameCurrent = -11,

        /// Provider data source is not available released
        DSGSProviderSourceUnavailable = -12,

        /// RTSP stream stopped due to overflow released
        DSGSRTSPOverflow = -13,

        /// Samples are not stored in stream released
        DSGSSmartSearchNotSupported = -14,

        /// Samples are not stored in stream released
        DSGSFeatureNotSupported = -14,

        /// FFDShow not found on system released
        DSGSFFDShowMPEG4DecoderNotFound = -15,

        /// Stream has already been rendered released
        DSGSStreamAlreadyRendered = -16,

        /// Stream could not be rendered released
        DSGSStreamRenderFailed = -17,

        /// Provider is not supplying video released
        DSGSProviderNoVideo = -18,

        /// Provider no longer has access to resources released
        DSGSProviderNoAccess = -19,

        /// Graph Manager has no streams loaded released
        DSGSNoStreamsAvailable = -20,

        /// Sample could not be accessed released
        DSGSSampleNotAccessible = -21,

        /// secPayload and dwPayload can not fit in provided media sample. Use sample.GetSize to determine the correct size<p>Ver 3.0 for local or file playback
        DSGSBufferTooSmall = -22,

        /// Video playback is pending<p>Ver 3.0 for local or file playback
        DSGSProviderPendingVideo = -23,

        /// Camera is being configured<p>Ver 3.0 for local or file playback
        DSGSProviderConfiguringCamera = -24,

        /// Camera is connecting<p>Ver 3.0 for local or file playback
        DSGSProviderConnectingCamera = -25,

        /// Upper range of list released
        DSGSMaxError = -26,

        /// The provider could not be set up
        DSGS_E_ERROR_INITIALIZING = -27,

        /// The provider's data source failed
        DSGS_E_DATA_PROVIDER_ERROR = -28,

        /// No sample is available yet; ask again
        DSGS_RC_SAMPLE_NOT_AVAILABLE_YET = -29,

        /// The sample was read, but samples before it may have been dropped
        DSGS_W_SAMPLES_MIGHT_BE_DROPPED = 1,

        /// COM's unspecified failure (HRESULT)
        E_FAIL = unchecked((int)0x80004005),

        /// COM's invalid argument (HRESULT)
        E_INVALIDARG = unchecked((int)0x80070057),
    }

    /// <summary>
    /// Numbering starts at 1, so zero is not a view type and must not be passed as a default.
    /// </summary>
    [Guid("33AC15BF-383C-4644-BCAF-43DD97A6282C")]
    public enum GRANDEYE_ViewTypeEnum {

        GRANDEYE_VIEWTYPE_VCAM = 1,

        GRANDEYE_VIEWTYPE_PANORAMA = 2,

        GRANDEYE_VIEWTYPE_FISHEYE = 3,

        GRANDEYE_VIEWTYPE_PANORAMAWIDE = 4,

        GRANDEYE_VIEWTYPE_PANORAMANARROW = 5,
    }

    [Guid("7F5564F9-D43D-4136-BD83-4DD460D363DF")]
    public enum GRANDEYE_RenderQualityEnum {

        GRANDEYE_RENDERQUALITY_FAST = 0,

        GRANDEYE_RENDERQUALITY_MEDIUM = 1,

        GRANDEYE_RENDERQUALITY_SLOW = 2,
    }

    /// <summary>
    /// Values are angles in degrees, ceiling 90, wall 0 and table -90, and 1000 lies outside that
    /// range so it cannot be read as an angle.
    /// </summary>
    [Guid("4121465F-793B-45F3-9E20-A95BE1783D9A")]
    public enum GRANDEYE_OrientationEnum {

        GRANDEYE_ORIENTATION_CEILING = 90,

        GRANDEYE_ORIENTATION_WALL = 0,

        GRANDEYE_ORIENTATION_AUTO = 1000,

        GRANDEYE_ORIENTATION_TABLE = -90,
    }

    [Guid("317EF40B-A2D2-40EB-B30A-80490769E8A7")]
    public enum GRANDEYE_PixelInterpolationEnum {

        GRANDEYE_PIXELINTERPOLATION_NEARESTNEIGHBOUR = 0,

        GRANDEYE_PIXELINTERPOLATION_BILINEAR = 1,

        GRANDEYE_PIXELINTERPOLATION_AUTO = 2,
    }

    [Guid("ABD1C3B8-1363-48CB-B5C7-6418718FD9BD")]
    public enum GRANDEYE_NativeModePtzEnum {

        GRANDEYE_NATIVE_PTZ_MODE_OFF = 0,

        GRANDEYE_NATIVE_PTZ_MODE_ON = 1,
    }

    /// <summary>
    /// Numbering starts at 1 and differs from GRANDEYE_ViewTypeEnum, so a value from one enum must
    /// not be passed where the other is expected.
    /// </summary>
    [Guid("6E0E6D61-A4DC-42BA-8CBE-26C25E20AF4A")]
    public enum DRAGONFLY_ViewTypeEnum {

        DRAGONFLY_VIEWTYPE_PANORAMA = 1,

        DRAGONFLY_VIEWTYPE_LIMIT_EDGE = 2,

        DRAGONFLY_VIEWTYPE_LIMIT_CENTER = 3,

        DRAGONFLY_VIEWTYPE_LIMIT_NONE = 4,
    }

    [Guid("6F71D568-97A0-4EE5-96E7-219FF8734172")]
    public enum DRAGONFLY_RenderQualityEnum {

        DRAGONFLY_RENDERQUALITY_FAST = 0,

        DRAGONFLY_RENDERQUALITY_MEDIUM = 1,

        DRAGONFLY_RENDERQUALITY_SLOW = 2,
    }

    /// <summary>
    /// Same angle scheme as the GRANDEYE orientation, so the two enums can be mapped one to one by
    /// value.
    /// </summary>
    [Guid("564973A2-9F79-400D-83A2-74670E5F3D00")]
    public enum DRAGONFLY_OrientationEnum {

        DRAGONFLY_ORIENTATION_CEILING = 90,

        DRAGONFLY_ORIENTATION_WALL = 0,

        DRAGONFLY_ORIENTATION_AUTO = 1000,

        DRAGONFLY_ORIENTATION_TABLE = -90,
    }

    [Guid("0D463848-FDB2-4161-87CF-8B3AC2CD1FCD")]
    public enum DRAGONFLY_PixelInterpolationEnum {

        DRAGONFLY_PIXELINTERPOLATION_NEARESTNEIGHBOUR = 0,

        DRAGONFLY_PIXELINTERPOLATION_BILINEAR = 1,

        DRAGONFLY_PIXELINTERPOLATION_AUTO = 2,
    }

    [Guid("84C65A78-E66C-4532-BFEC-78A5B70C8067")]
    public enum DRAGONFLY_NativeModePtzEnum {

        DRAGONFLY_NATIVE_PTZ_MODE_OFF = 0,

        DRAGONFLY_NATIVE_PTZ_MODE_ON = 1,
    }

    /// <summary>
    /// A dual interface, so the DispId values and the order of members must match the native type
    /// library exactly.
    /// </summary>
    [ComImport()]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("D9991FFF-BE8A-405B-9FA4-AA9112807691")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)))]
    public interface IBandwidthControl2 {

        [DispId(1)]
        void SetBandwidth([In()] int bandwidthValue);

        [DispId(2)]
        void GetBandwidth(out int bandwidthValue);

        /// <summary>
        /// Both values are unsigned 64-bit, so a received-data count can grow past the int range
        /// used by SetBandwidth without wrapping.
        /// </summary>
        [DispId(3)]
        void GetDataReceived(out ulong value);

        [DispId(4)]
        void AddDataReceived([In()] ulong value);

        [DispId(5)]
        void AddThrottleExemption([In()] [MarshalAs(UnmanagedType.BStr)] string Key);

        [DispId(6)]
        void RemoveThrottleExemption([In()] [MarshalAs(UnmanagedType.BStr)] string Key);

        /// <summary>
        /// Returns an int used as a flag rather than a DSGSReturnCodes value, so zero and non-zero
        /// are the only meaningful results.
        /// </summary>
        [DispId(7)]
        int IsThrottleExempt([In()] [MarshalAs(UnmanagedType.BStr)] string Key);

        [DispId(8)]
        int IsStreamExempt([In()] [MarshalAs(UnmanagedType.IUnknown)] object pSourceStream);
    }

    /// <summary>
    /// Members marked new redeclare the base interface slots with the same DispIds, so the vtable
    /// order here must repeat the base order before the new members.
    /// </summary>
    [ComImport()]
    [ComVisible(true)]
    [Guid("2A14D35C-93C1-4C00-A9BA-AE4AF5D65D93")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)))]
    public interface IGenericGraphManager2 : IGenericGraphManager {

        [DispId(1)]
        new DSGSReturnCodes StreamRender([In()] int StreamID, [In()] int hwndOwner);

        [DispId(2)]
        new DSGSReturnCodes StreamUnrender([In()] int StreamID);

        [DispId(3)]
        new DSGSReturnCodes StreamPaint([In()] int StreamID);

        [DispId(4)]
        new DSGSReturnCodes SetWindowPos([In()] int StreamID, [In()] int cx, [In()] int cy, out int xborder, out int yborder);

        [DispId(5)]
        new DSGSReturnCodes StreamAdd([In()] [MarshalAs(UnmanagedType.IUnknown)] object provider, out int pStreamID);

        [DispId(6)]
        new DSGSReturnCodes StreamRemove([In()] int StreamID);

        [DispId(9)]
        new DSGSReturnCodes StreamExport([In()] int StreamID);

        /// <summary>
        /// pSupported is an int flag; check the returned code first, since pSupported is only
        /// meaningful on success.
        /// </summary>
        [DispId(11)]
        new DSGSReturnCodes StreamSupportsCapability([In()] int StreamID, [In()] StreamCapability StreamCap, out int pSupported);

        [DispId(12)]
        new DSGSReturnCodes UnexportAllStreams();

        /// <summary>
        /// Getter and setter share DispId 15 as one indexed property split into two methods; keep
        /// them adjacent and in this order.
        /// </summary>
        [DispId(15)]
        int get_InputMinimumTimeBetweenSamples([In()] int StreamID);

        [DispId(15)]
        void set_InputMinimumTimeBetweenSamples([In()] int StreamID, [In()] int pMillisecondsBetweenSamples);

        [DispId(16)]
        int get_NumSamples([In()] int StreamID);

        [DispId(17)]
        int get_NumSamplesBySampleType([In()] int StreamID, [In()] IncludedSamples SampleTypes);

        [DispId(18)]
        DSGSReturnCodes IsStreamRendered([In()] int StreamID, out int bRendered);

        [DispId(19)]
        DSGSReturnCodes GetStreamType([In()] int StreamID, out StreamTypes pStreamType);

        /// <summary>
        /// The name comes back as a BSTR, and the marshaller converts it to a managed string and
        /// frees the native copy.
        /// </summary>
        [DispId(20)]
        DSGSReturnCodes GetStreamName([In()] int StreamID, [Out()] [MarshalAs(UnmanagedType.BStr)] out string ChannelName);

        [DispId(21)]
        DSGSReturnCodes StreamRenderCustomRenderer([In()] int StreamID, [In()] int hwndOwner, [In()] [MarshalAs(UnmanagedType.IUnknown)] object renderer);

        [DispId(22)]
        DSGSReturnCodes GetPlaybackErrorState();

        /// <summary>
        /// saTransforms is marshalled as a SAFEARRAY of IUnknown, so every element must be a COM
        /// object.
        /// </summary>
        [DispId(23)]
        DSGSReturnCodes StreamRenderCustomTransform([In()] int StreamID, [In()] int hwndOwner, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] System.Array saTransforms, [In()] [MarshalAs(UnmanagedType.IUnknown)] object renderer);

        /// <summary>
        /// The four arrays come back as SAFEARRAYs of 32-bit ints; they are read side by side, each
        /// index describing one export format.
        /// </summary>
        [DispId(24)]
        DSGSReturnCodes GetSupportedExportFormats([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out System.Array saStreamExportFormats, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out System.Array saLongMaxVideoStreams, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out System.Array saLongMaxAudioStreams, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out System.Array saLongMaxDataStreams);
    }

    /// <summary>
    /// Settings take plain ints rather than the DRAGONFLY enums, so callers cast values such as
    /// DRAGONFLY_ORIENTATION_AUTO to int themselves.
    /// </summary>
    [ComImport()]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("7183F533-41A5-49CB-A5D4-5DFC4D4FDA8F")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)))]
    public interface IIntegralDragonflySettings {

        [DispId(1)]
        void SetDragonflyOrientation([In()] int lStreamID, [In()] int orientation);

        [DispId(2)]
        void SetDragonflyViewType([In()] int lStreamID, [In()] int viewType);

        [DispId(3)]
        void SetDragonflyRenderingQuality([In()] int lStreamID, [In()] int renderingQuality);

        [DispId(4)]
        void SetDragonflyRenderingInterpolation([In()] int lStreamID, [In()] int renderingInterpolation);

        [DispId(5)]
        void SetDragonflyDebugLevel([In()] int lStreamID, [In()] int debugLevel);

        /// <summary>
        /// The out parameters must stay in this order and count, since they are bound by position
        /// to the native method.
        /// </summary>
        [DispId(6)]
        void GetDragonflyCurrentSettings([In()] int lStreamID, out int viewType, out int ptzLimit, out int toggleViewOnDoubleClick, out int toggleViewOnZoom, out int zoomInThreshold, out int zoomOutThreshold, out int renderingOptimization, out int showNameOverlay, out int showDateOverlay, out int showTimeOverlay, out int showMilliseconds, out int fontSize, out int fontSelection, [MarshalAs(UnmanagedType.BStr)] out string FontName);

        [DispId(7)]
        void SetDragonflyCurrentSettings([In()] int lStreamID, [In()] int viewType, [In()] int ptzLimit, [In()] int toggleViewOnDoubleClick, [In()] int toggleViewOnZoom, [In()] int zoomInThreshold, [In()] int zoomOutThreshold, [In()] int renderingOptimization, [In()] int showNameOverlay, [In()] int showDateOverlay, [In()] int showTimeOverlay, [In()] int showMilliseconds, [In()] int fontSize, [In()] int fontSelection, [In()] [MarshalAs(UnmanagedType.BStr)] string FontName);

        [DispId(8)]
        void SetDragonflyNativePTZmode([In()] int lStreamID, [In()] int nativePtzMode);

        /// <summary>
        /// Passed by ref, so the caller must initialise nativePtzMode before the call even though
        /// the value is only read back.
        /// </summary>
        [DispId(9)]
        void GetDragonflyNativePTZmode([In()] int lStreamID, [In()] ref int nativePtzMode);

        /// <summary>
        /// bitmap is a 32-bit int passed by ref, so it can only carry a value that fits in 32 bits.
        /// </summary>
        [DispId(10)]
        void GetDragonflyCurrentImage([In()] int lStreamID, [In()] ref int bitmap, [In()] ref double dDesiredAspectRatio, [In()] int bShowOverlay);

        /// <summary>
        /// Pan, tilt and zoom come back as ints, with the same units that
        /// SetDragonflyCurrentPtzAbsolute takes.
        /// </summary>
        [DispId(11)]
        void GetDragonflyCurrentPtzAbsolute([In()] int lStreamID, out int Pan, out int Tilt, out int Zoom);

        [DispId(12)]
        void SetDragonflyCurrentPtzAbsolute([In()] int lStreamID, [In()] int Pan, [In()] int Tilt, [In()] int Zoom);
    }
}
