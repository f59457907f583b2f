/*
 * Reads and changes the machine's network and identity settings through WMI and the registry. Both
 * adapter readers copy each Win32_NetworkAdapterConfiguration instance into a NetworkAdapter,
 * keeping only the first entry of each multi-valued address property. They then call
 * IsMACAddressSpoofed, which sets the adapter's spoofing flag from the registry. ApplySettings
 * matches an array of such adapters to the IP-enabled instances by position and writes the values
 * back. The computer name, user and workgroup members query Win32_ComputerSystem afresh on each
 * call, and the password change runs the net command in a separate process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.ServiceProcess;
using System.Text;
using Microsoft.Win32;

namespace Integral.Common.SystemInfo
{
    public class NetworkProperties
    {
        internal NetworkProperties() { }

        /// <summary>
        /// Returns Array of Network Adapters in the system.
        /// Returns an empty array if it doesn't find any
        /// </summary>
        public NetworkAdapter[] Adapters
        {
            get
            {
                return GetNetworkAdapters(true);
            }
        }

        /// <summary>
        /// Returns Array of Network Adapters in the system.
        /// Returns an empty array if it doesn't find any
        /// </summary>
        public NetworkAdapter[] AllAdapters
        {
            get
            {
                return GetAllNetworkAdapters();
            }
        }

        /// <summary>
        /// Returns Array of Network Adapters in the system.
        /// Returns an empty array if it doesn't find any
        /// </summary>
        /// <param name="onlyEnabled">Show Adapters which are enabled</param>
        public NetworkAdapter[] GetNetworkAdapters(bool onlyEnabled)
        {
            // Builds one NetworkAdapter per configuration instance, in WMI enumeration order. When
            // onlyEnabled is true, instances whose IPEnabled is false are skipped. Unlike
            // GetAllNetworkAdapters, this method casts DHCPEnabled, SettingID and Index without
            // null checks, so a null in any of them throws out of the method. It returns an empty
            // array when there are no instances.
            List<NetworkAdapter> adapterList = new List<NetworkAdapter>();

            ManagementClass manageClass = new ManagementClass("Win32_NetworkAdapterConfiguration"); 
            ManagementObjectCollection manageObjCol = manageClass.GetInstances(); 

            if (manageObjCol != null ) 
                foreach (ManagementObject obj in manageObjCol)
                {
                    // Filters on IPEnabled only when onlyEnabled is true; with false, every
                    // instance is kept, including those without IP bound.
                    if ((bool)obj["IPEnabled"] || !onlyEnabled)
                    {
                        NetworkAdapter adapter = new NetworkAdapter();
                        adapter.Name = (string) obj["Caption"];
						try
						{
							// Exceptions from these two reads are swallowed, so a failed cast
							// leaves MacAddress or WINSServer null and the other fields are still
							// filled.
							adapter.MacAddress = (string) obj["MACAddress"];
							adapter.WINSServer = (string) obj["WINSPrimaryServer"];
						}
						catch (Exception) { }
						
						string[] temparray = (string[]) obj["IPAddress"]; 
                        if (temparray != null) 
                            adapter.IPAddress = temparray[0];

                        temparray = (string[]) obj["IPSubnet"]; 
                        if (temparray != null) 
                            adapter.SubnetMask = temparray[0];

                        temparray = (string[]) obj["DefaultIPGateway"]; 
                        if (temparray != null) 
                            adapter.Gateway = temparray[0];

                        temparray = (string[]) obj["DNSServerSearchOrder"]; 
                        if (temparray != null) 
                            adapter.DNS = temparray[0];
                
                        // Index is later formatted as four digits by IsMACAddressSpoofed to find
                        // the adapter's registry key, so it must be set before that call.
                        adapter.bDHCP = (bool) obj["DHCPEnabled"];
                        adapter.CLSID = (string) obj["SettingID"];
                        adapter.Index = (uint) obj["Index"];
						// The bool result is discarded; the call matters for the MacAddressSpoofed
						// flag it sets on the adapter. It needs CLSID and Index to be set first.
						IsMACAddressSpoofed(adapter);

                        if (obj["IPFilterSecurityEnabled"] != null) adapter.ipfs.IPFilterSecurityEnabled = (bool)obj["IPFilterSecurityEnabled"];

                        // Null WMI arrays become empty lists here, so all three port lists are
                        // always non-null. ApplySettings relies on that when it reads their Count
                        // and copies them.
                        adapter.ipfs.TCPports = new System.Collections.ArrayList();
                        string[] permitted = (string[])obj["IPSecPermitTCPPorts"] ?? new string[0];
                        for (int i = 0; i < permitted.Length; i++)
                        {
                            string port = permitted[i];
                            adapter.ipfs.TCPports.Add(port);
                        }
                        
                        adapter.ipfs.UDPports = new System.Collections.ArrayList();
                        permitted = (string[])obj["IPSecPermitUDPPorts"] ?? new string[0];
                        for (int i = 0; i < permitted.Length; i++)
                        {
                            string port = permitted[i];
                            adapter.ipfs.UDPports.Add(port);
                        }

                        adapter.ipfs.OtherProtocols = new System.Collections.ArrayList();
                        permitted = (string[])obj["IPSecPermitIPProtocols"] ?? new string[0];
                        for (int i = 0; i < permitted.Length; i++)
                        {
                            string port = permitted[i];
                            adapter.ipfs.OtherProtocols.Add(port);
                        }
                        adapterList.Add(adapter);
                    }
                }
			return adapterList.ToArray();
        }

        /// <summary>
        /// Returns Array of All Network Adapters in the system.
        /// Returns an empty array if it doesn't find any
        /// </summary>
        public NetworkAdapter[] GetAllNetworkAdapters()
        {
            // Same mapping as GetNetworkAdapters with onlyEnabled false, but it checks every
            // scalar property for null before casting. Adapters without a MAC address are dropped
            // from the result.
            List<NetworkAdapter> adapterList = new List<NetworkAdapter>();

            ManagementClass manageClass = new ManagementClass("Win32_NetworkAdapterConfiguration"); 
            ManagementObjectCollection manageObjCol = manageClass.GetInstances(); 

            if (manageObjCol != null ) 
                foreach (ManagementObject obj in manageObjCol)
                {
					NetworkAdapter adapter = new NetworkAdapter();
					
                    // Adapter fields whose WMI value is null keep their defaults (null, false or
                    // 0) instead of throwing.
                    if(obj["Caption"] != null) adapter.Name = (string) obj["Caption"];

					try
					{
						adapter.MacAddress = (string) obj["MACAddress"];
						adapter.WINSServer = (string) obj["WINSPrimaryServer"];
					}
					catch (Exception){}

					string[] temparray = (string[]) obj["IPAddress"]; 
                    if (temparray != null) 
                        adapter.IPAddress = temparray[0];

                    temparray = (string[]) obj["IPSubnet"]; 
                    if (temparray != null) 
                        adapter.SubnetMask = temparray[0];

                    temparray = (string[]) obj["DefaultIPGateway"]; 
                    if (temparray != null) 
                        adapter.Gateway = temparray[0];

                    temparray = (string[]) obj["DNSServerSearchOrder"]; 
                    if (temparray != null) 
                        adapter.DNS = temparray[0];
                
                    if(obj["DHCPEnabled"] != null) adapter.bDHCP = (bool) obj["DHCPEnabled"];
                    if(obj["SettingID"] != null) adapter.CLSID = (string) obj["SettingID"];
                    if(obj["Index"] != null) adapter.Index = (uint) obj["Index"];
					IsMACAddressSpoofed(adapter);

                    if (obj["IPFilterSecurityEnabled"] != null) adapter.ipfs.IPFilterSecurityEnabled = (bool)obj["IPFilterSecurityEnabled"];

                    // The port lists are only replaced when WMI returns an array; otherwise they
                    // keep whatever the adapter's IPFilteringSettings held at construction.
                    if (obj["IPSecPermitTCPPorts"] != null)
                    {
                        adapter.ipfs.TCPports = new System.Collections.ArrayList();
                        string[] permitted = (string[])obj["IPSecPermitTCPPorts"];
                        for (int i = 0; i < permitted.Length; i++)
                        {
                            string port = permitted[i];
                            adapter.ipfs.TCPports.Add(port);
                        }
                    }

                    if (obj["IPSecPermitUDPPorts"] != null)
                    {
                        adapter.ipfs.UDPports = new System.Collections.ArrayList();
                        string[] permitted = (string[])obj["IPSecPermitUDPPorts"];
                        for (int i = 0; i < permitted.Length; i++)
                        {
                            string port = permitted[i];
                            adapter.ipfs.UDPports.Add(port);
                        }
                    }

                    if (obj["IPSecPermitIPProtocols"] != null)
                    {
                        adapter.ipfs.OtherProtocols = new System.Collections.ArrayList();
                        string[] permitted = (string[])obj["IPSecPermitIPProtocols"];
                        for (int i = 0; i < permitted.Length; i++)
                        {
                            string port = permitted[i];
                            adapter.ipfs.OtherProtocols.Add(port);
                        }
                    }

					// Entries whose MAC read came back null, or whose MAC cast failed, are left
					// out of the result.
					if(adapter.MacAddress != null)
						adapterList.Add(adapter);
                }
			return adapterList.ToArray();
        }

        /// <summary>
        /// Apply current network settings. Pass an array with ALL 
        /// network cards - including those inactive.
        /// </summary>
        /// <param name="adapters"></param>
        public void ApplySettings(NetworkAdapter[] adapters)
        {
            // Pairs WMI instances with array elements by position. Only IP-enabled instances
            // consume an element, so the array order must match the enumeration order of those
            // instances. Extra array elements are ignored, and the loop stops once the array is
            // exhausted. For example, with instances [enabled A, disabled B, enabled C] and
            // adapters [x, y], A gets x and C gets y.
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration"); 
            ManagementObjectCollection moc = mc.GetInstances(); 

            System.Collections.IEnumerator e = adapters.GetEnumerator();
            bool hasCurrent = e.MoveNext();
            
            // EnableIPFilterSec is invoked on the class rather than on an instance, using the
            // first adapter's flag as the single value applied for all adapters. This reads
            // e.Current straight after the first MoveNext.
            object[] filterSecObj = new object[] {((NetworkAdapter)e.Current).ipfs.IPFilterSecurityEnabled};
            mc.InvokeMethod("EnableIPFilterSec", filterSecObj);

            if (moc != null) 
                foreach (ManagementObject mo in moc)
                {
                    if (!hasCurrent) break;
                    // Disabled instances neither receive settings nor advance the array
                    // enumerator.
                    if ((bool)mo["IPEnabled"])
                    {
                        NetworkAdapter adapter =(NetworkAdapter)e.Current;

                        // With DHCP enabled, SetDNSServerSearchOrder is invoked with no arguments,
                        // and the static address, gateway and DNS fields are not written.
                        if (adapter.bDHCP)
                        {
                            mo.InvokeMethod("EnableDHCP", null);
                            mo.InvokeMethod("SetDNSServerSearchOrder", null);
                        }
                        else
                        {
                            // Each WMI method takes a string array wrapped in an object array.
                            // Because the adapter keeps only one value per field, exactly one
                            // gateway, one DNS server and one address/mask pair are written.
                            string[] gateway = new string[] {adapter.Gateway};
                            object[] arGateway = new object[] {gateway};
                            mo.InvokeMethod("SetGateways", arGateway);

                            string[] dns = new string[] { adapter.DNS };
                            object[] arDNS = new object[] {dns};
                            mo.InvokeMethod("SetDNSServerSearchOrder", arDNS);

                            string[] ipaddress = new string[] { adapter.IPAddress };
                            string[] subnet = new string[] { adapter.SubnetMask };
                            object[] IPconfig = new object[] {ipaddress, subnet};
                            mo.InvokeMethod("EnableStatic", IPconfig);
                        }

                        // The ArrayLists are copied into string arrays because EnableIPSec takes
                        // typed arrays in the order TCP ports, UDP ports, protocols.
                        string[] tcpports = new string[adapter.ipfs.TCPports.Count];
                        adapter.ipfs.TCPports.CopyTo(tcpports);
                        string[] udpports = new string[adapter.ipfs.UDPports.Count];
                        adapter.ipfs.UDPports.CopyTo(udpports);
                        string[] protocols = new string[adapter.ipfs.OtherProtocols.Count];
                        adapter.ipfs.OtherProtocols.CopyTo(protocols);

                        object[] ipsecControls = new object[] {tcpports, udpports, protocols};
                        mo.InvokeMethod("EnableIPSec", ipsecControls);

                        // NB: This cycle can't be moved to the outher place (in base cycle definition)
                        // since in case if NetworkAdapters array contains not active adapters, current base loop object
                        // will not be moved and NetworkAdapter will lagged for a step.
                        hasCurrent = e.MoveNext();
                    }

                }
        }

        public string ComputerName
        {
            get
            {
                // Returns the Name of the last Win32_ComputerSystem instance enumerated, or null
                // when there is none.
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                string computerName = null;
                foreach (ManagementObject mo in moc)
                {
                    computerName = (string)mo["Name"];
                }
                return computerName;
            }
        }

        public object ChangeComputerName(string name)
        {
            ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
            ManagementObjectCollection moc = mc.GetInstances();
            object objCN = null;
            foreach (ManagementObject mo in moc)
            {
                // The arguments are the new name, then password and user name left null. The
                // result is the return object of the last instance's Rename call, or null when
                // there are no instances.
                object[] input = new object[] { name, null, null };
                objCN = mo.InvokeMethod("Rename", input);
            }
            return objCN;
        }

        public string UserName
        {
            get
            {
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                string loginUser = null;
                foreach (ManagementObject mo in moc)
                {
                    loginUser = (string)mo["UserName"];
                }
                return loginUser;
            }
        }

        public object ChangeLoginPassword(string userName, string newPassword)
        {
            //Logon user processing
            string cmd = string.Empty;
            // Both values are quoted so that spaces and quotes survive Windows argument parsing.
            // The resulting command line is: net user "name" "password".
            cmd = "user " + QuoteArgument(userName) + " " + QuoteArgument(newPassword);
            ProcessStartInfo psi = new ProcessStartInfo("net", cmd);
            psi.RedirectStandardOutput = true;
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            // The process is started without waiting for it and its redirected output is not read,
            // so the method returns before net finishes and always returns null.
            Process proc = Process.Start(psi);
            
            Debug.WriteLine("ChangeLoginPassword=> user " + userName);
            
            return null;
        }

        private static string QuoteArgument(string value)
        {
            // Wraps the value in quotes following the Windows command-line parsing rules.
            // Backslashes are counted and emitted only when the next character is known. Before a
            // quote they are doubled, plus one more to escape the quote. Before any other
            // character they stay as they are, and at the end they are doubled so the closing
            // quote is not escaped. For example, a\"b becomes "a\\\"b" and c:\ becomes "c:\\". A
            // null value yields "".
            if (value == null) value = string.Empty;
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\') { backslashes++; continue; }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        public string Workgroup
        {
            get
            {
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                // Stays "Unknown" only when there are no instances; otherwise it takes the last
                // instance's Domain, which may itself be null.
                string workGroup = "Unknown";
                foreach (ManagementObject mo in moc)
                {
                    workGroup = (string)mo["Domain"];
                }
                return workGroup;
            }
        }

        public object ChangeWorkgroup(string workgroup)
        {
            ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
            ManagementObjectCollection moc = mc.GetInstances();
            object objWG = null;
            foreach (ManagementObject mo in moc)
            {
                // The arguments are the workgroup name followed by null password, user and
                // organizational unit, and option flags 0. The result is the return object of the
                // last instance's call.
                object[] input = new object[] { workgroup, null, null, null, 0 };
                objWG = mo.InvokeMethod("JoinDomainOrWorkgroup", input);
            }
            return objWG;
        }

		private bool IsMACAddressSpoofed(NetworkAdapter adapter)
		{
			RegistryKey rKey = null;
			RegistryKey registryKey = null;
			string Key = "";
			string result = null;
			// The flag is reset first, so every early return or exception leaves it false.
			adapter.MacAddressSpoofed = false;

			// Try to find the network adapter in the registry
			try
			{
				bool bFound = false;
				int nTrial = 1;
				// The loop finds the subkey under Network that holds a key named after the
				// adapter's SettingID, and remembers that subkey's name in Key for the Class
				// lookup below. It exits after one pass whenever a match was found or the last
				// subkey opened. The check after the loop then returns false unless a match was
				// found.
				while (!bFound)
				{
					char[] slice = {'\\'};
					string[] subkey = @"System\CurrentControlSet\Control\Network".Split(slice);

					registryKey = Registry.LocalMachine;
					foreach (string name in subkey) 
					{
						if (registryKey != null)
						{
							registryKey = registryKey.OpenSubKey(name);
						}
					}
					
					if (registryKey == null) return false;
		    
					string[] subKeyNames = registryKey.GetSubKeyNames();
					foreach (string sKey in subKeyNames) 
					{
						rKey = registryKey.OpenSubKey(sKey);
						if (rKey != null)
						{
							string[] Keys = rKey.GetSubKeyNames();
							foreach (string sk in Keys)
							{
								if (sk == adapter.CLSID)
								{
									bFound = true;
									Key = sKey;
									break;
								}
							}
							if (bFound) break;
						}
					}
					// rKey here is the last subkey opened in the scan, not necessarily the one
					// that matched.
					if (rKey != null) break;
					if (bFound == true) break;
					nTrial++;
				}
				if ((rKey == null) || (bFound == false)) return false;
		    
				// Look for the network interface entry in the registry
				char[] slice1 = {'\\'};
				string[] subkey1 = (@"System\CurrentControlSet\Control\Class").Split(slice1);

				registryKey = Registry.LocalMachine;
				foreach (string name in subkey1) 
				{
					if (registryKey != null) 
					{ 
						registryKey = registryKey.OpenSubKey(name);
					}
				}
				// OpenSubKey returns null for a missing key. The following OpenSubKey or GetValue
				// call then throws, and the catch below turns that into false.
				registryKey = registryKey.OpenSubKey(Key);
		    
				// The instance key name is the adapter Index padded to four digits; for example,
				// Index 7 gives "0007".
				String query = adapter.Index.ToString("0000");
				registryKey = registryKey.OpenSubKey(query);
		    
				// If we found the correct network interface then retrieve the spoofed address
				result = (string) registryKey.GetValue("NetworkAddress");
			}
			catch 
			{
				// This could happen because of wrong key name or value or insufficient privileges
				return false;
			}
			// A NetworkAddress value present under the instance key, whatever its content, marks
			// the MAC as spoofed.
			adapter.MacAddressSpoofed = (result != null);
			return adapter.MacAddressSpoofed;
		}
	}
}
