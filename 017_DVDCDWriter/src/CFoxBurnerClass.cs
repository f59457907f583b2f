/*
 * Managed face of the COM burner class. Each method is extern with InternalCall, so the runtime
 * forwards the call into the registered COM object instead of running managed code.
 * ComSourceInterfaces exposes the _ICDWriterEvents callbacks as the Progress and HasUserCancelled
 * events.
 */
namespace DVDCDWriter
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    [ComImport, Guid("6A0777F6-3E89-4105-BE5A-050F9CE5008F"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComSourceInterfaces(typeof(_ICDWriterEvents))]
    public class CFoxBurnerClass : ICDWriter, CFoxBurner, _ICDWriterEvents_Event
    {
        /// <summary>
        /// DispIds 3 to 11 mirror ICDWriter; 1 and 2 are taken by the event interface's Progress
        /// and HasUserCancelled.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern CDWriterReturnCodes AddFile([In, MarshalAs(UnmanagedType.BStr)] string InputFileName, [In, MarshalAs(UnmanagedType.BStr)] string DestFileName);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern CDWriterReturnCodes BurnCD([In] int Simulate);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern CDWriterReturnCodes SetRecorder([In, MarshalAs(UnmanagedType.BStr)] string Drive);
        /// <summary>
        /// Returns nothing itself; the free space comes back split across the two out integers.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetDiscFreeSpace(out int HighFreeSpace, out int LowFreeSpace);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern CDWriterReturnCodes AddFilesComplete();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Eject();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        public virtual extern void Cleanup();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern CDWriterReturnCodes AddDir([In, MarshalAs(UnmanagedType.BStr)] string InputDirName, [In, MarshalAs(UnmanagedType.BStr)] string DestDir, [In, MarshalAs(UnmanagedType.BStr)] string DestFileSpec, [In] int Recursive);
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern CDWriterReturnCodes CreateProject([In] ProjectType type);
        /// <summary>
        /// Subscribing hooks a sink to the COM object's callbacks, which then invoke the handlers
        /// with Step and PercentComplete.
        /// </summary>
        public virtual extern event _ICDWriterEvents_ProgressEventHandler Progress;
        public virtual extern event _ICDWriterEvents_HasUserCancelledEventHandler HasUserCancelled;
    }
}
