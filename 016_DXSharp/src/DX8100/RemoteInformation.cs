/*
 * Device record with four fixed-size strings and three ports.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct RemoteInformation
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string ServerName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string IP;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string MACAddr;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string PackageVersion;
        /// <summary>
        /// Private fields still take part in sequential layout, so these three ushorts keep their
        /// place after PackageVersion even though outside code cannot read them.
        /// </summary>
        private ushort MainPort;
        private ushort UpgradePort;
        private ushort Port;
    }
}
