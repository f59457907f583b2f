/*
 * Holds the settings for one configured system (names, login, refresh interval, id and a TCP/IP
 * address), each in a private field behind a property. The constructor fills defaults, and the
 * address setter stores only values that modGlobals.IPAddressIsValid approves. ToString returns
 * the system name so lists display that.
 */
using System.Runtime.InteropServices;

namespace dsServersFile
{
	/// <summary>
	/// COM clients create this class by this ProgId string.
	/// </summary>
	[ProgId("dsiSystem_NET.dsiSystem")]
    public class dsiSystem
    {

        private string msSystemName;
        private string msNetworkName;
        private bool mbAutoConnect;
        private short miRefreshInterval;
        /// <summary>
        /// User id and password start as null, since the constructor does not set them.
        /// </summary>
        private string msUserID;
        private string msPassword;
        private short miSystemID;
        private string msTCPIP;

        public dsiSystem()
        {
            Class_Initialize_Renamed();
        }

        public short SystemID
        {
            set
            {
                miSystemID = value;
            }
            get
            {
                return miSystemID;
            }
        }

        public string Password
        {
            set
            {
                msPassword = value;
            }
            get
            {
                return msPassword;
            }
        }

        public string UserId
        {
            set
            {
                msUserID = value;
            }
            get
            {
                return msUserID;
            }
        }

        public short RefreshInterval
        {
            set
            {
                miRefreshInterval = value;
            }
            get
            {
                return miRefreshInterval;
            }
        }

        public bool AutoConnect
        {
            set
            {
                mbAutoConnect = value;
            }
            get
            {
                return mbAutoConnect;
            }
        }

        public string NetworkName
        {
            set
            {
                msNetworkName = value;
            }
            get
            {
                return msNetworkName;
            }
        }

        public string SystemName
        {
            set
            {
                msSystemName = value;
            }
            get
            {
                return msSystemName;
            }
        }

        public string TCPIPAddress
        {
            get
            {
                return msTCPIP;
            }
            set
            {
                bool valid;
                // value is passed by ref, so the check can alter it before it is stored.
                valid = modGlobals.IPAddressIsValid(ref value);
                // An invalid address leaves the previous one in place, with no error raised.
                if (valid)
                {
                    msTCPIP = value;
                }
            }
        }

        private void Class_Initialize_Renamed()
        {
            SystemName = "";
            NetworkName = "";
            AutoConnect = false;
            RefreshInterval = 20;
            SystemID = 0;
            // Writes the field directly rather than through TCPIPAddress, so the empty default
            // skips the address check.
            msTCPIP = "";
        }

        public override string ToString()
        {
            // Returning SystemName lets list and combo boxes that call ToString show each system
            // by name.
            return SystemName;
        }

    }
}
