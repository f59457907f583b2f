using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Integral.Common.Net;

namespace ObraNia.Sources
{
	/// <summary>
	/// Process-wide registry of endpoints plus a lookup cache keyed "host:port:user", so repeated
	/// requests for the same address, port and user reuse one connection.
	/// </summary>
	public partial class SourceFactory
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

	}
}
