/*
 * Declares a COM-imported class that gives managed code one object for a native stream graph:
 * adding streams from providers, rendering them into windows, transport control, overlays, image
 * adjustments, PTZ and mouse input, export encoding, smart search, sample authentication and
 * camera-specific settings. No member has a managed body; each extern member is bound by the
 * runtime to the COM object created from the class GUID, so all state lives in that native object.
 * StreamAdd hands back an integer stream id, and most other calls take that id as StreamID or
 * lStreamID to pick the stream they act on. Results come back as DSGSReturnCodes values or through
 * out and ref parameters, while a failing HRESULT surfaces as an exception. Three events are
 * raised from the native side through the connection point named in the class attributes.
 */
namespace DSGraphSupport
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the CLSID that `new CGenericGraphManagerClass()` activates, and FCanCreate marks
    /// the coclass as creatable. ClassInterfaceType.None means no class interface is exposed, so
    /// COM clients reach the members only through the listed interfaces. ComSourceInterfaces names
    /// the event source interface; its string is a NUL-separated list ended by a double NUL, which
    /// is why the name is followed by "\0\0".
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("B784F515-069E-482F-B566-E88B754E176E"), TypeLibType(TypeLibTypeFlags.FCanCreate), ComSourceInterfaces("DSGraphSupport._IGenericGraphManagerEvents\0\0")]
    public class CGenericGraphManagerClass : IGenericGraphManager2, CGenericGraphManager, _IGenericGraphManagerEvents_Event, IGenericGraphManager, IIntegralTransport, IIntegralOverlayControl2, IIntegralOverlayControl, IIntegralImageAdjustments, IIntegralPTZ, IIntegralMousePTZ, IIntegralVideoControl, IIntegralVideoFormat, IIntegralExportEncoder, IIntegralSmartSearch, IIntegralSmartSearchData, IIntegralSampleAuthentication, IIntegralGrandeyeSettings, IIntegralDragonflySettings
    {
        /// <summary>
        /// DispId values are the dispatch ids used by late-bound IDispatch callers, so changing one
        /// breaks callers that bind by id. The window handle is passed as a 32-bit int, and the
        /// stream must already have been added with StreamAdd to have a valid StreamID.
        /// </summary>
        [DispId(1)]
        public virtual extern DSGSReturnCodes StreamRender([In] int StreamID, [In] int hwndOwner);
        [DispId(2)]
        public virtual extern DSGSReturnCodes StreamUnrender([In] int StreamID);
        [DispId(3)]
        public virtual extern DSGSReturnCodes StreamPaint([In] int StreamID);
        /// <summary>
        /// cx and cy go in as the new size, and the border sizes on each axis come back through the
        /// two out parameters, so the caller gets both from a single call.
        /// </summary>
        [DispId(4)]
        public virtual extern DSGSReturnCodes SetWindowPos([In] int StreamID, [In] int cx, [In] int cy, out int xborder, out int yborder);
        /// <summary>
        /// The provider is marshaled as a raw IUnknown pointer, with no typed interface checked on
        /// the managed side. On success pStreamID receives the id that every per-stream call in
        /// this class expects.
        /// </summary>
        [DispId(5)]
        public virtual extern DSGSReturnCodes StreamAdd([In, MarshalAs(UnmanagedType.IUnknown)] object provider, out int pStreamID);
        [DispId(6)]
        public virtual extern DSGSReturnCodes StreamRemove([In] int StreamID);
        [DispId(9)]
        public virtual extern DSGSReturnCodes StreamExport([In] int StreamID);
        [DispId(11)]
        public virtual extern DSGSReturnCodes StreamSupportsCapability([In] int StreamID, [In] StreamCapability StreamCap, out int pSupported);
        [DispId(12)]
        public virtual extern DSGSReturnCodes UnexportAllStreams();
        /// <summary>
        /// Parameterized properties cannot be declared directly in C#, so the get and put halves
        /// appear as get_ and set_ methods marked SpecialName. Both halves share DispId 15 because
        /// they are one COM property, indexed by StreamID.
        /// </summary>
        [SpecialName, DispId(15)]
        public virtual extern int get_InputMinimumTimeBetweenSamples([In] int StreamID);
        /// <summary>
        /// The setter takes StreamID as its index and the new interval as its value, mirroring
        /// get_InputMinimumTimeBetweenSamples.
        /// </summary>
        [SpecialName, DispId(15)]
        public virtual extern void set_InputMinimumTimeBetweenSamples([In] int StreamID, [In] int pMillisecondsBetweenSamples);
        /// <summary>
        /// A read-only indexed property: one count per stream, and no set_ counterpart is declared.
        /// </summary>
        [SpecialName, DispId(0x10)]
        public virtual extern int get_NumSamples([In] int StreamID);
        /// <summary>
        /// Same count as get_NumSamples but filtered by the IncludedSamples flags passed in, so the
        /// two can differ for the same stream.
        /// </summary>
        [SpecialName, DispId(0x11)]
        public virtual extern int get_NumSamplesBySampleType([In] int StreamID, [In] IncludedSamples SampleTypes);
        [DispId(0x12)]
        public virtual extern DSGSReturnCodes IsStreamRendered([In] int StreamID, out int bRendered);
        [DispId(0x13)]
        public virtual extern DSGSReturnCodes GetStreamType([In] int StreamID, out StreamTypes pStreamType);
        [DispId(20)]
        public virtual extern DSGSReturnCodes GetStreamName([In] int StreamID, [MarshalAs(UnmanagedType.BStr)] out string ChannelName);
        /// <summary>
        /// Like StreamRender, but the caller supplies the renderer object, marshaled as IUnknown,
        /// instead of letting the graph choose one.
        /// </summary>
        [DispId(0x15)]
        public virtual extern DSGSReturnCodes StreamRenderCustomRenderer([In] int StreamID, [In] int hwndOwner, [In, MarshalAs(UnmanagedType.IUnknown)] object renderer);
        [DispId(0x16)]
        public virtual extern DSGSReturnCodes GetPlaybackErrorState();
        /// <summary>
        /// saTransforms is marshaled as a SAFEARRAY of VT_UNKNOWN, so each element must be a COM
        /// object. Each element crosses as an IUnknown pointer, alongside the separately passed
        /// renderer.
        /// </summary>
        [DispId(0x17)]
        public virtual extern DSGSReturnCodes StreamRenderCustomTransform([In] int StreamID, [In] int hwndOwner, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] Array saTransforms, [In, MarshalAs(UnmanagedType.IUnknown)] object renderer);
        /// <summary>
        /// All four arrays are out SAFEARRAYs of VT_I4, so the marshaler builds a fresh int-typed
        /// Array for each on return. The caller passes no input here.
        /// </summary>
        [DispId(0x18)]
        public virtual extern DSGSReturnCodes GetSupportedExportFormats([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saStreamExportFormats, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saLongMaxVideoStreams, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saLongMaxAudioStreams, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saLongMaxDataStreams);

        /// <summary>
        /// The explicit IGenericGraphManager implementations below fill that interface's slots. A
        /// call through an IGenericGraphManager reference lands here, and a call through the class
        /// reference lands on the public virtual member; both reach the same COM method.
        /// </summary>
        extern DSGSReturnCodes IGenericGraphManager.StreamRender([In] int StreamID, [In] int hwndOwner);
        extern DSGSReturnCodes IGenericGraphManager.StreamUnrender([In] int StreamID);
        extern DSGSReturnCodes IGenericGraphManager.StreamPaint([In] int StreamID);
        extern DSGSReturnCodes IGenericGraphManager.SetWindowPos([In] int StreamID, [In] int cx, [In] int cy, out int xborder, out int yborder);
        extern DSGSReturnCodes IGenericGraphManager.StreamAdd([In, MarshalAs(UnmanagedType.IUnknown)] object provider, out int pStreamID);
        extern DSGSReturnCodes IGenericGraphManager.StreamRemove([In] int StreamID);
        /// <summary>
        /// SamplesIncluded, SkipFramePlayback, bstrExportFileName and ExportFormat are declared in
        /// this class only as explicit IGenericGraphManager members. Code must therefore cast to
        /// that interface to read or set them.
        /// </summary>
        extern IncludedSamples IGenericGraphManager.SamplesIncluded { get; [param: In] set; }

        extern int IGenericGraphManager.SkipFramePlayback { get; [param: In] set; }

        extern DSGSReturnCodes IGenericGraphManager.StreamExport([In] int StreamID);
        /// <summary>
        /// The file name crosses as a BSTR in both directions; the marshaler converts to and from a
        /// managed string and frees the native copy.
        /// </summary>
        extern string IGenericGraphManager.bstrExportFileName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        extern DSGSReturnCodes IGenericGraphManager.StreamSupportsCapability([In] int StreamID, [In] StreamCapability StreamCap, out int pSupported);
        extern DSGSReturnCodes IGenericGraphManager.UnexportAllStreams();
        extern StreamExportFormats IGenericGraphManager.ExportFormat { get; [param: In] set; }

        /// <summary>
        /// pDuration is passed by ref with In and Out, so the caller's variable must be assigned
        /// before the call. Its value is sent in, and the returned value overwrites it.
        /// </summary>
        public virtual extern DSGSReturnCodes GetDuration([In, Out] ref long pDuration);
        public virtual extern DSGSReturnCodes GetCurrentPosition([In, Out] ref long pCurrentPosition);
        public virtual extern DSGSReturnCodes SetCurrentPosition([In] long CurrentPosition);
        /// <summary>
        /// The direction is an int rather than a bool, so it crosses as a plain 32-bit value and
        /// the native side decides how to read it.
        /// </summary>
        public virtual extern DSGSReturnCodes SampleAdvance([In] int bForward);
        public virtual extern DSGSReturnCodes Play();
        public virtual extern DSGSReturnCodes Pause();
        public virtual extern DSGSReturnCodes Stop();
        public virtual extern DSGSReturnCodes PlayReverse();
        public virtual extern DSGSReturnCodes PlayFastReverse();
        public virtual extern DSGSReturnCodes PlayBOF();
        public virtual extern DSGSReturnCodes PlayFastForward();
        public virtual extern DSGSReturnCodes PlayEOF();
        public virtual extern DSGSReturnCodes GetRate(out double dbRate);
        public virtual extern DSGSReturnCodes IsRunning(out int pRunning);
        public virtual extern DSGSReturnCodes SetStopPosition([In] long StopPosition);
        /// <summary>
        /// This pair converts between the two time bases in long units. Each takes its input by
        /// value and returns the result only through the out parameter.
        /// </summary>
        public virtual extern DSGSReturnCodes ConvertAbsoluteTimeToAdjustedTime([In] long AbsoluteTime, out long pAdjustedTime);
        public virtual extern DSGSReturnCodes ConvertAdjustedTimeToAbsoluteTime([In] long AdjustedTime, out long pAbsoluteTime);
        /// <summary>
        /// The Currency variants marshal decimal as a COM CY, a 64-bit integer scaled by 10000. A
        /// duration of 1.5 therefore crosses as 15000, anything past four decimal places is rounded
        /// away, and values outside the 64-bit range cannot be represented.
        /// </summary>
        public virtual extern DSGSReturnCodes GetDurationCurrency([MarshalAs(UnmanagedType.Currency)] out decimal pDuartionCurrency);
        /// <summary>
        /// As with GetCurrentPosition, the ref decimal goes in and is overwritten on return, here
        /// through the CY scaling described for GetDurationCurrency.
        /// </summary>
        public virtual extern DSGSReturnCodes GetCurrentPositionCurrency([In, Out, MarshalAs(UnmanagedType.Currency)] ref decimal pCurrentPositionCurrency);
        public virtual extern DSGSReturnCodes SetCurrentPositionCurrency([In, MarshalAs(UnmanagedType.Currency)] decimal CurrentPositionCurrency);
        public virtual extern DSGSReturnCodes ConvertAbsoluteTimeToAdjustedTimeCurrency([In, MarshalAs(UnmanagedType.Currency)] decimal AbsoluteTimeCurrency, [MarshalAs(UnmanagedType.Currency)] out decimal pAdjustedTimeCurrency);
        public virtual extern DSGSReturnCodes ConvertAdjustedTimeToAbsoluteTimeCurrency([In, MarshalAs(UnmanagedType.Currency)] decimal AdjustedTimeCurrency, [MarshalAs(UnmanagedType.Currency)] out decimal pAbsoluteTimeCurrency);
        public virtual extern DSGSReturnCodes SetStopPositionCurrency([In, MarshalAs(UnmanagedType.Currency)] decimal StopPositionCurrency);
        public virtual extern DSGSReturnCodes IsExporting(out int pExporting);
        /// <summary>
        /// Takes the playback rate as a double; GetRate reads the current rate back through its out
        /// parameter.
        /// </summary>
        public virtual extern DSGSReturnCodes PlayAtRate([In] double dRate);
        /// <summary>
        /// The overlay flags are a single int per stream, set here and read back by
        /// GetOverlayEnabledFlags.
        /// </summary>
        public virtual extern DSGSReturnCodes SetOverlayEnabledFlags([In] int StreamID, [In] int newVal);
        public virtual extern DSGSReturnCodes GetOverlayEnabledFlags([In] int StreamID, out int pVal);
        public virtual extern DSGSReturnCodes SetOverlayPosition([In] int StreamID, [In] int OverlayItem, [In] int XPos, [In] int YPos, [In] int Format);
        public virtual extern DSGSReturnCodes SetOverlayFont([In] int StreamID, [In] int OverlayItem, [In] int Height, [In, MarshalAs(UnmanagedType.BStr)] string FontName);
        public virtual extern DSGSReturnCodes SetOverlayColor([In] int StreamID, [In] int OverlayItem, [In] int Area, [In] int Draw, [In] int crColor, [In] int Transparency);
        /// <summary>
        /// The array is a SAFEARRAY of VT_BSTR passed by ref but marked only In, so a string-typed
        /// Array is sent in. Changes made by the native side are not copied back to the caller's
        /// variable.
        /// </summary>
        public virtual extern DSGSReturnCodes SetGenericTextOverlayData([In] int StreamID, [In] int OverlayItem, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
        /// <summary>
        /// The bitmap comes back as an int handle together with the aspect ratio the image should
        /// be shown at. bShowOverlay chooses whether overlays are drawn into the captured image.
        /// </summary>
        public virtual extern DSGSReturnCodes GetCurrentImage([In] int StreamID, out int phBitmap, out double dDesiredAspectRatio, [In] int bShowOverlay);
        /// <summary>
        /// The region is given as percentages plus a zoom factor, and GetVisibleRegion returns the
        /// same three values through out parameters.
        /// </summary>
        public virtual extern DSGSReturnCodes SetVisibleRegion([In] int StreamID, [In] int PercentX, [In] int PercentY, [In] int ZoomFactor);
        public virtual extern DSGSReturnCodes GetVisibleRegion([In] int StreamID, out int PercentX, out int PercentY, out int ZoomFactor);
        /// <summary>
        /// All three position values are In/Out by ref, so the caller's initial values are sent and
        /// then replaced.
        /// </summary>
        public virtual extern DSGSReturnCodes GetOverlayPosition([In] int StreamID, [In] int OverlayItem, [In, Out] ref int XPos, [In, Out] ref int YPos, [In, Out] ref int Format);
        public virtual extern DSGSReturnCodes GetOverlayFont([In] int StreamID, [In] int OverlayItem, [In, Out] ref int Height, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string FontName);
        public virtual extern DSGSReturnCodes GetOverlayColor([In] int StreamID, [In] int OverlayItem, [In] int Area, [In, Out] ref int Draw, [In, Out] ref int crColor, [In, Out] ref int Transparency);
        public virtual extern DSGSReturnCodes GetGenericTextOverlayData([In] int StreamID, [In] int OverlayItem, [In, Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
        public virtual extern DSGSReturnCodes GetCurrentImageFromStream([In] int StreamID, out int phBitmap, out double dDesiredAspectRatio, [In] int bShowOverlay);
        /// <summary>
        /// XBlocks and YBlocks give the mask grid size, and ppsaData carries the mask as a VT_I4
        /// SAFEARRAY. For example, a 4 by 3 grid describes 12 blocks.
        /// </summary>
        public virtual extern DSGSReturnCodes SetMotionMask([In] int StreamID, [In] int XBlocks, [In] int YBlocks, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref Array ppsaData);
        /// <summary>
        /// Unlike SetMotionMask, the grid sizes and the array are all In/Out by ref, so the native
        /// side can replace the caller's values with the stored mask.
        /// </summary>
        public virtual extern DSGSReturnCodes GetMotionMask([In] int StreamID, [In, Out] ref int XBlocks, [In, Out] ref int YBlocks, [In, Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref Array ppsaData);
        /// <summary>
        /// Not per stream: the text lines, sent as a VT_BSTR SAFEARRAY, apply to the info screen
        /// selected by ScreenType.
        /// </summary>
        public virtual extern DSGSReturnCodes SetInfoScreenText([In] InfoScreenType ScreenType, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);

        /// <summary>
        /// Explicit IIntegralOverlayControl implementations, so calls made through that interface
        /// reference reach the same COM methods as the public members above.
        /// </summary>
        extern DSGSReturnCodes IIntegralOverlayControl.SetOverlayEnabledFlags([In] int StreamID, [In] int newVal);
        extern DSGSReturnCodes IIntegralOverlayControl.GetOverlayEnabledFlags([In] int StreamID, out int pVal);
        extern DSGSReturnCodes IIntegralOverlayControl.SetOverlayPosition([In] int StreamID, [In] int OverlayItem, [In] int XPos, [In] int YPos, [In] int Format);
        extern DSGSReturnCodes IIntegralOverlayControl.SetOverlayFont([In] int StreamID, [In] int OverlayItem, [In] int Height, [In, MarshalAs(UnmanagedType.BStr)] string FontName);
        extern DSGSReturnCodes IIntegralOverlayControl.SetOverlayColor([In] int StreamID, [In] int OverlayItem, [In] int Area, [In] int Draw, [In] int crColor, [In] int Transparency);
        extern DSGSReturnCodes IIntegralOverlayControl.SetGenericTextOverlayData([In] int StreamID, [In] int OverlayItem, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
        extern DSGSReturnCodes IIntegralOverlayControl.GetCurrentImage([In] int StreamID, out int phBitmap, out double dDesiredAspectRatio, [In] int bShowOverlay);
        extern DSGSReturnCodes IIntegralOverlayControl.SetVisibleRegion([In] int StreamID, [In] int PercentX, [In] int PercentY, [In] int ZoomFactor);
        extern DSGSReturnCodes IIntegralOverlayControl.GetVisibleRegion([In] int StreamID, out int PercentX, out int PercentY, out int ZoomFactor);
        extern DSGSReturnCodes IIntegralOverlayControl.GetOverlayPosition([In] int StreamID, [In] int OverlayItem, [In, Out] ref int XPos, [In, Out] ref int YPos, [In, Out] ref int Format);
        extern DSGSReturnCodes IIntegralOverlayControl.GetOverlayFont([In] int StreamID, [In] int OverlayItem, [In, Out] ref int Height, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string FontName);
        extern DSGSReturnCodes IIntegralOverlayControl.GetOverlayColor([In] int StreamID, [In] int OverlayItem, [In] int Area, [In, Out] ref int Draw, [In, Out] ref int crColor, [In, Out] ref int Transparency);
        extern DSGSReturnCodes IIntegralOverlayControl.GetGenericTextOverlayData([In] int StreamID, [In] int OverlayItem, [In, Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
        extern DSGSReturnCodes IIntegralOverlayControl.GetCurrentImageFromStream([In] int StreamID, out int phBitmap, out double dDesiredAspectRatio, [In] int bShowOverlay);
        /// <summary>
        /// The image adjustment setters take int values per stream, and each matching getter
        /// returns the stored value through an out parameter.
        /// </summary>
        public virtual extern DSGSReturnCodes SetInverse([In] int StreamID, [In] int Inverse);
        public virtual extern DSGSReturnCodes GetInverse([In] int StreamID, out int Inverse);
        public virtual extern DSGSReturnCodes SetBrightness([In] int StreamID, [In] int Brightness);
        public virtual extern DSGSReturnCodes GetBrightness([In] int StreamID, out int Brightness);
        public virtual extern DSGSReturnCodes SetContrast([In] int StreamID, [In] int Contrast);
        public virtual extern DSGSReturnCodes GetContrast([In] int StreamID, out int Contrast);
        public virtual extern DSGSReturnCodes SetIgnoreAspectRatio([In] int StreamID, [In] int IgnoreAspectRatio);
        public virtual extern DSGSReturnCodes GetIgnoreAspectRatio([In] int StreamID, out int IgnoreAspectRatio);
        /// <summary>
        /// Sends a numbered PTZ command with a speed for one stream and reports status through
        /// DSGSReturnCodes, unlike the indexed Pan, Tilt and Zoom accessors below.
        /// </summary>
        public virtual extern DSGSReturnCodes SendPTZCommand([In] int lStreamID, [In] int nCommand, [In] int nSpeed);
        /// <summary>
        /// Tilt, Zoom and Pan are indexed properties keyed by lStreamID, shown as get_ and set_
        /// method pairs.
        /// </summary>
        [SpecialName]
        public virtual extern int get_Tilt([In] int lStreamID);
        [SpecialName]
        public virtual extern void set_Tilt([In] int lStreamID, [In] int pVal);
        [SpecialName]
        public virtual extern int get_Zoom([In] int lStreamID);
        [SpecialName]
        public virtual extern void set_Zoom([In] int lStreamID, [In] int pVal);
        [SpecialName]
        public virtual extern int get_Pan([In] int lStreamID);
        [SpecialName]
        public virtual extern void set_Pan([In] int lStreamID, [In] int pVal);
        /// <summary>
        /// The mouse members are set-only indexed properties used to forward input events per
        /// stream. newState is a byte and the remaining arguments are ints passed through as given.
        /// </summary>
        [SpecialName]
        public virtual extern void set_RMBChanged([In] int lStreamID, [In] byte newState, [In] int newX, [In] int p3);
        [SpecialName]
        public virtual extern void set_MouseMoved([In] int lStreamID, [In] int newX, [In] int p2);
        [SpecialName]
        public virtual extern void set_MouseFocusChanged([In] int lStreamID, [In] byte p1);
        [SpecialName]
        public virtual extern void set_MouseWheelScroll([In] int lStreamID, [In] int p1);
        /// <summary>
        /// MousePtzState takes one int per stream, and no getter is declared for it.
        /// </summary>
        [SpecialName]
        public virtual extern void set_MousePtzState([In] int lStreamID, [In] int p1);
        [SpecialName]
        public virtual extern void set_LMBChanged([In] int lStreamID, [In] byte newState, [In] int newX, [In] int p3);
        public virtual extern DSGSReturnCodes GetAspectRatio([In] int StreamID, out double AspectRatio);
        public virtual extern DSGSReturnCodes GetDeinterlaceRequired([In] int StreamID, out int DeinterlaceRequired);
        /// <summary>
        /// The export encoder settings are global, not per stream, and each setter has a getter
        /// that returns its value through out parameters.
        /// </summary>
        public virtual extern DSGSReturnCodes SetExportEncoderQuality([In] int Quality);
        public virtual extern DSGSReturnCodes SetExportEncoderResolution([In] int width, [In] int Height);
        public virtual extern DSGSReturnCodes SetExportEncoderFrameRate([In] double FramesPerSecond);
        public virtual extern DSGSReturnCodes GetExportEncoderQuality(out int pQuality);
        public virtual extern DSGSReturnCodes GetExportEncoderResolution(out int pWidth, out int pHeight);
        public virtual extern DSGSReturnCodes GetExportEncoderFrameRate(out double pFramesPerSecond);
        /// <summary>
        /// The four VT_I4 arrays are sent by value, one entry list per layout field.
        /// </summary>
        public virtual extern DSGSReturnCodes SetExportLayout([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] Array saLeft, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] Array saTop, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] Array saWidth, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] Array saHeight);
        /// <summary>
        /// saLeft, saTop and saWidth are pure out parameters, but saHeight is ref with In and Out.
        /// Its variable must be definitely assigned before the call, and its array is replaced on
        /// return.
        /// </summary>
        public virtual extern DSGSReturnCodes GetExportLayout([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saLeft, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saTop, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saWidth, [In, Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref Array saHeight);
        /// <summary>
        /// A stream should be checked for support here, and GetSmartSearchResolution gives the
        /// block grid that a search mask must match.
        /// </summary>
        public virtual extern DSGSReturnCodes GetSmartSearchSupported([In] int StreamID, out int bSmartSearchSupported);
        public virtual extern DSGSReturnCodes GetSmartSearchResolution([In] int StreamID, out int XBlocks, out int YBlocks);
        /// <summary>
        /// The search mask is a VT_I4 SAFEARRAY passed by ref with In only, together with a
        /// sensitivity and the number of matching blocks required.
        /// </summary>
        public virtual extern DSGSReturnCodes SmartSearchStart([In] int StreamID, [In] int Sensitivity, [In] int NumRequiredMatchingBlocks, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref Array saSearchMask);
        /// <summary>
        /// Returns void, so progress comes back only through the out percentage, and failures can
        /// surface only as exceptions.
        /// </summary>
        public virtual extern void GetProgress([In] int StreamID, out int PercentComplete);
        public virtual extern void SmartSearchCancel([In] int StreamID);
        public virtual extern void GetCurrentSmartSearchStream(out int StreamID);
        /// <summary>
        /// Results are a SAFEARRAY of VT_UI4, so the Array must hold uint elements; the count is
        /// passed separately as ResultCount.
        /// </summary>
        public virtual extern DSGSReturnCodes SetSmartSearchData([In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI4)] Array pSmartSearchResults, [In] uint ResultCount);
        public virtual extern DSGSReturnCodes GetSmartSearchData([In, Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI4)] ref Array pSmartSearchResults);
        public virtual extern DSGSReturnCodes ClearSmartSearchData();
        /// <summary>
        /// Returns the ids of the streams that support authentication as a VT_I4 SAFEARRAY.
        /// </summary>
        public virtual extern DSGSReturnCodes GetSampleAuthenticationSupported([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saStreamIDsAuthenticationSupported);
        public virtual extern DSGSReturnCodes AuthenticateRenderedSamples([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saCorruptStreamIDs);
        public virtual extern DSGSReturnCodes AuthenticateStreams([In] int bRenderedStreamsOnly);
        public virtual extern DSGSReturnCodes CancelAuthentication();
        /// <summary>
        /// Returns the overall sample counts in three out ints plus an array of the stream ids
        /// found corrupt.
        /// </summary>
        public virtual extern DSGSReturnCodes GetAuthenticationResults(out int NumSamples, out int NumSamplesAuthentic, out int NumSamplesCorrupt, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saCorruptStreamIDs);
        /// <summary>
        /// The sample times come back as a VT_I8 SAFEARRAY, so the Array holds long elements.
        /// </summary>
        public virtual extern DSGSReturnCodes GetCorruptSamplesList([In] int StreamID, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I8)] out Array saCorruptSampleTimes);
        /// <summary>
        /// The Grandeye and Dragonfly settings methods return void, so they report status only by
        /// exceptions, not DSGSReturnCodes.
        /// </summary>
        public virtual extern void SetGrandeyeOrientation([In] int lStreamID, [In] int orientation);
        public virtual extern void SetGrandeyeViewType([In] int lStreamID, [In] int viewType);
        public virtual extern void SetGrandeyeRenderingQuality([In] int lStreamID, [In] int renderingQuality);
        public virtual extern void SetGrandeyeRenderingInterpolation([In] int lStreamID, [In] int renderingInterpolation);
        public virtual extern void SetGrandeyeDebugLevel([In] int lStreamID, [In] int debugLevel);
        public virtual extern void GetGrandeyeCurrentSettings([In] int lStreamID, out int orientation, out int viewType, out int renderingQuality, out int renderingInterpolation);
        public virtual extern void SetGrandeyeNativePTZmode([In] int lStreamID, [In] int nativePtzMode);
        /// <summary>
        /// nativePtzMode is ref with In only, so the marshaler passes the caller's value in and
        /// nothing is declared to flow back.
        /// </summary>
        public virtual extern void GetGrandeyeNativePTZmode([In] int lStreamID, [In] ref int nativePtzMode);
        public virtual extern void GetGrandeyeCurrentImage([In] int lStreamID, [In] ref int bitmap, [In] ref double dDesiredAspectRatio, [In] int bShowOverlay);
        public virtual extern void GetGrandeyeCurrentPtzAbsolute([In] int lStreamID, out int Pan, out int Tilt, out int Zoom);
        public virtual extern void SetGrandeyeCurrentPtzAbsolute([In] int lStreamID, [In] int Pan, [In] int Tilt, [In] int Zoom);
        public virtual extern void SetDragonflyOrientation([In] int lStreamID, [In] int orientation);
        public virtual extern void SetDragonflyViewType([In] int lStreamID, [In] int viewType);
        public virtual extern void SetDragonflyRenderingQuality([In] int lStreamID, [In] int renderingQuality);
        public virtual extern void SetDragonflyRenderingInterpolation([In] int lStreamID, [In] int renderingInterpolation);
        public virtual extern void SetDragonflyDebugLevel([In] int lStreamID, [In] int debugLevel);
        /// <summary>
        /// Returns fourteen settings in a fixed order through out parameters, ending with the font
        /// name as a BSTR.
        /// </summary>
        public virtual extern void GetDragonflyCurrentSettings([In] int lStreamID, out int viewType, out int ptzLimit, out int toggleViewOnDoubleClick, out int toggleViewOnZoom, out int zoomInThreshold, out int zoomOutThreshold, out int renderingOptimization, out int showNameOverlay, out int showDateOverlay, out int showTimeOverlay, out int showMilliseconds, out int fontSize, out int fontSelection, [MarshalAs(UnmanagedType.BStr)] out string FontName);
        /// <summary>
        /// Takes the same fields in the same order as GetDragonflyCurrentSettings, so values read
        /// there can be modified and passed straight back.
        /// </summary>
        public virtual extern void SetDragonflyCurrentSettings([In] int lStreamID, [In] int viewType, [In] int ptzLimit, [In] int toggleViewOnDoubleClick, [In] int toggleViewOnZoom, [In] int zoomInThreshold, [In] int zoomOutThreshold, [In] int renderingOptimization, [In] int showNameOverlay, [In] int showDateOverlay, [In] int showTimeOverlay, [In] int showMilliseconds, [In] int fontSize, [In] int fontSelection, [In, MarshalAs(UnmanagedType.BStr)] string FontName);
        public virtual extern void SetDragonflyNativePTZmode([In] int lStreamID, [In] int nativePtzMode);
        public virtual extern void GetDragonflyNativePTZmode([In] int lStreamID, [In] ref int nativePtzMode);
        public virtual extern void GetDragonflyCurrentImage([In] int lStreamID, [In] ref int bitmap, [In] ref double dDesiredAspectRatio, [In] int bShowOverlay);
        public virtual extern void GetDragonflyCurrentPtzAbsolute([In] int lStreamID, out int Pan, out int Tilt, out int Zoom);
        public virtual extern void SetDragonflyCurrentPtzAbsolute([In] int lStreamID, [In] int Pan, [In] int Tilt, [In] int Zoom);
        /// <summary>
        /// Subscribing to these events hooks up a connection point on the source interface named in
        /// ComSourceInterfaces, and the handlers are then called from the native object.
        /// </summary>
        public virtual extern event _IGenericGraphManagerEvents_OnNewSampleEventHandler OnNewSample;
        public virtual extern event _IGenericGraphManagerEvents_OnNewGraphEventEventHandler OnNewGraphEvent;
        public virtual extern event _IGenericGraphManagerEvents_OnNewTDSampleEventHandler OnNewTDSample;
    }
}
