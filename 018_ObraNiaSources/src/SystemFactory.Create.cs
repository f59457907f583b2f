using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GardaRia.ServiceReferences;

namespace ObraNia.Sources
{
	// Finding the kind of system at an address and creating it, apart from SystemFactory.cs because it needs every source type.
	public static partial class SystemFactory
	{
		public static T FindOrCreateSystem<T>(string hostnameOrIpAddress, int port) where T : class, INetworkEndpoint
		{
			return FindOrCreateSystem<T>(hostnameOrIpAddress, port, _userName, _password, SystemType.Unknown);
		}

		public static T FindOrCreateSystem<T>(string hostnameOrIpAddress, int port, string username, string password)
			where T : class, INetworkEndpoint
		{
			return FindOrCreateSystem<T>(hostnameOrIpAddress, port, username, password, SystemType.Unknown);
		}

		public static T FindOrCreateSystem<T>(string hostnameOrIpAddress, int port, string username, string password, SystemType systemType)
			where T : class, INetworkEndpoint
		{
			INetworkEndpoint system;
			bool foundSystem = FindCachedSystem(hostnameOrIpAddress, port, username, out system);

			// The second FindSystem only returns a value when the cache misses, so after a miss it
			// yields null and a new system is created.
			if ((foundSystem && system == null) || !foundSystem) // if system is null
			{
				system = FindSystem(hostnameOrIpAddress, port, username);

				if (system == null) // if system is still null
					system = CreateSystem<T>(hostnameOrIpAddress, port, username, password, systemType);
			}

			// A connected system keeps its credentials; only idle systems take the new login.
			if (system != null && !system.IsConnected)
			{
				// in case the system exists but the username/password were changed
				system.Username = username;
				system.Password = password;
			}

			return system as T;
		}

		private static SystemType DetermineSystemType(string hostnameOrIpAddress, int port)
		{
			return DetermineSystemType(hostnameOrIpAddress, port, Username, Password);
		}

		private static SystemType DetermineSystemType(string hostnameOrIpAddress, int port, string username, string password)
		{
			INetworkEndpoint system;
			bool foundSystem = FindCachedSystem(hostnameOrIpAddress, port, username, out system);

			if ((foundSystem && system == null) || !foundSystem) // if system is null
			{
				system = FindSystem(hostnameOrIpAddress, port, username);

				if (system == null) // if system is still null
					return DetermineSystemTypeInternal(hostnameOrIpAddress, port, username, password);
			}

			if (system != null)
			{
				if (system is IDVRSystem)
					return (system as IDVRSystem).SystemType;
				else if (system is ITransactionalDataSource)
					return SystemType.DalteViaPoint;
			}

			return SystemType.Unknown;
		}

		/// <summary>
		/// Probes that claim the given port are tried first, then every other probe is tried on the
		/// same port; the first result other than Unknown wins. Each probe opens a real connection,
		/// so this can be slow.
		/// </summary>
		private static SystemType DetermineSystemTypeInternal(string hostnameOrIpAddress, int port, string username, string password)
		{ // determine system type by determining if a successful connection is possible
			Dictionary<SystemTypeCheck, int[]> systemCheckFuncs = new Dictionary<SystemTypeCheck, int[]>();
			systemCheckFuncs[GetDSSystemType] = new int[] { 18772 };
			systemCheckFuncs[GetTDSystemType] = new int[] { 18776 };
			systemCheckFuncs[GetDX8x00SystemType] = new int[] { 9002 };
			systemCheckFuncs[GetDX4600SystemType] = new int[] { 9001 };
			systemCheckFuncs[GetEnduraSystemType] = new int[] { 60001, 60000, 2901 };

			// run checks function specific to specified port
			SystemTypeCheck[] checkFuncs = new SystemTypeCheck[systemCheckFuncs.Keys.Count];
			// Keys are copied first because matching probes are removed from the dictionary inside
			// the loop.
			systemCheckFuncs.Keys.CopyTo(checkFuncs, 0);
			foreach (SystemTypeCheck checkFunc in checkFuncs)
			{
				if (Array.IndexOf(systemCheckFuncs[checkFunc], port) >= 0)
				{
					SystemType systemType = checkFunc(hostnameOrIpAddress, port, username, password);
					if (systemType != SystemType.Unknown)
						return systemType;

					systemCheckFuncs.Remove(checkFunc); // don't check again
				}
			}

			// run the rest of the check functions (not handled by the specified port)
			foreach (SystemTypeCheck checkFunc in systemCheckFuncs.Keys)
			{
				SystemType systemType = checkFunc(hostnameOrIpAddress, port, username, password);
				if (systemType != SystemType.Unknown)
					return systemType;
			}
			
			// could not determine
			return SystemType.Unknown;
		}

