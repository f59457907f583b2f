using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Management;
using System.Data.Sql;
using System.Data;
using System.Runtime.InteropServices;
using System.Linq;

using Integral.ErrorHandler;

namespace Integral.Common.Net
{
	/// <summary>
	/// 
	/// This class contains utility functions that help with obtaining information about the local system and managing it's network 
	/// configuration.
	/// 
	/// When using these functions you should always use the DnsResolve functions rather than the built-in functions located in 
	/// System.Net.Dns because the MS ones can hang by trying to connect to an active directory or WINS server to resolve the 
	/// request.
	/// 
	/// </summary>
	public static class NetworkUtility
	{
		// Caches local host entry
		static readonly IPHostEntry _localHostEnty = Dns.GetHostEntry(string.Empty);
		/// <summary>
		/// SQL Server Browser answers on this UDP port; LocateSystems(int) broadcasts to it.
		/// </summary>
		public const int SSRP_UDP_PORT = 1434;          //UDP port for SQL Server Resolution Protocol (SSRP)
		public const int DEFAULT_TIMEOUT = 3000;
		/// <summary>
		/// Compared with ==, so the match is exact and case-sensitive; the enumerator path trims
		/// the name first.
		/// </summary>
		public const string INSTANCE_NAME = "DS_MSSQLSERVER"; 	//we're looking for the default instance name
		/// <summary>
		/// IPEnabled filters out adapters that have no TCP/IP binding, so every result row carries
		/// IPAddress and IPSubnet arrays.
		/// </summary>
		private const string WMI_NETWORK_INTERFACE_QUERY = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled='TRUE'";

        [DllImport("Iphlpapi.dll", EntryPoint = "SendARP", SetLastError = true)]
        static extern uint SendARP(uint DestIP, uint SrcIP, ref uint pMacAddr, ref uint PhyAddrLen);
        #region Subnet Helper Functions
        private static int GetNeworkAddressBitCount(string pSubnetMask)
		{
			IPAddress snMask = IPAddress.Parse(pSubnetMask);
			long ipAddress = IPtoLong(snMask);

			long msb = 0x80000000;
			int bitCnt = 0;
			for (int i = 31; i >= 0; i--)
			{
				if ((ipAddress & msb) != msb)
					break;

				bitCnt++;
				msb = msb >> 1;
			}

			return bitCnt;
		}

		private static long IPtoLong(IPAddress pIPAddress)
		{
			byte[] bIP = pIPAddress.GetAddressBytes();
			long lIP = 0;

			for (int i = 0; i <= 3; i++)
			{
				lIP = lIP | (Convert.ToInt64(bIP[i]) << ((3 - i) * 8));
			}

			return lIP;
		}
		/// <summary>
		/// This function takes an IP Address and Subnet Mask to calculate the address range
		/// </summary>
		/// <param name="pIPAddress"></param>
		/// <param name="pSubnetMask"></param>
		/// <returns></returns>
		public static IPAddressRange GetIPAddressRange(string pIPAddress, string pSubnetMask)
		{
			IPAddressRange ipRange = new IPAddressRange();

			IPAddress ip = IPAddress.Parse(pIPAddress);
			int bits = GetNeworkAddressBitCount(pSubnetMask);

			// The shift is done on a ulong so that 32 bits yields a 0xFFFFFFFF mask; for 24 bits,
			// 0xFF inverted gives 0xFFFFFF00, and 0 bits gives 0.
			uint mask = ~(uint)(0xFFFFFFFFUL >> bits);

			// Convert the mask object to an array
			if (ip != null)
			{
				byte[] ipAdressBytes = ip.GetAddressBytes();
                // GetBytes returns host byte order; on little-endian hosts the reverse puts the
                // high byte first, matching GetAddressBytes, e.g. 0xFFFFFF00 becomes
                // 255,255,255,0.
                byte[] subnetMaskBytes = System.Linq.Enumerable.ToArray(BitConverter.GetBytes(mask).Reverse());
				byte[] networkAddress = new byte[ipAdressBytes.Length];
				byte[] broadcastAddress = new byte[ipAdressBytes.Length];

				// The loop runs over the address length while the mask has four bytes, so
				// pIPAddress must be IPv4.
				for (int i = 0; i < ipAdressBytes.Length; i++)
				{
					networkAddress[i] = (byte)(ipAdressBytes[i] & (subnetMaskBytes[i]));
					broadcastAddress[i] = (byte)(ipAdressBytes[i] | ~(subnetMaskBytes[i]));
				}

				// Using the IPAddress class
				ipRange.StartingIPAddress = new IPAddress(networkAddress);
				ipRange.EndingIPAddress = new IPAddress(broadcastAddress);
			}

			return ipRange;
		}
		#endregion
		#region Network Location Functions
		/// <summary>
		/// This function locates local Digital Sentry systems that were setup with defualt instance names.
		/// This function will look for Digital Sentry SQL servers on the local subnet.
		/// </summary>
		/// <returns></returns>
		public static List<NetworkSystem> LocateSystems()
		{
			// The parameterless overload uses the SQL data source enumerator, not the UDP
			// broadcast below.
			return LocateSystemsUsingSqlDataSource();
		}
		/// <summary>
		/// This function locates local Digital Sentry systems that were setup with defualt instance names.
		/// This function will look for Digital Sentry SQL servers on the local subnet.
		/// </summary>
		/// <param name="pTimeOut"></param>
		/// <returns></returns>
		public static List<NetworkSystem> LocateSystems(int pTimeOut)
		{
			// Sends one broadcast and collects replies until a receive fails. The receive timeout
			// raises an exception, which the empty catch absorbs, so a timeout is how this loop
			// normally ends.
			Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			client.EnableBroadcast = true;
			client.ReceiveTimeout = pTimeOut;

			IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Broadcast, SSRP_UDP_PORT);

