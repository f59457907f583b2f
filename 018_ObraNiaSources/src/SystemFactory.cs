using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace ObraNia.Sources
{
	/// <summary>
	/// Creates network endpoints and caches them under keys of the form host:port:username so that
	/// repeated lookups share one connection.
	/// </summary>
	public static partial class SystemFactory
	{
		private static string _userName;
		public static string Username
		{
			get { return _userName; }
			set
			{
				_userName = value;
				// Also pushes the login to the source factory so sources created later use the
				// same credentials.
				SourceFactory.Instance.Username = value;
			}
		}

		private static string _password;
		public static string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				SourceFactory.Instance.Username = value;
			}
		}

		/// <summary>
		/// Tries the current user first, then falls back to a search with no username, which
		/// matches any cached user on that host and port.
		/// </summary>
		public static T FindSystem<T>(string hostnameOrIpAddress, int port) where T : class, INetworkEndpoint
		{
			T system = FindSystem<T>(hostnameOrIpAddress, port, _userName);
			if (system == null && !string.IsNullOrEmpty(_userName))
				system = FindSystem<T>(hostnameOrIpAddress, port, string.Empty);

			return system;
		}

		public static T FindSystem<T>(string hostnameOrIpAddress, int port, string username) where T : class, INetworkEndpoint
		{
			INetworkEndpoint system;
			FindCachedSystem(hostnameOrIpAddress, port, username, out system);

			return system as T;
		}






		public static void RemoveSystem(INetworkEndpoint system)
		{
			RemoveSystem(system, true);
		}

		/// <summary>
		/// The instance is closed and disposed only if it was in the system list, but its sources
		/// are always removed from the source factory.
		/// </summary>
		internal static void RemoveSystem(INetworkEndpoint system, bool dispose)
		{
			bool removed = false;

			// synchronize changes to the systems member variable
			lock (typeof(SystemFactory))
			{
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

		public static void RemoveAllSystems()
		{
			List<INetworkEndpoint> oldSystems;

			lock (typeof(SystemFactory))
			{
				if (_systems == null)
					return;

				// remove systems from cache
				ClearCache();
				
				// A copy is taken so systems can be closed after the shared list has been emptied.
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







		#endregion Private Methods







		/// <summary>
		/// Cache maps each host:port:user key to a system, and ReverseCache maps each system to the
		/// host names under which it is stored, so all of its keys can be removed together.
		/// </summary>
		private static Dictionary<string, INetworkEndpoint> Cache = new Dictionary<string, INetworkEndpoint>();
		private static Dictionary<INetworkEndpoint, List<string>> ReverseCache = new Dictionary<INetworkEndpoint, List<string>>();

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
				// Host names are lowercased so lookups ignore case, and merged with the names
				// already known for this system.
				List<string> lookupValuesList = new List<string>(lookupValues.Select(str => str.ToLower()).Concat(currentList).Distinct());

				// Domain accounts are stored under an empty username, matching how
				// FindCachedSystem builds its key.
				if (username.Contains('\\'))
					username = string.Empty;

				// add system to the cache for all available hostnames/IP addresses
				foreach (string lookupValue in lookupValuesList)
				{
					string key = string.Format("{0}:{1}:{2}", lookupValue, port, username);
					INetworkEndpoint existingSystem = null;
					if (Cache.TryGetValue(key, out existingSystem))
					{
						// A key taken over from another system drops that system's whole reverse
						// entry, but its other keys stay in Cache.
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
				ReverseCache.Add(value, lookupValuesList);
			}
		}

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
					// The key is rebuilt from the system's current Port and Username, so it only
					// matches entries stored under those same values.
					string key = string.Format("{0}:{1}:{2}", lookupValue, system.Port, system.Username);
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

		private static bool FindCachedSystem(string hostnameOrIpAddress, int port, string username, out INetworkEndpoint system)
		{
			// synchronize access to the cache
			lock (typeof(SystemFactory))
			{
				// The host name is lowercased here to match the lowercased keys.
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

				// With no username the key ends in "host:port:", so the first cached entry for any
				// user on that host and port is returned.
				lookupKey = Cache.Keys.FirstOrDefault(item => item.StartsWith(lookupKey));
				if (lookupKey == null)
					return false;

				return Cache.TryGetValue(lookupKey, out system);
			}
		}

		private static INetworkEndpoint FindSystem(string hostnameOrIpAddress, int port, string username)
		{
			INetworkEndpoint system = null;

			// Returns null on a cache hit and, after a miss, returns the out value, which is then
			// null.
			if (FindCachedSystem(hostnameOrIpAddress, port, username, out system))
				return null;

			return system;
		}


		#endregion Private Functions

		private static List<INetworkEndpoint> _systems = null;
	}
}
