/*
 * Declares the COM interfaces through which managed code drives a native component. They cover
 * export encoder quality, resolution, frame rate and layout; Grandeye view settings and pan, tilt
 * and zoom values; per-stream image adjustments; forwarded mouse input; and overlay text, fonts,
 * colors, positions, visible region, motion mask and image capture. Each interface is imported
 * with ComImport and a fixed GUID, so casting a native object to it runs QueryInterface for that
 * IID. No state is kept on the managed side: every call goes straight to the native object, and
 * most calls name the stream they act on with an integer id as their first argument.
 */
namespace DSGraphSupport {
    using System;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid must equal the IID the native object answers to. Casting an object that does not
    /// implement it throws InvalidCastException. With no InterfaceType attribute, a ComImport
    /// interface is dual, so early-bound calls use vtable slots in declaration order. Late-bound
    /// calls use the DispIds instead. Reordering, inserting or removing a member shifts every later
    /// slot and breaks early-bound calls, even if the DispIds stay the same.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("A9D11AD8-3932-42C2-ACAE-013B2507554D")]
    [System.Runtime.InteropServices.TypeLibType((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IIntegralExportEncoder {
        
        /// <summary>
        /// None of these methods has PreserveSig. The DSGSReturnCodes value is therefore the native
        /// method's retval parameter, while a failing HRESULT is raised as an exception before any
        /// value comes back. Callers have to handle both: an exception for a failed call, and the
        /// returned code for whatever status the component reports in a successful call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetExportEncoderQuality([In()] int Quality);
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetExportEncoderResolution([In()] int width, [In()] int Height);
        
        /// <summary>
        /// The rate crosses as a double, so fractional rates can be passed without rounding on the
        /// managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetExportEncoderFrameRate([In()] double FramesPerSecond);
        
        /// <summary>
        /// These three getters mirror the setters at DispIds 1 to 3, with out parameters. The
        /// caller does not need to initialize the variables, and they are assigned when the call
        /// returns without throwing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetExportEncoderQuality(out int pQuality);
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetExportEncoderResolution(out int pWidth, out int pHeight);
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetExportEncoderFrameRate(out double pFramesPerSecond);
        
        /// <summary>
        /// Each of the four arguments is marshaled as a SAFEARRAY of VT_I4. Callers should
        /// therefore pass int arrays such as int[] and not arrays of another element type. The
        /// arrays are [In] only, so any change the callee makes to them is not copied back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetExportLayout([In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] Array saLeft, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] Array saTop, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] Array saWidth, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] Array saHeight);
        
        /// <summary>
        /// saHeight is passed by ref while the other three are out, so the caller must supply an
        /// array reference for it before the call. The callee writes through all four.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetExportLayout([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saLeft, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saTop, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out Array saWidth, [In()] [Out()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref Array saHeight);
    }
    
    /// <summary>
    /// Unlike the other interfaces here, every method returns void, so there is no status code to
    /// check: a failed call shows up only as an exception from the failing HRESULT. Every method
    /// takes the stream id as its first argument.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("7A549227-F156-42BE-9DA7-B23C477B22FB")]
    [System.Runtime.InteropServices.TypeLibType((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IIntegralGrandeyeSettings {
        
        /// <summary>
        /// Orientation, view type, quality and interpolation are plain ints here. Their meaning is
        /// defined by the native side, and GetGrandeyeCurrentSettings reads the first four back in
        /// one call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGrandeyeOrientation([In()] int lStreamID, [In()] int orientation);
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGrandeyeViewType([In()] int lStreamID, [In()] int viewType);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGrandeyeRenderingQuality([In()] int lStreamID, [In()] int renderingQuality);
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGrandeyeRenderingInterpolation([In()] int lStreamID, [In()] int renderingInterpolation);
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGrandeyeDebugLevel([In()] int lStreamID, [In()] int debugLevel);
        
        /// <summary>
        /// Returns four of the values set by the setters above, in the same order as DispIds 1 to
        /// 4. The debug level and the native PTZ mode are not among them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetGrandeyeCurrentSettings([In()] int lStreamID, out int orientation, out int viewType, out int renderingQuality, out int renderingInterpolation);
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGrandeyeNativePTZmode([In()] int lStreamID, [In()] int nativePtzMode);
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetGrandeyeNativePTZmode([In()] int lStreamID, [In()] ref int nativePtzMode);
        
        /// <summary>
        /// Bitmap and aspect ratio are ref here, where GetCurrentImage uses out. C# therefore
        /// requires both variables to be assigned before this call, for example int bitmap = 0;
        /// double ratio = 1.0. bShowOverlay is an int, not a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetGrandeyeCurrentImage([In()] int lStreamID, [In()] ref int bitmap, [In()] ref double dDesiredAspectRatio, [In()] int bShowOverlay);
        
        /// <summary>
        /// Pan, tilt and zoom come back as three ints in the same order that
        /// SetGrandeyeCurrentPtzAbsolute takes them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetGrandeyeCurrentPtzAbsolute([In()] int lStreamID, out int Pan, out int Tilt, out int Zoom);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetGrandeyeCurrentPtzAbsolute([In()] int lStreamID, [In()] int Pan, [In()] int Tilt, [In()] int Zoom);
    }
    
    /// <summary>
    /// Each setting has a setter and a getter. Setters take odd DispIds (1, 3, 5, 7) and their
    /// getters take the next even one (2, 4, 6, 8). Every value, including Inverse and
    /// IgnoreAspectRatio, crosses as an int rather than a bool.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("FBCD2713-988F-4301-BDAA-F37D9A0548FC")]
    [System.Runtime.InteropServices.TypeLibType((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IIntegralImageAdjustments {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetInverse([In()] int StreamID, [In()] int Inverse);
        
        /// <summary>
        /// Inverse is an out parameter, so the caller's variable needs no prior value. It holds
        /// what the component reports for that stream once the call returns without throwing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetInverse([In()] int StreamID, out int Inverse);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetBrightness([In()] int StreamID, [In()] int Brightness);
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetBrightness([In()] int StreamID, out int Brightness);
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetContrast([In()] int StreamID, [In()] int Contrast);
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetContrast([In()] int StreamID, out int Contrast);
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetIgnoreAspectRatio([In()] int StreamID, [In()] int IgnoreAspectRatio);
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetIgnoreAspectRatio([In()] int StreamID, out int IgnoreAspectRatio);
    }
    
    /// <summary>
    /// All six members are void setters that take the stream id first. Calls pass input events to
    /// the native side and get nothing back. The parameter names p1, p2 and p3 are kept as they
    /// stand and carry no meaning on the managed side.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("B5E387C5-F117-4CE7-856D-E7E299492889")]
    [System.Runtime.InteropServices.TypeLibType((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IIntegralMousePTZ {
        
        /// <summary>
        /// The left button's click count (0 when it is released) at a point, as set_RMBChanged
        /// gives the right button's.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_LMBChanged([In()] int lStreamID, [In()] byte newState, [In()] int newX, [In()] int p3);
        
        /// <summary>
        /// The SpecialName attribute and the set_ prefix mark these as property setters in the type
        /// library. Their DispIds begin at 1, and the numbering must keep matching the native
        /// component for late-bound calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_RMBChanged([In()] int lStreamID, [In()] byte newState, [In()] int newX, [In()] int p3);
        
        /// <summary>
        /// Unlike the button setters, this one has no state byte: it takes the stream id and two
        /// int coordinates (newX and p2).
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_MouseMoved([In()] int lStreamID, [In()] int newX, [In()] int p2);
        
        /// <summary>
        /// Focus state is passed as a single byte, the same marshaled width as the button setters'
        /// newState.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_MouseFocusChanged([In()] int lStreamID, [In()] byte p1);
        
        /// <summary>
        /// The wheel value is a single int for the stream, with no coordinates attached.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_MouseWheelScroll([In()] int lStreamID, [In()] int p1);
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_MousePtzState([In()] int lStreamID, [In()] int p1);
    }
    
    /// <summary>
    /// DispIds run from 1 to 13 and then jump to 17 for GetCurrentImageFromStream.
    /// IIntegralOverlayControl2 uses 14 to 16. Because the vtable follows declaration order,
    /// GetCurrentImageFromStream takes the slot right after GetGenericTextOverlayData despite its
    /// higher DispId.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("6623D1B3-4C3A-4602-9A43-2F3F643F8015")]
    [System.Runtime.InteropServices.TypeLibType((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IIntegralOverlayControl {
        
        /// <summary>
        /// Enabled flags are set and read as one int per stream. GetOverlayEnabledFlags returns the
        /// same value through an out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetOverlayEnabledFlags([In()] int StreamID, [In()] int newVal);
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetOverlayEnabledFlags([In()] int StreamID, out int pVal);
        
        /// <summary>
        /// XPos, YPos and Format are passed by value here. GetOverlayPosition returns the same
        /// three values through ref parameters for the same stream and overlay item.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetOverlayPosition([In()] int StreamID, [In()] int OverlayItem, [In()] int XPos, [In()] int YPos, [In()] int Format);
        
        /// <summary>
        /// FontName is marshaled as a BSTR, so a .NET string passes straight through without a
        /// character-set conversion.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetOverlayFont([In()] int StreamID, [In()] int OverlayItem, [In()] int Height, [In()] [MarshalAs(UnmanagedType.BStr)] string FontName);
        
        /// <summary>
        /// Area is an input in both this method and GetOverlayColor. The getter takes an Area and
        /// returns the Draw, crColor and Transparency values for it, so the caller chooses the area
        /// to read.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetOverlayColor([In()] int StreamID, [In()] int OverlayItem, [In()] int Area, [In()] int Draw, [In()] int crColor, [In()] int Transparency);
        
        /// <summary>
        /// The text lines cross as a SAFEARRAY of BSTR, so pass a string[]. The argument is ref, so
        /// the caller's variable must be assigned before the call, and the reference written back
        /// replaces the caller's array variable.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetGenericTextOverlayData([In()] int StreamID, [In()] int OverlayItem, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
        
        /// <summary>
        /// phBitmap and the aspect ratio are out, so the variables need no initial value.
        /// bShowOverlay is an int flag, not a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetCurrentImage([In()] int StreamID, out int phBitmap, out double dDesiredAspectRatio, [In()] int bShowOverlay);
        
        /// <summary>
        /// Position is given as percentages plus a zoom factor. GetVisibleRegion returns the same
        /// three values through out parameters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetVisibleRegion([In()] int StreamID, [In()] int PercentX, [In()] int PercentY, [In()] int ZoomFactor);
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetVisibleRegion([In()] int StreamID, out int PercentX, out int PercentY, out int ZoomFactor);
        
        /// <summary>
        /// XPos, YPos and Format are ref with In and Out, so C# requires them to be assigned before
        /// the call. Their values are sent to the native side and the results are copied back into
        /// the same variables.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetOverlayPosition([In()] int StreamID, [In()] int OverlayItem, [In()] [Out()] ref int XPos, [In()] [Out()] ref int YPos, [In()] [Out()] ref int Format);
        
        /// <summary>
        /// FontName is an in/out BSTR. The caller passes a string, which may be null, and receives
        /// the component's font name in the same variable along with its Height.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetOverlayFont([In()] int StreamID, [In()] int OverlayItem, [In()] [Out()] ref int Height, [In()] [Out()] [MarshalAs(UnmanagedType.BStr)] ref string FontName);
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetOverlayColor([In()] int StreamID, [In()] int OverlayItem, [In()] int Area, [In()] [Out()] ref int Draw, [In()] [Out()] ref int crColor, [In()] [Out()] ref int Transparency);
        
        /// <summary>
        /// Works like SetGenericTextOverlayData in reverse. The caller supplies an array variable,
        /// and the SAFEARRAY of BSTR written back by the native side replaces it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetGenericTextOverlayData([In()] int StreamID, [In()] int OverlayItem, [In()] [Out()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
        
        /// <summary>
        /// Has exactly the same parameters as GetCurrentImage but is a separate method with DispId
        /// 17 and its own vtable slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetCurrentImageFromStream([In()] int StreamID, out int phBitmap, out double dDesiredAspectRatio, [In()] int bShowOverlay);
    }
    
    /// <summary>
    /// COM interop does not lay out inherited members in a derived interface's vtable. Every member
    /// of IIntegralOverlayControl is therefore declared again here with new, in the same order and
    /// with the same DispIds, so that the base slots come first. The three added methods follow
    /// them.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("C4012AB8-F553-4884-8943-6CE79F075CBD")]
    [System.Runtime.InteropServices.TypeLibType((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IIntegralOverlayControl2 : IIntegralOverlayControl {
        
        /// <summary>
        /// This redeclared block must match the base interface member for member and in order,
        /// ending with GetCurrentImageFromStream. If the two lists drift apart, the slots of every
        /// method below move.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes SetOverlayEnabledFlags([In()] int StreamID, [In()] int newVal);
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes GetOverlayEnabledFlags([In()] int StreamID, out int pVal);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes SetOverlayPosition([In()] int StreamID, [In()] int OverlayItem, [In()] int XPos, [In()] int YPos, [In()] int Format);
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes SetOverlayFont([In()] int StreamID, [In()] int OverlayItem, [In()] int Height, [In()] [MarshalAs(UnmanagedType.BStr)] string FontName);
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes SetOverlayColor([In()] int StreamID, [In()] int OverlayItem, [In()] int Area, [In()] int Draw, [In()] int crColor, [In()] int Transparency);
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes SetGenericTextOverlayData([In()] int StreamID, [In()] int OverlayItem, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes GetCurrentImage([In()] int StreamID, out int phBitmap, out double dDesiredAspectRatio, [In()] int bShowOverlay);
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes SetVisibleRegion([In()] int StreamID, [In()] int PercentX, [In()] int PercentY, [In()] int ZoomFactor);
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes GetVisibleRegion([In()] int StreamID, out int PercentX, out int PercentY, out int ZoomFactor);
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes GetOverlayPosition([In()] int StreamID, [In()] int OverlayItem, [In()] [Out()] ref int XPos, [In()] [Out()] ref int YPos, [In()] [Out()] ref int Format);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes GetOverlayFont([In()] int StreamID, [In()] int OverlayItem, [In()] [Out()] ref int Height, [In()] [Out()] [MarshalAs(UnmanagedType.BStr)] ref string FontName);
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes GetOverlayColor([In()] int StreamID, [In()] int OverlayItem, [In()] int Area, [In()] [Out()] ref int Draw, [In()] [Out()] ref int crColor, [In()] [Out()] ref int Transparency);
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes GetGenericTextOverlayData([In()] int StreamID, [In()] int OverlayItem, [In()] [Out()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
        
        /// <summary>
        /// GetCurrentImageFromStream stays last among the redeclared members, as in the base. The
        /// methods with DispIds 14 to 16 therefore occupy the slots after it, whatever their
        /// DispIds.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new DSGSReturnCodes GetCurrentImageFromStream([In()] int StreamID, out int phBitmap, out double dDesiredAspectRatio, [In()] int bShowOverlay);
        
        /// <summary>
        /// The mask dimensions XBlocks and YBlocks are passed together with a SAFEARRAY of VT_I4,
        /// so pass an int array. Because the array is ref, the caller's variable must be assigned
        /// first and may be replaced when the call returns.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetMotionMask([In()] int StreamID, [In()] int XBlocks, [In()] int YBlocks, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref Array ppsaData);
        
        /// <summary>
        /// Both block counts and the array are in/out: all three must be assigned before the call,
        /// and the values the component returns overwrite them together.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes GetMotionMask([In()] int StreamID, [In()] [Out()] ref int XBlocks, [In()] [Out()] ref int YBlocks, [In()] [Out()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] ref Array ppsaData);
        
        /// <summary>
        /// This is the only overlay method without a stream id: it takes an InfoScreenType and a
        /// SAFEARRAY of BSTR text lines passed by ref, so supply a string[] that the callee may
        /// replace.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DSGSReturnCodes SetInfoScreenText([In()] InfoScreenType ScreenType, [In()] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref Array ppsabstrData);
    }
}
