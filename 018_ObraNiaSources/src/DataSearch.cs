/*
 * Runs one search across several data channels and keeps one result per channel. Channels go into
 * InputChannels, and an added channel whose Source is not an IDataSource is taken back out at
 * once. Each Search overload stores its criteria and calls SearchCore. SearchCore disposes the
 * previous results, then asks each channel with a searchable source for a provider, gives it the
 * shared time range, page size and criteria, and runs it. Removing a channel, starting a new
 * search or disposing the search disposes the held results that are IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;

using Equations;
using Integral.Common.Utility;
using IDataSource = ObraNia.Sources.IDataSource;

namespace ObraNia.Sources
{
	public class DataSearch : IDataSearch, IDisposable
	{
		private DateTime _start;
		private DateTime _end;

		private object _criteria;
		/// <summary>
		/// Keyed by channel, so one channel holds at most one result, and a result is dropped and
		/// disposed when its channel leaves InputChannels.
		/// </summary>
		private IDictionary<IDataChannel, IDataSearchResult> _results;

		private DataChannelCollection _input = new DataChannelCollection();
		private int _pageSize = 100;

		public DataSearch()
		{
			_results = new Dictionary<IDataChannel, IDataSearchResult>();

			_input.ListChanging += Input_ListChanging;
			_input.ListChanged += Input_ListChanged;
		}

		public void Dispose()
		{
			CleanupSearchResults();
		}

		/// <summary>
		/// This runs before the item leaves the list, so e.NewIndex still points at the channel
		/// being deleted and its result can still be looked up.
		/// </summary>
		private void Input_ListChanging( object sender, ListChangedEventArgs e )
		{
			if( e.ListChangedType == ListChangedType.ItemDeleted )
			{
				IDataChannel channel = _input[e.NewIndex];
				if( _results.ContainsKey( channel ) )
				{
					var disposable = _results[channel] as IDisposable;
					if( disposable != null )
						disposable.Dispose();

					_results.Remove( channel );
				}
			}
		}

		private void Input_ListChanged( object sender, ListChangedEventArgs e )
		{
			if( e.ListChangedType == ListChangedType.ItemAdded )
			{
				var source = _input[e.NewIndex].Source as IDataSource;
				if( source == null )
				{
					// Remove the item that could not be added.
					_input.RemoveAt( e.NewIndex );
				}
			}
		}

		public DataChannelCollection InputChannels
		{
			get { return _input; }
		}
		public DateTime StartTime
		{
			get { return _start; }
			set { _start = value; }
		}
		public DateTime EndTime
		{
			get { return _end; }
			set { _end = value; }
		}

		[DefaultValue( 100 )]
		public int PageSize
		{
			get { return _pageSize; }
			set { _pageSize = value; }
		}

		/// <summary>
		/// Returns a fresh array copy in the dictionary's enumeration order, so callers can't add
		/// or remove stored results through it.
		/// </summary>
		public IDataSearchResult[] SearchResults
		{
			get
			{
				IDataSearchResult[] array = new IDataSearchResult[_results.Count];
				_results.Values.CopyTo( array, 0 );
				return array;
			}
		}

		public void Search()
		{
			_criteria = null;
			SearchCore();
		}

		public void Search( Equation query )
		{
			_criteria = query;
			SearchCore();
		}

		public void Search( IDataFilter filter )
		{
			_criteria = filter;
			SearchCore();
		}

		protected virtual void SearchCore()
		{
			// Old results are disposed before any provider runs, so a search with no searchable
			// channels leaves SearchResults empty.
			CleanupSearchResults();

			foreach( IDataChannel channel in InputChannels )
			{
				var searchable = channel.Source as ISearchableDataSource;
				if( searchable != null )
				{
					var provider = searchable.CreateDataSearchProvider() as IDataSearchProvider;
					provider.StartTime = StartTime;
					provider.EndTime = EndTime;
					provider.PageSize = PageSize;
					provider.SearchCriteria = _criteria;
					provider.InputChannel = channel;
					provider.SearchSource = this;
					provider.Search();

					IDataSearchResult result = provider.SearchResult;
					if( result != null )
					{
						// Add throws if the same channel appears twice in InputChannels, because
						// results are keyed by channel.
						_results.Add( channel, result );
					}
					else
					{
						// We don't need the provider anymore if we don't
						// have a search result for the channel
						provider.Dispose();
					}
				}
			}
		}

		private void CleanupSearchResults()
		{
			foreach( IDataSearchResult result in _results.Values )
			{
				var disposable = result as IDisposable;
				if( disposable != null )
					disposable.Dispose();
			}

			_results.Clear();
		}
	}
}