			// SQL Broadcast query containing DAC info (2)
			Byte[] sendBuf = new Byte[] { 0x02 };
			client.SendTo(sendBuf, ipEndpoint);

			List<NetworkSystem> systems = new List<NetworkSystem>();
			Byte[] receiveBuf = new Byte[1024];

			int nBytes;

			// Process the response buffer containing all SQL servers on the network.  We need to
			// process the buffer as a string rather than a byte array to make my life easier.
			// Each instance that is found is delmited by a semi-colon.  This is how we distinguish the 
			// instances to parse it.

			try
			{
				do
				{
					nBytes = client.Receive(receiveBuf);
					// Reply layout: byte 0 is the response type, bytes 1-2 the text length in host
					// byte order, and the text starts at offset 3. A declared length past the
					// 1024-byte buffer throws and ends the scan like a timeout.
					string instances = Encoding.ASCII.GetString(receiveBuf, 3, BitConverter.ToInt16(receiveBuf, 1));
					string[] parts = instances.Split(';');

					// Now parse the delimited string
					NetworkSystem netSystem = new NetworkSystem();
					// Fields come as name;value pairs, hence the step of two.
					for (int i = 0; i < parts.Length; i += 2)
					{
						if (parts[i].Length == 0)
						{
							// An empty part separates instances
							if (netSystem.InstanceName == INSTANCE_NAME)
								systems.Add(netSystem);
							netSystem = new NetworkSystem();
							// Together with the loop's += 2, this advances one field past the
							// empty separator so that pairing restarts on the next name. Example:
							// "ServerName;A;InstanceName;B;;ServerName;..." has the separator at
							// index 4, so the next name is read at 5.
							i--;
							continue;
						}
						switch (parts[i].ToLower())
						{
							case "servername":
								netSystem.ServerName = parts[i + 1];
								// Takes the first resolved address, which may be IPv6. A
								// resolution failure throws into the outer catch and drops every
								// later reply.
								netSystem.IP = Dns.GetHostAddresses(netSystem.ServerName)[0].ToString();
								break;
							case "instancename":
								netSystem.InstanceName = parts[i + 1];
								break;
						}
					}
					// If we found a default instance add it to the list
					if (netSystem.InstanceName == INSTANCE_NAME)
					{
						systems.Add(netSystem);
					}
				} while (nBytes != 0);
			}
			catch (System.Exception)
			{
				// It seemes to do this on purpose
			}
			finally
			{
				// Runs on the timeout exception as well, so the socket is always released.
				client.Close();
			}
			return systems;
		}
		/// <summary>
		/// This function locates local Digital Sentry systems that were setup with defualt instance names.
		/// This function will look find all local instances of SQL instances that have un-encrypted connections.
		/// </summary>
		/// <returns></returns>
		public static List<NetworkSystem> LocateSystemsUsingSqlDataSource()
		{
			List<NetworkSystem> systems = new List<NetworkSystem>();

			try
			{
				SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
				DataTable table = instance.GetDataSources();
				// Column 0 holds the server name and column 1 the instance name. The instance name
				// is trimmed only for the comparison and is stored as returned.
				foreach (DataRow row in table.Rows)
				{
					if (row[1].ToString().Trim() == INSTANCE_NAME)
					{
						NetworkSystem networkSystem = new NetworkSystem { ServerName = row[0].ToString(), InstanceName = row[1].ToString() };

						try
						{
							// A server whose name cannot be resolved is logged and left out. One
							// that resolves with no IPv4 address is still added, with IP left
							// null.
							IPAddress[] addressList = Dns.GetHostAddresses(networkSystem.ServerName);
							if (addressList.Length > 0)
							{
								// Matching the enum name "InterNetwork" keeps only IPv4 addresses.
								List<IPAddress> localIPs = addressList.Where(x => x.AddressFamily.ToString() == "InterNetwork").ToList();
								if (localIPs.Count > 0)
									networkSystem.IP = localIPs[0].ToString();
							}
							systems.Add(networkSystem);
						}
						catch (Exception ex)
						{
							EventLogger.DefaultLogger.WriteEntry(ex, "Error : Unable to get the IP address for " + networkSystem.ServerName, System.Diagnostics.EventLogEntryType.Warning);
						}
					}
				}
			}
			catch (System.Exception)
			{
				// Enumerator failures propagate to the caller, unlike per-server DNS failures,
				// which are only logged.
				throw;
			}
			return systems;
		}
		#endregion
		#region My Network Helper Functions
		/// <summary>
		/// This is the default method used to retrieve the host ip address.  It is unreliable if there is more than
		/// 1 way of getting to the host by IP address.
		/// </summary>
		public static string MyIPAddress
		{
			get
			{
				IPAddress ipAddress = NetworkUtility.DnsResolve(string.Empty);
				return ipAddress.ToString();
			}
		}
		/// <summary>
		/// This function is more accurate way to retrive the IP address to a host then MyIPAddress and should be used instead in most cases.
		/// </summary>
		/// <param name="endPoint"></param>
		/// <returns></returns>
		public static IPAddress GetLocalAddress(IPEndPoint endPoint)
		{
			return GetLocalAddress(endPoint, DEFAULT_TIMEOUT);
		}
		/// <summary>
		/// This function is more accurate way to retrive the IP address to a host then MyIPAddress and should be used instead in most cases.
		/// </summary>
		/// <param name="endPoint"></param>
		/// <param name="timeout"></param>
		/// <returns></returns>
		public static IPAddress GetLocalAddress(IPEndPoint endPoint, int timeout)
		{
			try
			{
				// Port 0 lets the OS pick an ephemeral port. The local address it binds for the
				// route to endPoint is the value returned.
				using (TcpClient client = new TcpClient(new IPEndPoint(IPAddress.Any, 0)))
				{
					// These limits cover send and receive; Connect itself waits for the system
					// connect timeout.
					client.ReceiveTimeout = timeout;
					client.SendTimeout = timeout;

					client.Connect(endPoint);

					if (client.Connected)
					{
						IPEndPoint localEndPoint = client.Client.LocalEndPoint as IPEndPoint ;
						if (localEndPoint != null)
						{
							// ignore loopback addess
							if (!IPAddress.IsLoopback(localEndPoint.Address) )
							{
								return localEndPoint.Address;
							}
						}
					}
				}
			}
			catch (System.Exception)
			{ }
			// A refused or timed-out connection, or a loopback local end point, falls back to the
			// DNS-based local address.
			return NetworkUtility.DnsResolve(string.Empty);
		}

