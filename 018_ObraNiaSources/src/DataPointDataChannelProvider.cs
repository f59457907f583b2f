/*
 * Polls a DataPoint connection for new transaction items on one data channel and passes them to a
 * render helper. On the first tick there are two cases. If the initial history limit is 0, it
 * records only the newest item ID. Otherwise it fetches up to that many items from the recent time
 * window. Later ticks ask only for items after the stored ID. After each non-empty poll the last
 * item's ID is remembered, and the render helper is created on the first data that arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObraNia.Sources
{
	internal sealed class DataPointDataChannelProvider : PollingDataProvider
	{
		private DataChannelRenderHelper _renderer;
		/// <summary>
		/// The value -1 means nothing has been polled yet, so the next tick does the initial fetch;
		/// Dispose resets it to -1.
		/// </summary>
		private Int64 _lastPolledItemId = -1;

		internal DataPointDataChannelProvider( DataPointDataChannel dataChannel, RenderParameter parameter )
			: base( dataChannel, parameter )
		{
		}

		protected override void PollingTimerTick()
		{
			DataTransactionItemCollection items = null;
			DataPointConnection ho = Connection;
			DateTime utcNow = DateTime.UtcNow;

			if ( ho != null )
			{
				try
				{
					if ( _lastPolledItemId < 0 )
					{
						// A limit of 0 means no history is wanted: only the current newest ID is
						// stored, so later polls return only items that arrive afterwards.
						if ( InitialHistoricalItemsLimit == 0 )
						{
							_lastPolledItemId = ho.GetMostRecentTransactionItemId( DataChannel );
						}
						else
						{
							// With the defaults this asks for the last 5 minutes up to now, capped
							// at 50 items.
							items = ho.GetTransactionItemsByDate( DataChannel, utcNow.Subtract( InitialHistoricalTimeLimit ),
								utcNow, InitialHistoricalItemsLimit );
						}
					}
					else
					{
						items = ho.GetTransactionItemsSinceLastID( DataChannel, _lastPolledItemId );
					}
				}
				catch ( Exception e )
				{
					Integral.ErrorHandler.ErrorDebug.DebugMsg( "Failed to poll for TransactionItems on [{0}]. {1}",
						( (INetworkSource) DataChannel.Source ).IPAddress,
						e.Message );

					// A failed poll sets the polling interval to 30 seconds; nothing in this
					// method sets it back.
					Interval = new TimeSpan( 0, 0, 30 );
				}

				if ( items != null && items.Count > 0 )
				{
					// The last item is taken as the point to continue from, so later polls depend
					// on items coming back in ID order.
					_lastPolledItemId = items[items.Count - 1].ID;
				}
			}

			// process available data...
			if ( items != null && items.Count > 0 )
			{
				if ( _renderer == null )
				{
					_renderer = DataChannelRenderHelper.GetRenderHelper( RenderInfo );
				}

				DataTransactionItem last = items[items.Count - 1];

				if ( items.Count == 1 )
				{
					_renderer.Add( last );
				}
				else
				{
					_renderer.AddRange( items.ToArray() );
				}

				_renderer.Select( last );
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( _renderer != null )
				{
					_renderer.Dispose();
					_renderer = null;
				}

				_lastPolledItemId = -1;
			}

			base.Dispose( disposing );
		}

		private DataPointConnection Connection
		{
			get
			{
				DataPointSource source = (DataPointSource) DataChannel.Source;

				return source.Connection;
			}
		}

		private DataPointDataChannel DataChannel
		{
			get
			{
				return (DataPointDataChannel) base.DataChannel;
			}
		}

		private int InitialHistoricalItemsLimit
		{
			get
			{
				IStreamRenderInfo renInfo = RenderInfo;
				int value;
				if ( renInfo != null && RenderParameter.TryGetValue<Int32>( "DATA_INITIALHISTORICALITEMS", out value, renInfo.RenderParameters ) )
				{
					// Negative values are clamped to 0, which makes the first tick skip history.
					if ( value < 0 )
						return 0;
					return value;
				}
				return 50;

			}
		}

		private TimeSpan InitialHistoricalTimeLimit
		{
			get
			{
				IStreamRenderInfo renInfo = RenderInfo;
				TimeSpan value;
				if ( renInfo != null && RenderParameter.TryGetValue<TimeSpan>( "DATA_INITIALHISTORICALTIME", out value, renInfo.RenderParameters ) )
				{
					if ( value < TimeSpan.Zero )
						return TimeSpan.Zero;
					return value;
				}
				return new TimeSpan( 0, 5, 0 ); // Default 5 minutes
			}
		}

		private IDataFilter Filter
		{
			get
			{
				IStreamRenderInfo renInfo = RenderInfo;
				IDataFilter value;
				if ( renInfo != null && RenderParameter.TryGetValue<IDataFilter>( "DATA_FILTER", out value, renInfo.RenderParameters ) )
					return value;
				return null;
			}
		}
	}
}
