using System;
using Equations.Translators;
using GardaRia.ServiceReferences.TD;

namespace ObraNia.Sources
{
	/// <summary>
	/// Contains data specific to an TD Service Host. 
	/// </summary>
	[Serializable]
	internal sealed class DataPointSource : NetworkSource, ITransactionalDataSource
	{
		private StreamCollection _streams;
		/// <summary>
		/// The connection is not serialized; the Connection getter creates a fresh one lazily after
		/// deserialization.
		/// </summary>
		[NonSerialized]
		private DataPointConnection _connection;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointSource"/> class.
		/// </summary>
		public DataPointSource()
		{
			
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointSource"/> class.
		/// </summary>
		/// <param name="name">An arbitrary string that will be used to identify the source. This property defaults to the host name.</param>
		/// <param name="ipAddress">The ip address where the properties point to.</param>
		/// <param name="port">The port where the properties point to.</param>
		public DataPointSource( string name, string ipAddress, int port )
			: base( name, ipAddress, port, String.Empty, String.Empty )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointSource"/> class.
		/// </summary>
		/// <param name="name">An arbitrary string that will be used to identify the source. This property defaults to the host name.</param>
		/// <param name="ipAddress">The ip address where the properties point to.</param>
		/// <param name="port">The port where the properties point to.</param>
		/// <param name="username">An username for logging in into the system.</param>
		/// <param name="password">The password associated with the username.</param>
		public DataPointSource( string name, string ipAddress, int port, string username, string password )
			: base( name, ipAddress, port, username, password )
		{
		}

		/// <summary>
		/// Gets DataPoint connection instance.
		/// </summary>
		/// <remarks>
		/// Returns active connection if established otherwise a new connection.
		/// </remarks>
		internal DataPointConnection Connection
		{
			get
			{
				// Created on first use and reused after that, so Connection never returns null
				// here.
				if ( _connection == null )
				{
					_connection = new DataPointConnection( this );
				}

				return _connection;
			}
		}

		#region Source Overrides

		public override SourceType Type
		{
			get
			{
				return base.Type | SourceType.Data;
			}
		}

		protected override ConnectionState OpenCore()
		{
			RaiseExceptionIfNecessary();
			
			var conn = Connection;

			if ( conn != null )
			{
				conn.Open();

				// Reported as logged in only when the open produced a host; otherwise
				// disconnected.
				if ( conn.TDHost != null )
				{
					return ConnectionState.LoggedIn;
				}
			}

			return ConnectionState.Disconnected;
		}

		protected override void CloseCore()
		{
			var conn = Connection;

			if ( conn != null )
			{
				conn.Close();
			}
		}

		protected override StreamCollection GetStreams( StreamCollection oldStreams )
		{
			StreamCollection newStreams = new StreamCollection();

			var conn = Connection;

			if ( conn != null )
			{
				newStreams.AddRange( conn.Channels );
			}

			// New streams are matched against the previous ones so existing stream objects can be
			// kept.
			return MatchStreams( newStreams, oldStreams );
		}

		#endregion

		#region ISearchableDataSource Overrides

		public object CreateSearchProvider()
		{
			RaiseExceptionIfNecessary();

			return new DataPointSearchProvider( Connection );
		}

		#endregion

		/// <summary>
		/// Gets a list of all the data channel types configured on the TD Service Host.
		/// </summary>
		/// <remarks>
		/// Call this method only after calling <see cref="Source.Login"/> successfully.
		/// </remarks>
		public DataChannelTypeCollection DataChannelTypes
		{
			get
			{
				var conn = Connection;

				if ( conn != null )
				{
					return conn.DataChannelTypes;
				}
			
				return new DataChannelTypeCollection();
			}
		}

		public DataChannelTypeCollection GetDataChannelTypesByDriverManager( string driverManagerName )
		{
			var conn = Connection;

			if ( conn != null )
			{
				return conn.GetDataChannelTypesByDriverManager(driverManagerName);
			}

			return new DataChannelTypeCollection();
		}

		/// <summary>
		/// Gets a list of all the data filters configured on the TD Service Host.
		/// </summary>
		/// <remarks>
		/// Call this method only after calling <see cref="Source.Login"/> successfully.
		/// </remarks>
		public DataFilterCollection Filters
		{
			get
			{
				var conn = Connection;

				if ( conn != null )
				{
					return conn.Filters;
				}

				return new DataFilterCollection();
			}
		}
		/// <summary>
		/// Cache of the last host bias and the time it was requested for.
		/// </summary>
		private TimeSpan _previousHostBias;
		private DateTime _previousHostBiasRequestTime = DateTime.MinValue;

		/// <summary>
		/// Gets TimeSpan from host between UTC time and that at given time.
		/// </summary>
		/// <param name="gmtTime">The gmt time.</param>
		public TimeSpan GetHostBiasForTime( DateTime gmtTime )
		{
			int standardBias = 0;
			int dstBias = 0;
			
			try
			{
				TimeSpan tsHostBias = gmtTime.Subtract( _previousHostBiasRequestTime );
				// Asks the host again only when the requested time is more than an hour away from
				// the cached one or falls in a different hour.
				if ( tsHostBias.TotalMinutes > 60 || tsHostBias.TotalMinutes < -60 ||
					gmtTime.Hour != _previousHostBiasRequestTime.Hour )
				{

					// Uses _connection directly, not Connection, so before any connection exists
					// this throws and the cached value is returned.
					_connection.GetTimeZoneBiasValues( gmtTime, out standardBias, out dstBias );
					// Bias values are minutes: standard 300 plus DST -60 gives a 4 hour span.
					_previousHostBias = new TimeSpan( 0, ( standardBias + dstBias ), 0 );
					_previousHostBiasRequestTime = gmtTime;
				}
			}
			catch ( Exception )
			{
			}
			// On failure the previous bias is returned, which is zero before the first successful
			// request.
			return _previousHostBias;
		}

		#region ITransactionalDataSource Members

		public DateTime CurrentUtcTime
		{
			get
			{
				return System.DateTime.UtcNow;
			}
		}

		public object CreateDataSearchProvider()
		{
			RaiseExceptionIfNecessary();

			return new DataPointDataSearchProvider( Connection );
		}

		#endregion
		#region IDisposable Members

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( _connection != null )
				{
					_connection.Dispose();
					_connection = null;
				}

				if ( _streams != null )
				{
					_streams.Clear();
					_streams = null;
				}
			}

			base.Dispose( disposing );
		}

		#endregion

		internal OSDCountDisplay[] GetDataCountOverlaysByCamera( int cameraNumber, string digitalSentryIpAddress, int digitalSentryIpPort )
		{
			var conn = Connection;

			if ( conn != null )
			{
				return conn.GetOSDCountDisplayByCamera( cameraNumber, digitalSentryIpAddress, digitalSentryIpPort );
			}

			return new OSDCountDisplay[] { };
		}
	}
}