		private static SystemType GetDSSystemType(string hostnameOrIpAddress, int port, string username, string password)
		{
			// A working database login is enough to report DigitalSENTRY before the RView
			// connection is tried.
			if (TestSqlConnection(hostnameOrIpAddress, username, password))
				return SystemType.DigitalSENTRY;

			// try connecting through RView
			try
			{
				using (RViewConnection rviewConn = new RViewConnection(null, hostnameOrIpAddress, username, password, port))
				{
					rviewConn.Connect(false);
					if (rviewConn.ConnectionStatus == ConnectionState.Connected)
					{
						switch (rviewConn.ServerType)
						{
							case ServerType.MasterControl: return SystemType.DVX;
							case ServerType.DigitalSENTRY: return SystemType.DigitalSENTRY;
						}
					}
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.TraceError("Error in GetDSSystemType: {0}", e.ToString());
			}

			return SystemType.Unknown;
		}

		private static SystemType GetTDSystemType(string hostnameOrIpAddress, int port, string username, string password)
		{
			try
			{
				GardaRia.ServiceReferences.TD.ITDHost tdHost = GardaRia.ServiceReferences.TD.ConnectionHelpers.ConnectToTDHost(hostnameOrIpAddress, port);
				if (tdHost != null)
				{
					int serverVer = tdHost.GetServerVersion();
					if (serverVer > 0)
						return SystemType.DalteViaPoint;
				}
			}
			catch (Exception) { }

			return SystemType.Unknown;
		}

		private static SystemType GetDX8x00SystemType(string hostnameOrIpAddress, int port, string username, string password)
		{
			try
			{
				using (Dranetia8x00Connection dranetiaConn = new Dranetia8x00Connection(hostnameOrIpAddress, port, username, password))
				{
					dranetiaConn.Open();
					if (dranetiaConn.ConnectionStatus == ConnectionState.LoggedIn)
						return SystemType.Dranetia8x00;
				}
			}
			catch (Exception) { }

			return SystemType.Unknown;
		}

		private static SystemType GetDX4600SystemType(string hostnameOrIpAddress, int port, string username, string password)
		{
			try
			{
				using (Dranetia4600Connection dranetiaConn = new Dranetia4600Connection(hostnameOrIpAddress, port, username, password))
				{
					dranetiaConn.Open();
					if (dranetiaConn.ConnectionStatus == ConnectionState.LoggedIn)
						return SystemType.Dranetia4x00;
				}
			}
			catch (Exception) { }

			return SystemType.Unknown;
		}

		private static SystemType GetEnduraSystemType(string hostnameOrIpAddress, int port, string username, string password)
		{
			try
			{
				using (Integration.Dranetia.DranetiaEndura.DranetiaEnduraRecorderConnection endConn = new Integration.Dranetia.DranetiaEndura.DranetiaEnduraRecorderConnection(hostnameOrIpAddress, port, username, password))
				{
                    endConn.Open();
					if (endConn.ConnectionStatus == ConnectionState.LoggedIn)
						return SystemType.DranetiaEndura;
				}
			}
			catch (Exception) { }

			return SystemType.Unknown;
		}

		/// <summary>
		/// When the type is Unknown it is found by probing; a type with no case here gives null.
		/// </summary>
		public static IDVRSystem CreateDVRSystem(string host, string address, int port, string username, string password, SystemType type)
		{
			if (type == SystemType.Unknown)
				type = DetermineSystemTypeInternal(address, port, username, password);

			IDVRSystem system = null;

			try
			{
				switch (type)
				{
					case SystemType.DigitalSENTRY:
						system = new DSSystem(address, port, username, password);
						break;

					case SystemType.DVX:
						system = new DVXSystem(address, port, username, password);
						break;

					case SystemType.Dranetia8x00:
						system = new Dranetia8x00System(address, port, username, password);
						break;

					case SystemType.DranetiaEndura:
						system = new Integration.Dranetia.DranetiaEndura.DranetiaEnduraSystem(address, port, username, password);
						break;

					case SystemType.Dranetia4x00:
						system = new Dranetia4600System(address, port, username, password);
						break;
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e, "SystemFactory");
				(system as IDisposable)?.Dispose();
				system = null;
			}

			return system;
		}

		public static IDVRSystemEx CreateDVRSystemEx(string address, int port, string username, string password)
		{
			IDVRSystemEx system = null;

			try
			{
				system = new DSSystemEx(address, port, username, password);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e, "SystemFactory");
				(system as IDisposable)?.Dispose();
				system = null;
			}

			return system;
		}

