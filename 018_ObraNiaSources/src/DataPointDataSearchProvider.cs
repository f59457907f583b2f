/*
 * Runs paged transaction searches against one DataPoint connection and also serves as its own
 * search result, holding results, count and paging state. Search chooses the query by the runtime
 * type of SearchCriteria: an Equation, a DataPointFilter, or otherwise a plain date-range query.
 * It passes the page number and page size by reference so the connection can change them. Once
 * Search has been called, changing the time range, criteria, page number or page size runs it
 * again. Each private setter raises its change event only when the value differs. Count and page
 * size changes also raise PageCountChanged when the derived page count moves.
 */
using System;
using System.ComponentModel;
using Equations;

namespace ObraNia.Sources
{
	/// <summary>
	/// Provides functionality to search DataPoint data sources.
	/// </summary>
	internal sealed class DataPointDataSearchProvider : IDataSearchProvider, IDisposable, IDataSearchResult
	{
		/// <summary>
		/// _searched turns on automatic re-searching in the property setters; it is set by the
		/// first Search call and never cleared.
		/// </summary>
		private bool _isDisposed, _searched;
		private DateTime _startTime = DateTime.MinValue;
		private DateTime _endTime = DateTime.MaxValue;
		private DataPointConnection _connection;
		private object _searchCriteria;
		private IDataChannel _channel;
		private int _count;
		private int _pageNumber;
		private int _pageSize = 100;
		private DataTransaction[] _results;
		private IDataSearch _searchSource;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointDataSearchProvider"/> class.
		/// </summary>
		/// <param name="connection">The <see cref="connection"/>.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="connection"/> is null.</exception>
		public DataPointDataSearchProvider( DataPointConnection connection )
		{
			if ( connection == null )
			{
				throw new ArgumentNullException( "connection" );
			}

			_connection = connection;
		}

		#region IDataSearchProvider Members

		public DateTime StartTime
		{
			get
			{
				return _startTime;
			}
			set
			{
				// Setting the value it already has does nothing, so no extra search runs.
				if ( !DateTime.Equals( StartTime, value ) )
				{
					_startTime = value;

					if ( _searched )
					{
						Search();
					}
				}
			}
		}

		public DateTime EndTime
		{
			get
			{
				return _endTime;
			}
			set
			{
				if ( !DateTime.Equals( EndTime, value ) )
				{
					_endTime = value;

					if ( _searched )
					{
						Search();
					}
				}
			}
		}

		public object SearchCriteria
		{
			get
			{
				return _searchCriteria;
			}
			set
			{
				// Compared by reference, so an equal but distinct criteria object still starts a
				// new search.
				if ( !object.ReferenceEquals( SearchCriteria, value ) )
				{
					_searchCriteria = value;

					if ( _searched )
					{
						Search();
					}
				}
			}
		}

		public IDataChannel InputChannel
		{
			get
			{
				return _channel;
			}
			set
			{
				if ( value == null )
				{
					return;
				}

				// The input channel can be set only once; later assignments and any null value are
				// ignored.
				if ( InputChannel == null )
				{
					_channel = value;
				}
			}
		}

		public IDataSearchResult SearchResult
		{
			get
			{
				return this;
			}
		}

		public IDataSearch SearchSource
		{
			get
			{
				return _searchSource;
			}
			set
			{
				_searchSource = value;
			}
		}

		public void Search()
		{
			_searched = true;

			var host = _connection;
			// A channel that is not a DataPointDataChannel becomes null here and is passed to the
			// connection as null.
			var channel = InputChannel as DataPointDataChannel;
			DataTransaction[] results = null;
			int count = 0;
			int pageNumber = PageNumber;
			int pageSize = PageSize;

			// After Dispose the connection is null, so results stay null and count 0, and the
			// setters below clear the previous state.
			if ( host != null )
			{
				var searchQueryObject = SearchCriteria;

				if ( searchQueryObject is Equation )
				{
					results = host.GetTransactionsByQuery( channel, (Equation) searchQueryObject, StartTime, EndTime,
						ref pageNumber, ref pageSize, out count );
				}
				else if ( searchQueryObject is DataPointFilter )
				{
					results = host.GetTransactionsByFilter( channel, (DataPointFilter) searchQueryObject, StartTime, EndTime,
						ref pageNumber, ref pageSize, out count );
				}
				else
				{
					results = host.GetTransactionsByDate( channel, StartTime, EndTime, ref pageNumber, ref pageSize, out count );
				}
			}

			// The values returned by the connection are written back through the private setters,
			// which raise events but do not start another search.
			SetPageNumber( pageNumber );
			SetPageSize( pageSize );
			SetCount( count );
			SetResults( results );
		}

		public bool IsDisposed
		{
			get
			{
				return _isDisposed;
			}
		}

		public void Dispose()
		{
			if ( IsDisposed )
			{
				return;
			}

			_isDisposed = true;
			_connection = null;
		}
		#endregion

		#region IDataSearchResult Members

		public void First()
		{
			PageNumber = 0;
		}

