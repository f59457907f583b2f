/*
 * Connection report: the connect and login results, the address in a 256-character buffer, a
 * 16-bit port, the username and a protocol mode.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct ConnectInfo
    {
        public ConnectResult ConnectResult;
        public LoginResult LoginResult;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string ServerAddress;
        public ushort ServerPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Username;
        public int ProtocolMode;
    }
}
