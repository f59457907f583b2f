/*
 * Dual COM interface of the burner, callable through its vtable or by DispId via IDispatch;
 * CFoxBurnerClass implements it with the same DispIds. Most methods report their outcome as a
 * CDWriterReturnCodes value, while Eject, Cleanup and GetDiscFreeSpace return void.
 */
namespace DVDCDWriter
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    /// <summary>
    /// Declaration order fixes the vtable slots of a ComImport interface, so reordering, inserting
    /// or removing members would make calls land on the wrong native method.
    /// </summary>
    [ComImport, Guid("F9CBD1B4-BFDF-4C5D-B408-5FB21316E07B"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICDWriter
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        CDWriterReturnCodes AddFile([In, MarshalAs(UnmanagedType.BStr)] string InputFileName, [In, MarshalAs(UnmanagedType.BStr)] string DestFileName);
        /// <summary>
        /// Simulate is an int, not a bool, and its meaning is decided by the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        CDWriterReturnCodes BurnCD([In] int Simulate);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        CDWriterReturnCodes SetRecorder([In, MarshalAs(UnmanagedType.BStr)] string Drive);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void GetDiscFreeSpace(out int HighFreeSpace, out int LowFreeSpace);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        CDWriterReturnCodes AddFilesComplete();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void Eject();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void Cleanup();
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        CDWriterReturnCodes AddDir([In, MarshalAs(UnmanagedType.BStr)] string InputDirName, [In, MarshalAs(UnmanagedType.BStr)] string DestDir, [In, MarshalAs(UnmanagedType.BStr)] string DestFileSpec, [In] int Recursive);
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        CDWriterReturnCodes CreateProject([In] ProjectType type);
    }
}