		public void Last()
		{
			// PageCount is one past the last page index; the PageNumber setter clamps it to
			// PageCount - 1.
			PageNumber = PageCount;
		}

		public void Next()
		{
			PageNumber++;
		}

		public void Previous()
		{
			PageNumber--;
		}

		public ListSortDirection SortDirection
		{
			get
			{
				return ListSortDirection.Ascending;
			}
			set
			{
				throw new NotImplementedException( "SortDirection" );
			}
		}

		#endregion

		/// <summary>
		/// Contains the query results.
		/// </summary>
		public DataTransaction[] Results
		{
			get
			{
				if ( _results == null )
				{
					// Returns a new empty array instead of null, so callers can always read
					// Length.
					return new DataTransaction[0];
				}

				return _results;
			}
		}

		private void SetResults( DataTransaction[] value )
		{
			if ( Results != value )
			{
				_results = value;

				OnResultsChanged();
			}
		}


		/// <summary>
		/// Occurs when results changed.
		/// </summary>
		public event EventHandler ResultsChanged;

		private void OnResultsChanged()
		{
			var eh = ResultsChanged;

			if ( eh != null )
			{
				eh( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Contains the count of tag events that result from the query.
		/// </summary>
		public int Count
		{
			get
			{
				return _count;
			}
		}

		private void SetCount( int value )
		{
			if ( Count != value )
			{
				// PageCount is read before _count changes so a change can be detected afterwards.
				// With a PageSize of 100, going from 250 to 300 stays at 3 pages and raises no
				// PageCountChanged; going from 300 to 301 gives 4 pages and raises it.
				int pageCount = PageCount;

				_count = value;

				OnCountChanged();

				if ( PageCount != pageCount )
				{
					OnPageCountChanged();
				}
			}
		}

		/// <summary>
		/// Occurs when count changed.
		/// </summary>
		public event EventHandler CountChanged;

		private void OnCountChanged()
		{
			var eh = CountChanged;

			if ( eh != null )
			{
				eh( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Indicates page of the event to query for.
		/// </summary>
		public int PageNumber
		{
			get
			{
				return _pageNumber;
			}
			set
			{
				// Clamped to 0..PageCount-1. With Count 0 the lower check runs last, so the
				// page number stays 0.
				if ( value >= PageCount )
				{
					value = PageCount - 1;
				}

				if ( value < 0 )
				{
					value = 0;
				}

				// Only a page number that still differs after clamping is stored and, once
				// searched, re-queried.
				if ( PageNumber != value )
				{
					SetPageNumber( value );

					if ( _searched )
					{
						Search();
					}
				}
			}
		}

		private void SetPageNumber( int value )
		{
			if ( PageNumber != value )
			{
				_pageNumber = value;

				OnPageNumberChanged();
			}
		}

		/// <summary>
		/// Occurs when page number changed.
		/// </summary>
		public event EventHandler PageNumberChanged;

		private void OnPageNumberChanged()
		{
			var eh = PageNumberChanged;

			if ( eh != null )
			{
				eh( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Indicates size of queried page.
		/// </summary>
		public int PageSize
		{
			get
			{
				return _pageSize;
			}
			set
			{
				if ( PageSize != value )
				{
					if ( value > 0 )
					{
						// Keeps about the same position across a resize. For example, page 3 at
						// size 100 starts at item 300; at size 250 this gives floor(3 * 100 / 250)
						// = 1, the page covering items 250 to 499.
						SetPageNumber( (int) Math.Floor( PageNumber * ( (Double) PageSize / (Double) value ) ) );
						SetPageSize( value );

						if ( _searched )
						{
							Search();
						}
					}
					else
					{
						// Zero or negative sizes are rejected; this check is reached only when the
						// value differs from the current size.
						throw new ArgumentException( "value <= 0" );
					}
				}
			}
		}

		private void SetPageSize( int value )
		{
			if ( PageSize != value )
			{
				int pageCount = PageCount;

				_pageSize = value;

				OnPageSizeChanged();

				if ( PageCount != pageCount )
				{
					OnPageCountChanged();
				}
			}
		}

		/// <summary>
		/// Occurs when page size changed.
		/// </summary>
		public event EventHandler PageSizeChanged;

		private void OnPageSizeChanged()
		{
			var eh = PageSizeChanged;

			if ( eh != null )
			{
				eh( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Contains count of pages calculated by <see cref="Count"/> and <see cref="PageSize">page size</see>.
		/// </summary>
		public int PageCount
		{
			get
			{
				// For example, 250 items at 100 per page give ceil(2.5) = 3 pages, and 0 items
				// give 0 pages.
				return (int) Math.Ceiling( Count / (Double) PageSize );
			}
		}

		/// <summary>
		/// Occurs when page count changed.
		/// </summary>
		public event EventHandler PageCountChanged;

		private void OnPageCountChanged()
		{
			var eh = PageCountChanged;

			if ( eh != null )
			{
				eh( this, EventArgs.Empty );
			}
		}
	}
}
