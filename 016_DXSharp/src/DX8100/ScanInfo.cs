/*
 * Scan request: an address, a ushort Start and End, a NAT flag marshaled as a 4-byte BOOL, and
 * delegates for each site found and for completion.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct ScanInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string ServerAddress;
        public ushort Start;
        public ushort End;
        [MarshalAs(UnmanagedType.Bool)]
        public bool ScanNAT;
        public DX8100Invoke.CompleteScanCallback CompleteScanCallback;
        public DX8100Invoke.FoundSiteCallBack FoundSiteCallBack;
    }
}
