using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using ObraNia.Sources.Integration.Dranetia.DranetiaEndura;
using Integral.Common.Net;

namespace ObraNia.Sources
{
	/// <summary>
	/// Process-wide registry of endpoints plus a lookup cache keyed "host:port:user", so repeated
	/// requests for the same address, port and user reuse one connection.
	/// </summary>
	public class SourceFactory
	{
		#region Private Static Fields
		[NotNull]
		private static SourceFactory _instance;
		#endregion

		/// <summary>
		/// Values may be null: a cached null records a failed lookup so callers do not retry it on
		/// every call.
		/// </summary>
		private Dictionary<string, INetworkEndpoint> _cache = new Dictionary<string, INetworkEndpoint>();
		[NotNull]
		private List<INetworkEndpoint> _sources;

		[NotNull]
		private string _userName;
		[NotNull]
		private string _password;

		/// <summary>
		/// The default username which should be used to authenticate endpoint connections.
		/// </summary>
		[NotNull]
		public string Username
		{
			get { return _userName; }
			set { _userName = value; }
		}

		/// <summary>
		/// The default password which should be used to authenticate endpoint connections.
		/// </summary>
		[NotNull]
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		[NotNull]
		public static SourceFactory Instance
		{
			get
			{
				// Locks on the type object, so any other code locking typeof(SourceFactory)
				// contends with this getter.
				lock (typeof(SourceFactory))
				{
					if (_instance == null)
					{
						_instance = new SourceFactory();
					}
					return _instance;
				}
			}
		}

		[NotNull]
		public IEnumerable<INetworkEndpoint> Sources
		{
			get
			{
				if (_sources == null) return new INetworkEndpoint[0];
				// Returns a copy so callers can enumerate while other threads add or remove
				// sources.
				return _sources.ToArray();
			}
		}

		[CanBeNull]
		public T FindSource<T>([NotNull] string hostnameOrIpAddress, int port) where T : INetworkEndpoint
		{
			// Tries the configured user first, then falls back to an empty username, which
			// FindSource treats as matching any user.
			var source = this.FindSource<T>(hostnameOrIpAddress, port, _userName);
			// Something to support old behaviour
			if (source == null && !string.IsNullOrEmpty(_userName))
			{
				source = this.FindSource<T>(hostnameOrIpAddress, port, string.Empty);
			}
			return source;
		}

		[CanBeNull]
		public T FindSource<T>([NotNull] string hostnameOrIpAddress, int port, [NotNull] string username) where T : INetworkEndpoint
		{
			INetworkEndpoint source;
			// A cache hit returns whatever was stored, including a cached null, without searching
			// the source list again.
			if (!FindCachedSource(hostnameOrIpAddress, port, username, out source))
			{
				string ipaddress;
				string host;
				source = FindSource(hostnameOrIpAddress, port, username, out ipaddress, out host);
			}

			try
			{
				// An endpoint of a different concrete type yields default(T), so a mismatched type
				// looks the same as not found.
				return (T)source;
			}
			catch (InvalidCastException)
			{
				return default(T);
			}
		}

		/// <summary>
		/// Find an already instantiate source starting at the name/ipaddress given. if not found create a new instance
		/// Users temporaly if you need to create a source before the complete source list is populated.
		/// i.e. for live views
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="ipAddressOrHostName">IP Address of the source</param>
		/// <param name="ipPort">Port of the source</param>
		/// <returns>Instantiated INetworkEndpoint</returns>
		[Obsolete("Connect to IntegralSystem object rather than directly to the recorder")]
		[CanBeNull]
		public T FindOrCreateSource<T>([NotNull] string ipAddressOrHostName, int ipPort) where T : INetworkEndpoint
		{
			return FindOrCreateEndpoint<T>(ipAddressOrHostName, ipPort);
		}

		/// <summary>
		/// Find an already instantiate source starting at the name/ipaddress given. if not found create a new instance
		/// Users temporaly if you need to create a source before the complete source list is populated.
		/// i.e. for live views
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="ipAddressOrHostName">IP Address of the source</param>
		/// <param name="ipPort">Port of the source</param>
		/// <param name="username">Username to use to connect to the source</param>
		/// <param name="password">Password to use to connect to the source</param>
		/// <returns>Instantiated INetworkEndpoint</returns>
		[Obsolete("Connect to IntegralSystem object rather than directly to the recorder")]
		[CanBeNull]
		public T FindOrCreateSource<T>([NotNull] string ipAddressOrHostName, int ipPort, string username, string password) where T : INetworkEndpoint
		{
			return FindOrCreateEndpoint<T>(ipAddressOrHostName, ipPort, username, password);
		}