		/// <summary>
		/// Returns each non-empty mask once, in adapter order.
		/// </summary>
		public static List<string> GetLocalSubnetMasks()
		{
			string query = WMI_NETWORK_INTERFACE_QUERY;
			ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
			ManagementObjectCollection results = searcher.Get();

			List<string> subnetMasks = new List<string>();
			foreach (ManagementObject adapter in results)
			{
				string[] local_subnetMasks = (string[])adapter["IPSubnet"];
				foreach (string subnetMask in local_subnetMasks)
				{
					// If this Subnet Mask does not already exist in the saveable list then add it
					if ((!string.IsNullOrEmpty(subnetMask)) && (!subnetMasks.Contains(subnetMask)))
						subnetMasks.Add(subnetMask);
				}
			}
			return subnetMasks;
		}

		/// <summary>
		/// Keyed by subnet mask, so adapters sharing a mask produce one entry. With
		/// pUniqueSubnetOnly the first address seen wins; otherwise the last one overwrites it.
		/// </summary>
		public static Dictionary<string, string> GetLocalIPAddressSubnetInfo(bool pUniqueSubnetOnly)
		{
			string query = WMI_NETWORK_INTERFACE_QUERY;
			ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
			ManagementObjectCollection results = searcher.Get();

			Dictionary<string, string> ipSubnet = new Dictionary<string, string>();
			foreach (ManagementObject adapter in results)
			{
				string[] ipAddresses = (string[])adapter["IPAddress"];
				string[] ipSubnets = (string[])adapter["IPSubnet"];

				// IPAddress and IPSubnet are parallel arrays: IPSubnet[i] is the mask of
				// IPAddress[i].
				for (int i = 0; i < ipAddresses.Length; i++)
				{
					if (pUniqueSubnetOnly)
					{
						// If this Subnet Mask does not already exist in the saveable list then add it
						if (!string.IsNullOrEmpty(ipAddresses[i]) &&
							(!string.IsNullOrEmpty(ipSubnets[i])) &&
							(!ipSubnet.ContainsKey(ipSubnets[i])))
						{
							ipSubnet.Add(ipSubnets[i], ipAddresses[i]);
						}
					}
					else if (!string.IsNullOrEmpty(ipAddresses[i]) && (!string.IsNullOrEmpty(ipSubnets[i])))
					{
						ipSubnet[ipSubnets[i]] = ipAddresses[i];
					}
				}
			}
			return ipSubnet;
		}

