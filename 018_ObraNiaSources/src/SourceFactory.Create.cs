using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using ObraNia.Sources.Integration.Dranetia.DranetiaEndura;
using Integral.Common.Net;

namespace ObraNia.Sources
{
	// Creating recorder sources, apart from SourceFactory.cs because it needs every recorder type.
	public partial class SourceFactory
	{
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
