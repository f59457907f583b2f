/*
 * Connection request: the address, port and credentials, plus three delegates the native side
 * calls on connect, on disconnect and for notifications.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    public struct ServerConnectInfo
    {
        /// <summary>
        /// ByValTStr with 64 writes a fixed inline buffer that ends with a terminator, so at most
        /// 63 characters survive and longer text is cut off; the 32-character Username and Password
        /// fields keep at most 31.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string ServerAddress;
        public Int32 ServerPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Username;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Password;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.ConnectCallback ConnectCallback;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.DisconnectCallback DisconnectCallback;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.NotifyCallback NotifyCallback;
    }
}