		public static List<string> GetLocalIPAddresses()
		{
			string query = WMI_NETWORK_INTERFACE_QUERY;
			ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
			ManagementObjectCollection results = searcher.Get();

			List<string> ipAddresses = new List<string>();
			foreach (ManagementObject adapter in results)
			{
				string[] local_ipAddresses = (string[])adapter["IPAddress"];
				foreach (string ip in local_ipAddresses)
				{
					// If this IP Address does not already exist in the list then add it
					if ((!string.IsNullOrEmpty(ip)) && (!ipAddresses.Contains(ip)))
						ipAddresses.Add(ip);
				}
			}
			return ipAddresses;
		}
		#endregion
		#region Hostname Resolution Functions
		/// <summary>
		/// Function that attempts to bypass network look ups when using an IP address and provides a default on a failure.
		/// </summary>
		/// <param name="hostNameOrAddress">host name or ip address to resolve</param>
		/// <returns></returns>
		public static IPAddress DnsResolve(string hostNameOrAddress)
		{
			// to provide backwards compatibility to the original version
			// we need to return a IPAddress for the original hostName
			// so the changes have to be contained here

			// try and parse the host and name and if it works know you have the address
			// we want this so dns name resolution is not performed
			IPAddress address;
			// An address literal returns at once without any DNS traffic.
			if (IPAddress.TryParse(hostNameOrAddress, out address))
				return address;

			string hostName;

			if (DnsResolve(hostNameOrAddress, out address, out hostName))
				return address;

			// the following handles the terrible mess that we have at the
			// moment with regards to naming, rather than reworking the
			// naming we will handle odd cases here for the moment
			try
			{
				// Reached only when the lookup threw. Local names then map to loopback.
				if (string.Compare(hostNameOrAddress, "localhost", true) == 0)
					return IPAddress.Loopback;
				if (string.Compare(hostNameOrAddress, Environment.GetEnvironmentVariable("COMPUTERNAME"), true) == 0)
					return IPAddress.Loopback;
			}
			catch
			{ }

			// rather than return null we return an empty address as this might be intentional
			// and it sufficiently matches the functionality of the orginal function when
			// the name cannot be resolved
			return IPAddress.None;
		}

