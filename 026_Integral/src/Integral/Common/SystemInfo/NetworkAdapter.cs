/*
 * Holds one adapter's IP configuration. NetworkProperties fills it from WMI and ApplySettings
 * reads it back. ipfs starts as a fresh IPFilteringSettings.
 */
using System;

namespace Integral.Common.SystemInfo
{
    public class NetworkAdapter
    {
        public string Name;
        public string IPAddress;
        public string MacAddress;
        public string WINSServer;
        public string SubnetMask;
        public string Gateway;
        public string DNS;
        public bool bDHCP;
        public string CLSID;
        [CLSCompliant(false)]
        public uint Index;
        public bool MacAddressSpoofed;
        public IPFilteringSettings ipfs = new IPFilteringSettings();
    }
}
