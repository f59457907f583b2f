/*
 * Keeps a process-wide registry of connected network systems such as DVRs and data sources,
 * together with a lookup cache keyed by "host:port:username". Callers use FindOrCreateSystem,
 * which checks the cache first and, if nothing is found, resolves the host, creates the right
 * system and registers it under every name it was reached by. Detecting an unknown system type
 * means trying vendor-specific connections, preferring the probe tied to the given port. Cache,
 * ReverseCache and _systems are guarded by a lock on the type; since Monitor locks are re-entrant,
 * the nested locks in the cache helpers are allowed. Credentials set here are also passed on to
 * SourceFactory.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using GardaRia.ServiceReferences;

namespace ObraNia.Sources
{
	public static class SystemFactory
	{
		private static string _userName;
		/// <summary>
		/// The setter also sends the value to SourceFactory.Instance, which keeps the two
		/// factories' default credentials in line.
		/// </summary>
		public static string Username
		{
			get { return _userName; }
			set
			{
				_userName = value;
				SourceFactory.Instance.Username = value;
			}
		}

		private static string _password;
		/// <summary>
		/// The setter also sends the value to SourceFactory.Instance.
		/// </summary>
		public static string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				SourceFactory.Instance.Password = value;
			}
		}

		/// <summary>
		/// Looks up with the default username first. If that fails and a default is set, it tries
		/// again with an empty username, which lets FindCachedSystem match a cached system under
		/// any username for that host and port.
		/// </summary>
		public static T FindSystem<T>(string hostnameOrIpAddress, int port) where T : class, INetworkEndpoint
		{
			T system = FindSystem<T>(hostnameOrIpAddress, port, _userName);
			if (system == null && !string.IsNullOrEmpty(_userName))
				system = FindSystem<T>(hostnameOrIpAddress, port, string.Empty);

			return system;
		}

		/// <summary>
		/// Looks only in the cache. It returns null when nothing is cached or when the cached
		/// system is not a T.
		/// </summary>
		public static T FindSystem<T>(string hostnameOrIpAddress, int port, string username) where T : class, INetworkEndpoint
		{
			INetworkEndpoint system;
			FindCachedSystem(hostnameOrIpAddress, port, username, out system);

			return system as T;
		}

		/// <summary>
		/// Uses the default credentials and leaves the type Unknown, so creation may need to probe
		/// the host.
		/// </summary>
		public static T FindOrCreateSystem<T>(string hostnameOrIpAddress, int port) where T : class, INetworkEndpoint
		{
			return FindOrCreateSystem<T>(hostnameOrIpAddress, port, _userName, _password, SystemType.Unknown);
		}

		public static T FindOrCreateSystem<T>(string hostnameOrIpAddress, int port, string username, string password)
			where T : class, INetworkEndpoint
		{
			return FindOrCreateSystem<T>(hostnameOrIpAddress, port, username, password, SystemType.Unknown);
		}

		/// <summary>
		/// Checks the cache, then falls back to creating a system. A system that is not connected
		/// gets the given credentials, so a retry with new credentials replaces stale ones. The
		/// result is null if the host does not resolve, nothing can be created, or the system is
		/// not a T.
		/// </summary>
		public static T FindOrCreateSystem<T>(string hostnameOrIpAddress, int port, string username, string password, SystemType systemType)
			where T : class, INetworkEndpoint
		{
			INetworkEndpoint system;
			bool foundSystem = FindCachedSystem(hostnameOrIpAddress, port, username, out system);

			if ((foundSystem && system == null) || !foundSystem) // if system is null
			{
				system = FindSystem(hostnameOrIpAddress, port, username);

				if (system == null) // if system is still null
					system = CreateSystem<T>(hostnameOrIpAddress, port, username, password, systemType);
			}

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

		/// <summary>
		/// A cached DVR reports its own type, and a cached transactional data source counts as
		/// DalteViaPoint; only when nothing is cached is the host probed over the network.
		/// </summary>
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

		public static void RemoveSystem(INetworkEndpoint system)
		{
			RemoveSystem(system, true);
		}

		/// <summary>
		/// Cache entries and the list entry are removed under the lock. Closing and disposing
		/// happen outside it, and only when this call actually removed the system, so a system
		/// missing from the list is never disposed here.
		/// </summary>
		internal static void RemoveSystem(INetworkEndpoint system, bool dispose)
		{
			bool removed = false;

			// synchronize changes to the systems member variable
			lock (typeof(SystemFactory))
			{
				// With no systems ever registered, SourceFactory is not touched either.
				if (_systems == null)
					return;

				// remove system from cache
				if (_systems.Contains(system))
				{
					RemoveSystemFromCache(system);
					_systems.Remove(system);
					removed = true;
				}

				// remove associated source objects
				SourceFactory.Instance.RemoveEndpoint(system, false);
				// Recorders are registered as separate endpoints in SourceFactory, so each one is
				// removed on its own.
				if (system is IDVRSystem)
				{
					foreach (IRecorder recorder in (system as IDVRSystem).Recorders)
						SourceFactory.Instance.RemoveEndpoint(recorder, false);
				}
			}

			// dispose the system
			if (dispose)
			{
				if (removed)
				{
                    system.Close();
                    if (system is IDisposable)
					    (system as IDisposable).Dispose();
				}
			}
		}

		/// <summary>
		/// Every system is closed and disposed while the lock is held. SourceFactory is cleared
		/// afterwards, outside the lock.
		/// </summary>
		public static void RemoveAllSystems()
		{
			List<INetworkEndpoint> oldSystems;

			lock (typeof(SystemFactory))
			{
				if (_systems == null)
					return;

				// remove systems from cache
				ClearCache();
				
				// A copy is taken so the list can be cleared before the systems are closed.
				oldSystems = new List<INetworkEndpoint>(_systems);
				_systems.Clear();

				foreach (INetworkEndpoint oldSystem in oldSystems)
				{
					oldSystem.Close();
					if (oldSystem is IDisposable)
						(oldSystem as IDisposable).Dispose();
				}
			}

			// remove associated source objects
			SourceFactory.Instance.RemoveAllEndpoints();
		}

		/// <summary>
		/// Returns a snapshot array, so callers can enumerate it while systems are added or
		/// removed.
		/// </summary>
		public static IEnumerable<INetworkEndpoint> Systems
		{
			get
			{
				if (_systems == null)
					return new INetworkEndpoint[0];
				return _systems.ToArray();
			}
		}

		#region Private Functions

		private delegate SystemType SystemTypeCheck(string hostnameOrIpAddress, int port, string username, string password);

		#region Private Methods

		/// <summary>
		/// Each probe is listed with the ports its system usually uses. Probes whose list contains
		/// the given port run first, then the rest, all against that same port. For example, port
		/// 9001 runs the DX4600 probe first; if that returns Unknown, the other four follow in
		/// dictionary order.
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
			// The keys are copied to an array so the loop can remove entries from the dictionary
			// without breaking its enumeration.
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
				// Probe errors are handled inside each probe, so one failed probe only yields
				// Unknown and the loop moves on.
				SystemType systemType = checkFunc(hostnameOrIpAddress, port, username, password);
				if (systemType != SystemType.Unknown)
					return systemType;
			}
			
			// could not determine
			return SystemType.Unknown;
		}

		/// <summary>
		/// A working SQL login means DigitalSENTRY. Otherwise an RView connection decides: a
		/// MasterControl server is a DVX, and a DigitalSENTRY server is DigitalSENTRY.
		/// </summary>
		private static SystemType GetDSSystemType(string hostnameOrIpAddress, int port, string username, string password)
		{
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

		/// <summary>
		/// Any host that accepts the connection and reports a server version above zero is taken to
		/// be DalteViaPoint; exceptions give Unknown.
		/// </summary>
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

		/// <summary>
		/// Successful only if the connection reaches LoggedIn, so a reachable host that rejects the
		/// credentials gives Unknown.
		/// </summary>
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

		/// <summary>
		/// Same login test as the 8x00 probe, using the 4600 connection class.
		/// </summary>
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

		/// <summary>
		/// Same login test, using the Endura recorder connection.
		/// </summary>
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

		#endregion Private Methods


		/// <summary>
		/// An Unknown type is detected by probing first. Types the switch does not list, including
		/// an Unknown that stays Unknown, give null. A constructor that throws is traced and also
		/// gives null.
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

		/// <summary>
		/// Always builds a DSSystemEx; if its constructor throws, the error is traced and null is
		/// returned.
		/// </summary>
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

		/// <summary>
		/// Any type other than DigitalSENTRY throws NotSupportedException rather than returning
		/// false.
		/// </summary>
		public static bool ValidateCredentials(string hostnameOrIpAddress, string username, string password, SystemType type)
		{
			if (type != SystemType.DigitalSENTRY)
				throw new NotSupportedException("ValidateCredentials is only supported for SystemType.DigitalSENTRY.");

			return TestSqlConnection(hostnameOrIpAddress, username, password);
		}

		/// <summary>
		/// Counts as success if creating the SQL command does not throw. Failures are traced and
		/// give false.
		/// </summary>
		private static bool TestSqlConnection(string hostnameOrIpAddress, string username, string password)
		{
			try
			{
				// The constructor flag is true when the username is empty or contains a backslash,
				// the same condition the cache uses to store a username as empty.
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
			return new DataPointSource(host, address, port, username, password);
		}

		/// <summary>
		/// Maps "lookup:port:username" keys, with the lookup value lower-cased, to systems; one
		/// system usually has several keys, one for each name it is known by.
		/// </summary>
		private static Dictionary<string, INetworkEndpoint> Cache = new Dictionary<string, INetworkEndpoint>();
		/// <summary>
		/// Stores, for each system, the host names and addresses it was registered under, so
		/// RemoveSystemFromCache can find its keys.
		/// </summary>
		private static Dictionary<INetworkEndpoint, List<string>> ReverseCache = new Dictionary<INetworkEndpoint, List<string>>();

		/// <summary>
		/// Merges the new lookup values with those already recorded for the system and writes one
		/// key per value. A key that already belongs to another system is taken over, and that
		/// system's reverse entry is dropped.
		/// </summary>
		private static void AddCachedSystem(int port, string username, INetworkEndpoint value, params string[] lookupValues)
		{
			// synchronize changes to the cache
			lock (typeof(SystemFactory))
			{
				// converts all the lookup values to lowercase, combines that list with the system's existing known list of
				// IP addresses/hostnames, removes duplicates, and converts it to a list object
				List<string> currentList = null;
				if (!ReverseCache.TryGetValue(value, out currentList))
					currentList = new List<string>();
				// The new values are lower-cased before merging; the stored values were
				// lower-cased when they were added.
				List<string> lookupValuesList = new List<string>(lookupValues.Select(str => str.ToLower()).Concat(currentList).Distinct());

				if (string.IsNullOrEmpty(username) || username.Contains('\\'))
					username = string.Empty;

				// add system to the cache for all available hostnames/IP addresses
				foreach (string lookupValue in lookupValuesList)
				{
					string key = string.Format("{0}:{1}:{2}", lookupValue, port, username);
					INetworkEndpoint existingSystem = null;
					if (Cache.TryGetValue(key, out existingSystem))
					{
						ReverseCache.Remove(existingSystem);
						Cache[key] = value;
					}
					else
					{
						Cache.Add(key, value);
					}
				}

				// remove system's existing entry if one exists, and add the new one
				ReverseCache.Remove(value);
				// The merged list replaces any earlier list, so the reverse entry always holds
				// every name registered for the system.
				ReverseCache.Add(value, lookupValuesList);
			}
		}

		/// <summary>
		/// Public, but RemoveSystem also calls it. A system with no reverse entry is left as it is.
		/// </summary>
		public static void RemoveSystemFromCache(INetworkEndpoint system)
		{
			// synchronize changes to the cache
			lock (typeof(SystemFactory))
			{
				// remove all cached entries for this system
				List<string> lookupValuesList = null;
				if (!ReverseCache.TryGetValue(system, out lookupValuesList))
					return;

				foreach (string lookupValue in lookupValuesList)
				{
					// Every key for this host name that still points at this system is removed,
					// whatever port and username it was stored under.
					foreach (string key in Cache.Where(kv => kv.Value == system && kv.Key.StartsWith(lookupValue + ":")).Select(kv => kv.Key).ToList())
						Cache.Remove(key);
				}

				ReverseCache.Remove(system);
			}
		}

		private static void ClearCache()
		{
			// synchronize changes to the cache
			lock (typeof(SystemFactory))
			{
				if (Cache != null)
				{
					Cache.Clear();
					ReverseCache.Clear();
				}
			}
		}

		/// <summary>
		/// Lower-cases the host and treats a backslash username as empty, matching how keys are
		/// stored. Only a null or empty username allows the prefix search: a lookup of ("HostA",
		/// 80, "") misses "hosta:80:" and then matches "hosta:80:admin". The trailing colon stops
		/// "hosta:80:" from matching port 8080.
		/// </summary>
		private static bool FindCachedSystem(string hostnameOrIpAddress, int port, string username, out INetworkEndpoint system)
		{
			// synchronize access to the cache
			lock (typeof(SystemFactory))
			{
				hostnameOrIpAddress = hostnameOrIpAddress.ToLower();
				
				bool checkWildCard = string.IsNullOrEmpty(username);

				if (string.IsNullOrEmpty(username) || username.Contains('\\'))
					username = string.Empty;

				string lookupKey = string.Format("{0}:{1}:{2}", hostnameOrIpAddress, port, username);

				// attempt to find an exact match
				if (Cache.TryGetValue(lookupKey, out system))
					return true;

				// attempt wildcard search if no username was specified
				if (!checkWildCard)
					return false;

				// With several usernames cached for the same host and port, the one returned
				// depends on dictionary key order.
				lookupKey = Cache.Keys.FirstOrDefault(item => item.StartsWith(lookupKey));
				if (lookupKey == null)
					return false;

				return Cache.TryGetValue(lookupKey, out system);
			}
		}

		private static INetworkEndpoint FindSystem(string hostnameOrIpAddress, int port, string username)
		{
			INetworkEndpoint system = null;

			if (FindCachedSystem(hostnameOrIpAddress, port, username, out system))
				return null;

			return system;
		}

		/// <summary>
		/// An IP literal is used as given; otherwise DNS resolution supplies the address and
		/// resolved host name, and a failed resolution returns null. Which system is built depends
		/// on whether T is a DVR or a data source type. Building a DVR may probe the network, and
		/// it happens outside the lock.
		/// </summary>
		private static INetworkEndpoint CreateSystem<T>(string hostnameOrIpAddress, int port, string username, string password, SystemType systemType)
		{
			bool resolved = false;
			string hostResolved = hostnameOrIpAddress;
			System.Net.IPAddress address = System.Net.IPAddress.None;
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
					// Another caller may have registered the same address while this system was
					// being built; the cached one wins, and the new one is closed and disposed.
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

					// Registers the system under the resolved name, the address and the caller's
					// own string, so a lookup by any of them finds it.
					AddCachedSystem(port, username, system, hostResolved, address.ToString(), hostnameOrIpAddress);
				}
			}

			return system;
		}

		#endregion Private Functions

		/// <summary>
		/// Stays null until the first system is created; every reader checks for null.
		/// </summary>
		private static List<INetworkEndpoint> _systems = null;
	}
}
