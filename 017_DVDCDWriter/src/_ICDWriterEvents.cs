/*
 * Callback contract the burner raises on its client, plus the delegate types that let those
 * callbacks surface as .NET events on CFoxBurnerClass.
 */
namespace DVDCDWriter
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("8B1F211C-83DC-46C6-8977-627586EDE3A8"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ICDWriterEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void Progress([In] int Step, [In] int PercentComplete);
        /// <summary>
        /// The client writes Cancel to report whether the user cancelled; the sink helper passes 0
        /// when no handler is attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void HasUserCancelled(out int Cancel);
    }

    [ComVisible(false)]
    public delegate void _ICDWriterEvents_ProgressEventHandler([In] int Step, [In] int PercentComplete);

    [ComVisible(false)]
    public delegate void _ICDWriterEvents_HasUserCancelledEventHandler(out int Cancel);
}