		/// <summary>
		/// Workhorse function designed to resolve address and host information
		/// </summary>
		/// <param name="hostNameOrAddress">host or ip address to resolve</param>
		/// <param name="address">out parameter of resolved name, loopback IP is returned if hostNameOrAddress is null</param>
		/// <param name="hostName">out parameter of host name if any</param>
		/// <returns>true or false depending on whether the name could be resolved in a timely manner</returns>
		public static bool DnsResolve(string hostNameOrAddress, out IPAddress address, out string hostName)
		{
			// initialise the out parameters
			address = IPAddress.None;
			hostName = null;

			IPHostEntry iphe = null;
			try
			{
				// test whether the host or name is in fact an IP address
				// rather than a symbolic name.  If it is do not perform any
				// name resolution
				if (IPAddress.TryParse(hostNameOrAddress, out address))
				{
					try
					{
						// The reverse lookup only fills hostName; if it fails, the literal address
						// is still returned as success.
						iphe = Dns.GetHostEntry(address);
						hostName = iphe.HostName;
					}
					catch
					{
						hostName = "";
					}
					return true;
				}

				// next check that we do not have localhost as a name or address
				// because on some machines name resolution with localhost will fail
				// so avoid any name resolution when localhost is used
				if (!string.IsNullOrEmpty(hostNameOrAddress) && string.Compare(hostNameOrAddress.Trim().ToLower(), "localhost") == 0)
				{
					// An empty name makes GetHostEntry return the local host entry.
					hostNameOrAddress = string.Empty;
				}

				iphe = Dns.GetHostEntry(hostNameOrAddress);
				hostName = iphe.HostName;

				// fill in the address
				foreach (IPAddress a in iphe.AddressList)
				{
					// ignore the loopback address
					if (!IPAddress.IsLoopback(a) && a.AddressFamily == AddressFamily.InterNetwork)
					{
						address = a;
						return true;
					}
				}
				// could not find an address other than the loopback
				address = IPAddress.Loopback;
				return true;
			}
			catch
			{ }
			return false;
		}
		#endregion
		#region Local Address/Machine Validation Functions
		/// <summary>
		/// Checks if a hostname is a local address of this machine
		/// </summary>
		/// <param name="hostname">hostname or IPv4/IPv6 address</param>
		/// <returns>True if the hostname is a local address of this machine</returns>
		public static bool IsLocalAddress(string ipOrHostname)
		{
			// An unresolvable name becomes IPAddress.None, which matches no local address, so the
			// result is false.
			IPAddress addr = NetworkUtility.DnsResolve(ipOrHostname);

			return NetworkUtility.IsLocalAddress(addr);
		}
		/// <summary>
		/// Checks if IP Address is a local address of this machine
		/// </summary>
		/// <param name="hostname"></param>
		/// <returns></returns>
		public static bool IsLocalAddress(IPAddress addr)
		{
			// if it is a loopback return true
			if (IPAddress.IsLoopback(addr))
				return true;

			// The entry is captured when the class is first used; addresses added later are not
			// matched.
			foreach (IPAddress a in _localHostEnty.AddressList)
			{
				// ignore loopback addresses that was already tested above
				if (!IPAddress.IsLoopback(a) && (a.AddressFamily == addr.AddressFamily))
				{
					if (a.Equals(addr))
						// if matching local address found return true
						return true;
				}
			}

			// no matching local address found so return false
			return false;
		}
		#endregion
		#region ARP Functions
		public static string GetMacAddress(string ip)
		{
			uint error_code = 0;
			// The error code is discarded; any failure shows only as an empty string.
			return SendArp(ip, true, ref error_code);
		}

        private static string SendArp(string ipAddress, bool b_verbose, ref uint error_code)
        {
            try
            {
                uint DestIP;
                uint SrcIP;
                uint[] MacAddr = new uint[2];
                uint MacAddrLEN;
                byte[] btMac = new byte[6];
                string macAddr;

                DestIP = BitConverter.ToUInt32(IPAddress.Parse(ipAddress).GetAddressBytes(), 0);

                SrcIP = 0;
                MacAddr[0] = 0xFF;
                MacAddr[1] = 0xFF;
                // Six bytes for an Ethernet address; the two uints give eight bytes of room.
                MacAddrLEN = 6;

                error_code = SendARP(DestIP, SrcIP, ref MacAddr[0], ref MacAddrLEN);

                if (error_code != 0)
                {
                    return string.Empty;
                }

                // Unpacks little-endian: MacAddr[0] holds bytes 0-3 and the low half of MacAddr[1]
                // holds bytes 4-5. Example: 0x3C2B1A00 and 0x5E4D give 00:1A:2B:3C:4D:5E.
                btMac[3] = (byte)((MacAddr[0] & 0xFF000000) >> 24);
                btMac[2] = (byte)((MacAddr[0] & 0x00FF0000) >> 16);
                btMac[1] = (byte)((MacAddr[0] & 0x0000FF00) >> 8);
                btMac[0] = (byte)((MacAddr[0] & 0x000000FF));
                btMac[5] = (byte)((MacAddr[1] & 0x0000FF00) >> 8);
                btMac[4] = (byte)((MacAddr[1] & 0x000000FF));

                macAddr = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                        btMac[0], btMac[1], btMac[2], btMac[3], btMac[4], btMac[5]);

                return macAddr;
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }
		#endregion

	}
}
