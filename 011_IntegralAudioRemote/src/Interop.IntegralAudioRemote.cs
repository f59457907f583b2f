/*
 * Declares the managed bindings that let .NET code drive COM objects for an audio remote client
 * and an audio remote host, plus the event interface, status enum, callback delegate and sample
 * struct they exchange. The ComImport classes have no bodies: each extern InternalCall member is
 * routed by the runtime's COM interop to the object created from the class GUID, and the DispId
 * values tie members to dispatch slots. Client status changes come from the COM object as
 * OnStatusChange calls on an _IAudioRemoteClientEvents implementation, and the client sink helper
 * forwards them to a stored delegate. The host class combines the wave-format members of
 * IAudioRemoteHost with the streaming members of IAudioMonitor. Warning 1591, missing XML comments
 * on public members, is suppressed until the restore at the end.
 */
#pragma warning disable 1591

namespace IntegralAudioRemote
{

    /// <summary>
    /// Receives client status events from COM and hands them to managed code. FHidden keeps it out
    /// of type-library browsing, and ClassInterfaceType.None means COM sees only the implemented
    /// event interface, not a generated class interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IAudioRemoteClientEvents_SinkHelper : _IAudioRemoteClientEvents
    {
        /// <summary>
        /// The single handler called for each status event; null means nobody is listening.
        /// </summary>
        public _IAudioRemoteClientEvents_OnStatusChangeEventHandler m_OnStatusChangeDelegate;
        /// <summary>
        /// Starts at 0 in the constructor; nothing in this file assigns it any other value.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Passes the status straight to the stored delegate. With no delegate the call does
        /// nothing, so a status raised before a handler is stored is dropped.
        /// </summary>
        public void OnStatusChange(eAudioRemoteStatus status)
        {
            if (this.m_OnStatusChangeDelegate != null)
            {
                this.m_OnStatusChangeDelegate(status);
                return;
            }
        }
        /// <summary>
        /// Internal, so only code in this assembly can create a sink; both fields start empty.
        /// </summary>
        internal _IAudioRemoteClientEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnStatusChangeDelegate = null;
        }
    }

    /// <summary>
    /// Host-side counterpart of the client sink helper, with the same attributes; it declares no
    /// event methods of its own, only the cookie field.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IAudioRemoteHostEvents_SinkHelper : _IAudioRemoteHostEvents
    {
        public int m_dwCookie;
        
        internal _IAudioRemoteHostEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }

    /// <summary>
    /// New instances activate the COM class with this GUID. ComSourceInterfaces names
    /// _IAudioRemoteClientEvents as the outgoing interface, written as a list closed by two null
    /// characters.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ComSourceInterfaces("IntegralAudioRemote._IAudioRemoteClientEvents\0\0")]
    [System.Runtime.InteropServices.Guid("466E83FB-9B90-4E33-B5A0-CCB8F9C5DBE4")]
    public class CAudioRemoteClientClass : IAudioRemoteClient, CAudioRemoteClient, _IAudioRemoteClientEvents_Event
    {
        /// <summary>
        /// DispIds 1 through 10 here are the same as in IAudioRemoteClient, so a call reaches the
        /// same dispatch slot whether it goes through the class or through the interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Init();

        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Exit();

        /// <summary>
        /// Url is marshalled as a BSTR; port is an unsigned 16-bit value, so it ranges from 0 to
        /// 65535.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Open([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Url, [System.Runtime.InteropServices.In] ushort port);

        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Close();

        /// <summary>
        /// cnsStart is passed as a signed 64-bit integer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Start([System.Runtime.InteropServices.In] long cnsStart);

        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Stop();
        
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Pause();
        
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Resume();

        /// <summary>
        /// Takes frequency and bits per sample as two 32-bit integers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Init2([System.Runtime.InteropServices.In] int Frequency, [System.Runtime.InteropServices.In] int BitsPerSample);
        
        /// <summary>
        /// Same as Init2 plus a third integer, Format.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InitFormat([System.Runtime.InteropServices.In] int Frequency, [System.Runtime.InteropServices.In] int BitsPerSample, [System.Runtime.InteropServices.In] int Format);

        /// <summary>
        /// Adding or removing a handler is extern and carried out by COM interop; handlers have the
        /// signature of _IAudioRemoteClientEvents_OnStatusChangeEventHandler, one
        /// eAudioRemoteStatus argument.
        /// </summary>
        public virtual extern event _IAudioRemoteClientEvents_OnStatusChangeEventHandler OnStatusChange;
    }

    /// <summary>
    /// Activates the COM host class with this GUID and names _IAudioRemoteHostEvents as its event
    /// source; besides the wave-format members it implements all of IAudioMonitor.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.Guid("F19D5804-FA91-41D5-8AB7-7CA4C4F1D90B")]
    [System.Runtime.InteropServices.ComSourceInterfaces("IntegralAudioRemote._IAudioRemoteHostEvents\0\0")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CAudioRemoteHostClass : IAudioRemoteHost, CAudioRemoteHost, _IAudioRemoteHostEvents_Event, IAudioMonitor
    {
        /// <summary>
        /// The format comes back as a SAFEARRAY of VT_UI1, which the marshaller turns into a
        /// managed System.Array of bytes handed to the caller through the out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetWaveFormat([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_UI1)] out System.Array saWaveFmt);
        
        /// <summary>
        /// The inverse of GetWaveFormat: the managed byte array goes in as a SAFEARRAY of VT_UI1.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetWaveFormat([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_UI1)] System.Array saWaveFmt);
        
        /// <summary>
        /// This member and the ones below have no DispId here; they mirror IAudioMonitor, whose
        /// declarations carry DispIds 1 to 9.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Start();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Stop();
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StopWhenDone();
        
        /// <summary>
        /// The format bytes are passed by reference to their first byte, so a caller typically
        /// passes ref buffer[0] of a byte array together with the byte count in size; an empty
        /// array has no element 0 to pass.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Init([System.Runtime.InteropServices.In] ref System.Byte pWaveFormat, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.ComAliasName("IntegralAudioRemote.ULONG_PTR")] System.UInt32 size);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InitPCM([System.Runtime.InteropServices.In] int sampleRate, [System.Runtime.InteropServices.In] int BitsPerSample);
        
        /// <summary>
        /// The sample struct goes by reference, and the native side receives its address; the int
        /// result is the native return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int SendSample([System.Runtime.InteropServices.In] ref IntegralAudioRemote.tAudioStreamSample pData);
        
        /// <summary>
        /// The done flag is passed by reference as a 32-bit integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void IsDone([System.Runtime.InteropServices.In] ref System.Int32 pDone);
        
        /// <summary>
        /// Like SendSample, with an extra 64-bit sampleTime argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int SendSampleWithTime([System.Runtime.InteropServices.In] ref IntegralAudioRemote.tAudioStreamSample pData, [System.Runtime.InteropServices.In] long sampleTime);
        
        /// <summary>
        /// Like InitPCM, with a third integer, tag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InitFormatTag([System.Runtime.InteropServices.In] int sampleRate, [System.Runtime.InteropServices.In] int BitsPerSample, [System.Runtime.InteropServices.In] int tag);
    }

    /// <summary>
    /// FDual with FDispatchable lets clients call these members either through the vtable or
    /// through IDispatch using DispIds 1 to 9 in declaration order.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("E2ED0B68-89A6-4E6B-A195-91C087839799")]
    public interface IAudioMonitor
    {
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Start();

        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Stop();

        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void StopWhenDone();

        /// <summary>
        /// Same contract as the host class's Init: a reference to the first format byte plus a byte
        /// count.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Init([System.Runtime.InteropServices.In] ref System.Byte pWaveFormat, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.ComAliasName("IntegralAudioRemote.ULONG_PTR")] System.UInt32 size);

        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InitPCM([System.Runtime.InteropServices.In] int sampleRate, [System.Runtime.InteropServices.In] int BitsPerSample);

        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SendSample([System.Runtime.InteropServices.In] ref IntegralAudioRemote.tAudioStreamSample pData);

        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void IsDone([System.Runtime.InteropServices.In] ref System.Int32 pDone);

        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SendSampleWithTime([System.Runtime.InteropServices.In] ref IntegralAudioRemote.tAudioStreamSample pData, [System.Runtime.InteropServices.In] long sampleTime);

        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InitFormatTag([System.Runtime.InteropServices.In] int sampleRate, [System.Runtime.InteropServices.In] int BitsPerSample, [System.Runtime.InteropServices.In] int tag);
    }

    /// <summary>
    /// Dual dispatch interface for the client; its ten DispIds match the client class member for
    /// member.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("5C1756DA-8F82-4B59-99B0-FDF2F3BFDB2B")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IAudioRemoteClient
    {
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Init();

        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Exit();

        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Open([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Url, [System.Runtime.InteropServices.In] ushort port);

        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Close();

        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Start([System.Runtime.InteropServices.In] long cnsStart);

        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Stop();
        
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Pause();
        
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Resume();

        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Init2([System.Runtime.InteropServices.In] int Frequency, [System.Runtime.InteropServices.In] int BitsPerSample);
        
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InitFormat([System.Runtime.InteropServices.In] int Frequency, [System.Runtime.InteropServices.In] int BitsPerSample, [System.Runtime.InteropServices.In] int Format);
    }

    /// <summary>
    /// Declares only DispIds 3 and 4; the host class uses the same numbers for GetWaveFormat and
    /// SetWaveFormat.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("2F430CFE-30E5-4B9F-A4A2-FF6573464EEE")]
    public interface IAudioRemoteHost
    {
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetWaveFormat([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_UI1)] out System.Array saWaveFmt);
        
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetWaveFormat([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_UI1)] System.Array saWaveFmt);
    }

    /// <summary>
    /// Pure IDispatch interface, so the COM object raises events through IDispatch::Invoke, and
    /// DispId 1 is the one that reaches OnStatusChange.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("AB335888-71C8-4332-A075-1FEA95DB9829")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _IAudioRemoteClientEvents
    {
        /// <summary>
        /// Called with the new status each time it changes.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnStatusChange([System.Runtime.InteropServices.In] eAudioRemoteStatus status);
    }

    /// <summary>
    /// Every value is explicit, so the numbers stay fixed even if members are reordered; a raw
    /// integer outside 0 to 11 still converts to this int-based enum, just without a name.
    /// </summary>
    [System.Runtime.InteropServices.Guid("8753CE88-B51E-4483-B631-1E543F3CB885")]
    public enum eAudioRemoteStatus
    {
        /// <summary>
        /// As 0, CLOSED is also the default value of the enum type, for example in a freshly
        /// created field of this type.
        /// </summary>
        AudioStatus_CLOSED = 0,
        AudioStatus_STOP = 1,
        AudioStatus_PAUSE = 2,
        AudioStatus_PLAY = 3,
        AudioStatus_OPENING = 4,
        AudioStatus_ACQUIRINGLICENSE = 5,
        AudioStatus_INDIVIDUALIZING = 6,
        AudioStatus_STOPPING = 7,
        AudioStatus_READY = 8,
        AudioStatus_BUFFERING = 9,
        AudioStatus_LICENSEACQUIRED = 10,
        AudioStatus_INDIVIDUALIZED = 11,
    }
    
    /// <summary>
    /// ComVisible(false) keeps the delegate out of what COM sees; its one argument matches
    /// OnStatusChange, so the sink helper can call it directly.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAudioRemoteClientEvents_OnStatusChangeEventHandler([System.Runtime.InteropServices.In] eAudioRemoteStatus status);

    /// <summary>
    /// Sequential layout with Pack 4 keeps the fields in declaration order with no extra padding:
    /// two 4-byte integers make an 8-byte struct, with size at offset 0 and pBuffer at offset 4.
    /// </summary>
    [System.Runtime.InteropServices.Guid("B1A27BD9-92A4-4379-A64E-976D0638FF63")]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    public struct tAudioStreamSample
    {
        /// <summary>
        /// First field, at offset 0.
        /// </summary>
        public int size;
        /// <summary>
        /// Second field, declared as a 32-bit integer and placed at offset 4.
        /// </summary>
        public int pBuffer;
    }
}
#pragma warning restore 1591
