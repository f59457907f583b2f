/*
 * Makes a COM coclass usable from managed code: constructing CBandwidthControlClass creates the
 * COM object registered under the Guid, and the runtime forwards each extern method to that
 * object, so none of them has a managed body. Values come back through out parameters, and string
 * keys are passed as BSTRs.
 */
namespace DSGraphSupport
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("2337B898-E4B5-4B3E-B53A-CF36F7BD5058"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
public class CBandwidthControlClass : IBandwidthControl2, CBandwidthControl
{
    [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void SetBandwidth([In] int bandwidthValue);
    [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void GetBandwidth(out int bandwidthValue);
    [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void GetDataReceived(out ulong value);
    [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void AddDataReceived([In] ulong value);
    [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void AddThrottleExemption([In, MarshalAs(UnmanagedType.BStr)] string Key);
    [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void RemoveThrottleExemption([In, MarshalAs(UnmanagedType.BStr)] string Key);
    /// <summary>
    /// The result is an int rather than a bool, so callers must compare it numerically.
    /// </summary>
    [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern int IsThrottleExempt([In, MarshalAs(UnmanagedType.BStr)] string Key);
    [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern int IsStreamExempt([In, MarshalAs(UnmanagedType.IUnknown)] object pSourceStream);
}
}