		[CanBeNull]
		internal T FindOrCreateEndpoint<T>([NotNull] string hostnameOrIpAddress, int port) where T : INetworkEndpoint
		{
			return FindOrCreateEndpoint<T>(hostnameOrIpAddress, port, _userName, _password);
		}

		[NotNull]
		internal T FindOrCreateEndpoint<T>([NotNull] string hostnameOrIpAddress, int port, [NotNull] string username, [NotNull] string password) where T : INetworkEndpoint
		{
			INetworkEndpoint source;
			// Both a cache miss and a cached null lead to a full lookup, and a new source is
			// created if that lookup still finds nothing.
			var foundCached = FindCachedSource(hostnameOrIpAddress, port, username, out source);

			// Only if we have checked the cache, and found a cached null source do we skip locating the new source
			// Examples of when this can happen are when an ip address has been specified and we don't yet have a source
			// or since CF11 device ip address overrides can be null
			// If we do not skip cached nulls we will be flip-flopping between trying to locate/create the source and saying we
			// already know the current ip is wrong
			if (foundCached && source == null || !foundCached)
			{
				string ipaddress;
				string host;
				// The out arguments are passed as (host, ipaddress), so a host name from DNS ends
				// up in the variable named ipaddress and is tested for null below.
				source = FindSource(hostnameOrIpAddress, port, username, out host, out ipaddress);

				// If the source is null then create a new source
				if (source == null && ipaddress != null)
				{
					source = CreateSource<T>(host, ipaddress, port, username, password);
					AddCachedSource(hostnameOrIpAddress, port, username, source);
				}
			}

			// If the source is not connected we should update the connection parameters, they may have changed
			if (source != null && !source.IsConnected)
			{
				source.Username = username;
				source.Password = password;
			}

			try
			{
				return (T)source;
			}
			catch (InvalidCastException)
			{
				return default(T);
			}
		}

		/// <summary>
		/// Close the connection with a source and remove it from the list of sources
		/// </summary>
		/// <param name="source">The network endpoint to remove</param>
		public void RemoveEndpoint(INetworkEndpoint source)
		{
			RemoveEndpoint(source, true);
		}

