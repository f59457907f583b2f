/*
 * Per-server record: a native handle, a status byte, the address, port and credentials, and
 * delegates for connect and disconnect.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct ServerBaseInfo
    {
        public IntPtr hServer;
        /// <summary>
        /// A raw byte, not DXSharp.DX4600.NetStatus, which shares the name but lives in another
        /// namespace and is int-based.
        /// </summary>
        public byte NetStatus;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string ServerAddress;
        public System.UInt16 ServerPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Username;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Password;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX8100Invoke.ConnectCallback ConnectCallback;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX8100Invoke.DisconnectCallback DisconnectCallback;
    }
}
