/*
 * Declares a dual COM interface through which managed code drives a native graph manager.
 * StreamAdd takes a provider object and returns a stream ID, which the per-stream methods then
 * take to render, paint, size, export or remove that stream. Each property's getter and setter
 * share one DispId.
 */
namespace DSGraphSupport {
    using System.Runtime.InteropServices;

    /// <summary>
    /// Without PreserveSig, each method's declared return value is the COM retval, and a failing
    /// HRESULT is raised as a COMException rather than returned.
    /// </summary>
    [ComImport()]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("73E50C3B-6F0A-40BA-A791-FB68DCD51E00")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)))]
    public interface IGenericGraphManager {

        [DispId(1)]
        DSGSReturnCodes StreamRender([In()] int StreamID, [In()] int hwndOwner);

        [DispId(2)]
        DSGSReturnCodes StreamUnrender([In()] int StreamID);

        [DispId(3)]
        DSGSReturnCodes StreamPaint([In()] int StreamID);

        [DispId(4)]
        DSGSReturnCodes SetWindowPos([In()] int StreamID, [In()] int cx, [In()] int cy, out int xborder, out int yborder);

        /// <summary>
        /// The stream ID returned here is the key for the per-stream calls, and the provider is
        /// passed as a raw IUnknown.
        /// </summary>
        [DispId(5)]
        DSGSReturnCodes StreamAdd([In()] [MarshalAs(UnmanagedType.IUnknown)] object provider, out int pStreamID);

        [DispId(6)]
        DSGSReturnCodes StreamRemove([In()] int StreamID);

        [DispId(7)]
        IncludedSamples SamplesIncluded {
            [DispId(7)]
            get;
            [DispId(7)]
            [param: In()]
            set;
        }

        [DispId(8)]
        int SkipFramePlayback {
            [DispId(8)]
            get;
            [DispId(8)]
            [param: In()]
            set;
        }

        [DispId(9)]
        DSGSReturnCodes StreamExport([In()] int StreamID);

        /// -Used modify export file location
        [DispId(10)]
        string bstrExportFileName {
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(10)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(11)]
        DSGSReturnCodes StreamSupportsCapability([In()] int StreamID, [In()] StreamCapability StreamCap, out int pSupported);

        [DispId(12)]
        DSGSReturnCodes UnexportAllStreams();

        [DispId(13)]
        StreamExportFormats ExportFormat {
            [DispId(13)]
            get;
            [DispId(13)]
            [param: In()]
            set;
        }
    }
}