		public static bool ValidateCredentials(string hostnameOrIpAddress, string username, string password, SystemType type)
		{
			// Only the DigitalSENTRY database login can be checked here; any other type throws.
			if (type != SystemType.DigitalSENTRY)
				throw new NotSupportedException("ValidateCredentials is only supported for SystemType.DigitalSENTRY.");

			return TestSqlConnection(hostnameOrIpAddress, username, password);
		}

		private static bool TestSqlConnection(string hostnameOrIpAddress, string username, string password)
		{
			try
			{
				using (dalteVia.clsMyConnection conn = new dalteVia.clsMyConnection(string.IsNullOrEmpty(username) || username.Contains("\\")))
				{
					conn.ServerIP = hostnameOrIpAddress;
					conn.UserName = username;
					conn.Password = password;

					using (var sqlConnection = conn.CreateSqlCommand())
					{
						return true;
					}
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.TraceError("Error occurred while trying to connect to " +
					"DS database to determine system type or verify authentication: {0}", e.ToString());
				return false;
			}
		}

		private static INetworkEndpoint CreateDataSystem(string host, string address, int port, string username, string password)
		{
			DataPointSource dataPointSource = new DataPointSource(host, address, port, username, password);
			return dataPointSource;
		}

		private static INetworkEndpoint CreateSystem<T>(string hostnameOrIpAddress, int port, string username, string password, SystemType systemType)
		{
			bool resolved = false;
			string hostResolved = hostnameOrIpAddress;
			System.Net.IPAddress address = System.Net.IPAddress.None;
			// A literal IP address is used as is; anything else must resolve through DNS, or no
			// system is created.
			if (System.Net.IPAddress.TryParse(hostnameOrIpAddress, out address))
				resolved = true;
			else
			{
				address = null;
				resolved = Integral.Common.Net.NetworkUtility.DnsResolve(hostnameOrIpAddress, out address, out hostResolved);
			}

			if (!resolved)
				return null; // exit and return null!

			INetworkEndpoint system = null;
			Type type = typeof(T);
			if (typeof(IDVRSystem).IsAssignableFrom(type))
				system = CreateDVRSystem(hostResolved, address.ToString(), port, username, password, systemType);
			else if (typeof(IDataSource).IsAssignableFrom(type))
				system = CreateDataSystem(hostResolved, address.ToString(), port, username, password);

			if (system != null)
			{// add system to the cache and list of systems
				lock (typeof(SystemFactory))
				{
					INetworkEndpoint existingSystem = null;
					// The second lookup runs under the lock, so two threads creating the same
					// system end up sharing one instance and the extra one is closed.
					if (FindCachedSystem(address.ToString(), port, username, out existingSystem))
					{ // cached system exists; use it and dispose the new one
						system.Close();

						if (system is IDisposable)
							(system as IDisposable).Dispose();

						system = existingSystem;
					}
					else
					{
						if (_systems == null)
							_systems = new List<INetworkEndpoint>();
						_systems.Add(system);
					}

					// The system is registered under the resolved name, the address and the name
					// the caller gave, so any of the three finds it again.
					AddCachedSystem(port, username, system, hostResolved, address.ToString(), hostnameOrIpAddress);
				}
			}

			return system;
		}
	}
}
