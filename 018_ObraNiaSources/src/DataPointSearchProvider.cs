/*
 * Finds which input data channels on one DataPoint connection have transactions in the search time
 * range. Each of those is reported as a seekable output stream carrying the range and its sample
 * count. Only streams whose source uses this provider's connection are accepted as inputs.
 */
using System;
using ObraNia.Sources;

namespace ObraNia.Sources
{
	internal sealed class DataPointSearchProvider : SearchProviderBase
	{
		private DataPointConnection _connection;

		public DataPointSearchProvider( DataPointConnection connection )
		{
			if ( connection == null )
			{
				throw new ArgumentNullException( "connection" );
			}

			_connection = connection;
		}

		protected override bool OnBeforeInputStreamAdded( IStream stream )
		{
			if ( stream == null )
			{
				return false;
			}

			DataPointSource source = stream.Source as DataPointSource;

			return source != null && object.ReferenceEquals( _connection, source.Connection );
		}

		protected override bool OnSearch( Action<StreamCollection, Exception> callback )
		{
			StreamCollection outputStreams = new StreamCollection();

			// A channel whose count query throws is skipped so the others still run; channels with
			// no transactions are left out too.
			foreach ( DataPointDataChannel channel in InputStreams.DataChannels )
			{
				try
				{
					int count = _connection.GetTransactionCountByDate( channel, StartTime, EndTime );

					if ( count > 0 )
					{
						var info = new DataPointSeekableDataChannel( channel );

						info.TimeStart = StartTime;
						info.TimeEnd = EndTime;
						info.SampleCount = count;
						info.Source = OutputStreamsSource;

						outputStreams.Add( info );
					}
				}
				catch ( Exception )
				{
					continue;
				}
			}

			// The callback runs before this method returns, always with a null exception.
			callback( outputStreams, null );

			return true;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				_connection = null;
			}

			base.Dispose( disposing );
		}
	}
}
