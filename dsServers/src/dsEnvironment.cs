using System;
using Microsoft.Win32;
using Integral.Common.Net;

namespace dsServers
{
	/// <summary>
	/// What every system of this client shares: the DigitalSENTRY settings of this computer and
	/// the address it reports to the servers (session log, the user IP of updates).
	/// </summary>
	public class dsEnvironment
	{
		private const string mDIGITALSENTRY_REGISTRY_PATH = "HKEY_LOCAL_MACHINE\\SOFTWARE\\BririFen, Inc.\\DigitalSENTRY";

		private string msServersFile = "";
		private string msLocalIPAddress = "";

		/// <summary>
		/// The server list file (DSServers.ini) named in the DigitalSENTRY registry key.
		/// </summary>
		public string ServersFile
		{
			get { return msServersFile; }
		}

		public string LocalIPAddress
		{
			get { return msLocalIPAddress; }
		}

		/// <summary>
		/// Reads the DigitalSENTRY key of this computer (its ServersFile value) and the address of
		/// this computer. A missing key or an unresolvable address leaves the value empty.
		/// </summary>
		public void PopulateEnvironment_Registry()
		{
			try
			{
				msServersFile = Convert.ToString(Registry.GetValue(mDIGITALSENTRY_REGISTRY_PATH, "ServersFile", "")) ?? "";
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}

			try
			{
				msLocalIPAddress = NetworkUtility.MyIPAddress;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}
		}
	}
}