		internal void RemoveEndpoint(INetworkEndpoint source, bool dispose)
		{
			// If the source is in the list, remove it and close the connection to it
			var found = false;
			// Cache and list are changed under the lock, but Close and Dispose run after it is
			// released, so slow shutdowns do not block other lookups.
			lock (this)
			{
				if (_sources == null)
				{
					return;
				}
				if (_sources.Contains(source))
				{
					found = true;
					ClearCache(source);
					_sources.Remove(source);
				}
			}
			// With dispose false the endpoint is only removed from the registry and stays open for
			// the caller.
			if (dispose)
			{
				if (found)
				{
					// Explicitly close the source, don't rely on the dispose to do this
					source.Close();

					// If the source is disposable, dispose it
					var disp = source as IDisposable;
					if (disp != null)
					{
						disp.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Close all connections and remove all sources
		/// </summary>
		public void RemoveAllEndpoints()
		{
			lock (this)
			{
				if (_sources == null)
				{
					return;
				}
				// Unlike RemoveEndpoint, sources here are closed while the lock is held.
				ClearCache();
				foreach (INetworkEndpoint source in _sources)
				{
					// Explicitly close the source, dont rely on the dispose to do this
					source.Close();
					var disp = source as IDisposable;
					if (disp != null)
					{
						disp.Dispose();
					}
				}
				_sources.Clear();
			}
		}

		private INetworkEndpoint CreateRecorder(string host, string address, int port, string username, string password)
		{
			return new RViewSource(host, address, username, password, port);
		}

		private INetworkEndpoint CreateDranetia8x00Source(string host, string address, int port, string username, string password)
		{
			return new Dranetia8x00Source(host, address, port, username, password);
		}

		private INetworkEndpoint CreateDranetia4600Source(string host, string address, int port, string username, string password)
		{
			return new Dranetia4600Source(host, address, port, username, password);
		}

		private INetworkEndpoint CreateDranetiaEnduraSource(string host, string address, int port, string username, string password)
		{
			return new DranetiaEnduraSource(host, address, port, username, password);
		}

		private void AddCachedSource(string hostnameOrIpAddress, int port, string username, INetworkEndpoint value)
		{
			lock (this)
			{
				var key = string.Format("{0}:{1}:{2}", hostnameOrIpAddress, port, username);
				if (_cache.ContainsKey(key))
				{
					_cache[key] = value;
				}
				else
				{
					_cache.Add(key, value);
				}
			}
		}

		private void ClearCache([NotNull] INetworkEndpoint source)
		{
			lock (this)
			{
				if (_cache != null)
				{
					var keys = new List<string>();
					foreach (var e in _cache)
					{
						// Keys are collected first because a Dictionary cannot be modified while
						// it is being enumerated.
						if (e.Value == source)
						{
							keys.Add(e.Key);
						}
					}
					foreach (string key in keys)
					{
						_cache.Remove(key);
					}
				}
			}
		}

		private void ClearCache()
		{
			lock (this)
			{
				if (_cache != null)
				{
					_cache.Clear();
				}
			}
		}

		private bool FindCachedSource(string hostnameOrIpAddress, int port, string username, out INetworkEndpoint source)
		{
			bool result;
			lock (this)
			{
				result = _cache.TryGetValue(string.Format("{0}:{1}:{2}", hostnameOrIpAddress, port, username), out source);
			}
			return result;
		}

		[CanBeNull]
		private INetworkEndpoint FindSource([NotNull] string hostnameOrIpAddress, int port, string username, out string host, out string ipaddress)
		{
			// Both outputs stay null when the text is neither an IP address nor resolvable, and
			// then the caller creates nothing.
			host = null;
			ipaddress = null;

			var ipParsed = false;
			IPAddress ip = IPAddress.None;
			if (IPAddress.TryParse(hostnameOrIpAddress, out ip))
            {
                ipParsed = true;
			}
			else
			{
				ip = null;
                ipParsed = NetworkUtility.DnsResolve(hostnameOrIpAddress, out ip, out host);
            }

			INetworkEndpoint source = null;
			lock (this)
			{
				if (ipParsed)
				{
					ipaddress = ip.ToString();
					if (_sources != null)
					{
						foreach (var s in _sources)
						{
							// Matches either the resolved host or the IP text against the
							// endpoint's IPAddress, case-insensitively; an empty username matches
							// an endpoint with any user.
							if (string.Compare(s.IPAddress, host, true) == 0 && s.Port == port)
							{
								if (string.Compare(s.Username, username) == 0 || string.IsNullOrEmpty(username))
								{
									source = s;
									break;
								}
							}
							if (string.Compare(s.IPAddress, ipaddress, true) == 0 && s.Port == port)
							{
								if (string.Compare(s.Username, username) == 0 || string.IsNullOrEmpty(username))
								{
									source = s;
									break;
								}
							}
						}
					}
				}

				// Cache the result, including nulls, so we avoid trying to setup another connection to this source
				AddCachedSource(hostnameOrIpAddress, port, username, source);
			}

			return source;
		}

		[NotNull]
		private INetworkEndpoint CreateSource<T>([NotNull] string host, [NotNull] string ipaddress, int port, string username, string password)
		{
			INetworkEndpoint source = null;
			lock (this)
			{
				// Create a new source of the given source type
				var sourceType = typeof(T);
				// Checks run in this order, so the first matching concrete type wins; a T matching
				// none of them gives null and nothing is registered.
				if (typeof(Dranetia8x00Source).IsAssignableFrom(sourceType))
				{
					source = CreateDranetia8x00Source(host, ipaddress, port, username, password);
				}
				else if (typeof(DranetiaEnduraSource).IsAssignableFrom(sourceType))
				{
					source = CreateDranetiaEnduraSource(host, ipaddress, port, username, password);
				}
				else if(typeof(Dranetia4600Source).IsAssignableFrom(sourceType))
				{
					source = CreateDranetia4600Source(host, ipaddress, port, username, password);
				}
				else if (typeof(IRecorder).IsAssignableFrom(sourceType))
				{
					source = CreateRecorder(host, ipaddress, port, username, password);
				}

				// If we managed to create a source
				if (source != null)
				{
					if (_sources == null)
					{
						_sources = new List<INetworkEndpoint>();
					}
					_sources.Add(source);
					// Also cached under the endpoint's own address, port and user, so later
					// lookups by those values find it directly.
					AddCachedSource(source.IPAddress, source.Port, source.Username, source);
				}
			}

			return source;
		}
	}
}
