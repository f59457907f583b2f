/*
 * Event subscription: a RequestType array of exactly 32 bytes and the delegate that receives
 * events.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct RemoteEventFilter
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] RequestType;
        public DX8100Invoke.RemoteEventCallback RemoteEventCallback;
    }
}
