using System;
using System.Collections.Generic;
using GardaRia.ServiceReferences.TD;

namespace ObraNia.Sources
{
	/// <summary>
	/// Represents a data point field.
	/// </summary>
	[Serializable]
	internal sealed class DataPointField : IDataField
		, IComparable<DataPointField>
		, IComparable
	{
		/// <summary>
		/// A field is identified by its source and the server-side field Id; see Equals and
		/// GetHashCode.
		/// </summary>
		private DataPointSource _source;
		private DataPointChannelType _type;
		private GardaRia.ServiceReferences.TD.Field _info;

		internal DataPointField( DataPointSource source, DataPointChannelType type,
			GardaRia.ServiceReferences.TD.Field info )
		{
			if ( source == null )
			{
				throw new ArgumentNullException( "source" );
			}

			if ( type == null )
			{
				throw new ArgumentNullException( "type" );
			}

			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}

			_source = source;
			_type = type;
			_info = info;
		}

		internal DataPointConnection Connection
		{
			get
			{
				// _source is already a DataPointSource, so this cast only guards the null case.
				var src = Source as DataPointSource;

				if ( src != null )
				{
					return src.Connection;
				}

				return null;
			}
		}

		internal int Id
		{
			get
			{
				return _info.Id;
			}
		}

		#region IDataField Members

		public IDataSource Source
		{
			get
			{
				return _source;
			}
		}

		public string Name
		{
			get
			{
				return _info.Name;
			}
		}

		public IDataChannelType ChannelType
		{
			get
			{
				return _type;
			}
		}

		public DataFieldType DataType
		{
			get
			{
				return (DataFieldType)_info.Type;
			}
		}

		public int DisplayPriority
		{
			get
			{
				return _info.DisplayPriority;
			}
		}

		public bool IsVisibleInLiveByDefault
		{
			get
			{
				return _info.IsVisibleInLiveByDefault;
			}
		}

		public bool IsVisibleInLive
		{
			get
			{
				return _info.IsVisibleInLive;
			}
		}

		public bool IsVisibleInSearchSetupByDefault
		{
			get
			{
				return _info.IsVisibleInSearchSetupByDefault;
			}
		}

		public bool IsVisibleInSearchSetup
		{
			get
			{
				return _info.IsVisibleInSearchSetup;
			}
		}

		public bool IsVisibleInSearchResultsByDefault
		{
			get
			{
				return _info.IsVisibleInSearchResultsByDefault;
			}
		}

		public bool IsVisibleInSearchResults
		{
			get
			{
				return _info.IsVisibleInSearchResults;
			}
		}

		public bool IsVisibleInExportByDefault
		{
			get
			{
				return _info.IsVisibleInExportByDefault;
			}
		}

		public bool IsVisibleInExport
		{
			get
			{
				return _info.IsVisibleInExport;
			}
		}

		public bool IsVisibleInSummary
		{
			get
			{
				return _info.IsVisibleInSummary;
			}
		}

		public bool IsFieldNamePrefixedInSummary
		{
			get
			{
				return _info.IsFieldNamePrefixedInSummary;
			}
		}

		public bool IsUsedForGrouping
		{
			get
			{
				return _info.IsUsedForGrouping;
			}
		}

		public int GroupingPriority
		{
			get
			{
				return _info.GroupingPriority;
			}
		}

		public int SortOrder
		{
			get
			{
				return _info.SortOrder;
			}
		}

		/// <summary>
		/// Returns a sorted IDataField array of all the default Live IDataFields in the collection.
		/// </summary>
		/// <returns>Returns a filtered array of <see cref="IDataField"/> objects based on the collections of IDataFields.</returns>
		/// <param name="fields">The collection of <see cref="IDataField"/> objects is to be filtered down.</param>
		public static IDataField[] GetDefaultLiveFields( IEnumerable<IDataField> fields )
		{
			// Copies the input, so the caller's collection is not filtered in place.
			var result = new List<IDataField>( fields );

			result.RemoveAll( delegate( IDataField f ) { return !f.IsVisibleInLiveByDefault; } );
			// Sort uses the fields' IComparable, ordering by SortOrder, then Name, then DataType.
			result.Sort();

			return result.ToArray();
		}

		/// <summary>
		/// Returns a sorted IDataField array of all the default search IDataFields in the collection.
		/// </summary>
		/// <returns>Returns a filtered array of <see cref="IDataField"/> objects based on the collections of IDataFields.</returns>
		/// <param name="fields">The collection of <see cref="IDataField"/> objects is to be filtered down.</param>
		public static IDataField[] GetDefaultSearchSetupIDataFields( IEnumerable<IDataField> fields )
		{
			var result = new List<IDataField>( fields );

			result.RemoveAll( delegate( IDataField f ) { return !f.IsVisibleInSearchSetupByDefault; } );
			result.Sort();

			return result.ToArray();
		}

		/// <summary>
		/// Returns a sorted IDataField array of all the IDataFields that should show in search results by default in the collection.
		/// </summary>
		/// <returns>Returns a filtered array of <see cref="IDataField"/> objects based on the collections of IDataFields.</returns>
		/// <param name="fields">The collection of <see cref="IDataField"/> objects is to be filtered down.</param>
		public static IDataField[] GetDefaultSearchResultsIDataFields( IEnumerable<IDataField> fields )
		{
			var result = new List<IDataField>( fields );

			result.RemoveAll( delegate( IDataField f ) { return !f.IsVisibleInSearchResultsByDefault; } );
			result.Sort();

			return result.ToArray();
		}

		/// <summary>
		/// Returns a sorted IDataField array of all the IDataField objects that should show in the export window by default in 
		/// the collection.
		/// </summary>
		/// <returns>A filtered array of <see cref="IDataField"/> objects based on the collections of IDataFields.</returns>
		/// <param name="fields">The collection of <see cref="IDataField"/> objects to be filtered down.</param>
		public static IDataField[] GetDefaultExportIDataFields( IEnumerable<IDataField> fields )
		{
			var result = new List<IDataField>( fields );

			result.RemoveAll( delegate( IDataField f ) { return !f.IsVisibleInExportByDefault; } );
			result.Sort();

			return result.ToArray();
		}

		/// <summary>
		/// Returns a sorted IDataField array of all the IDataField objects that are available as summary in the collection.
		/// </summary>
		/// <returns>A filtered array of <see cref="IDataField"/> objects based on the collections of IDataFields.</returns>
		/// <param name="fields">The collection of <see cref="IDataField"/> objects to be filtered down.</param>
		public static IDataField[] GetSummaryIDataFields( IEnumerable<IDataField> fields )
		{
			var result = new List<IDataField>( fields );

			result.RemoveAll( delegate( IDataField f ) { return !f.IsVisibleInSummary; } );
			result.Sort();

			return result.ToArray();
		}

		/// <summary>
		/// Returns a sorted IDataField array of all the IDataField objects that can be user for grouping in search results
		/// in the collection.
		/// </summary>
		/// <returns>An <see cref="IDataField"/> array containing the filtered fields.</returns>
		/// <param name="fields">The <see cref="IDataField"/> objects to be filtered down.</param>
		public static IDataField[] GetGroupingIDataFields( IEnumerable<IDataField> fields )
		{
			var result = new List<IDataField>( fields );

			result.RemoveAll( delegate( IDataField f ) { return !f.IsUsedForGrouping; } );
			// Grouping fields order by GroupingPriority first, then SortOrder, then Name, unlike
			// the default ordering.
			result.Sort( delegate( IDataField a, IDataField b )
			{
				int o = a.GroupingPriority.CompareTo( b.GroupingPriority );

				if ( o == 0 )
				{
					o = a.SortOrder.CompareTo( b.SortOrder );

					if ( o == 0 )
					{
						o = a.Name.CompareTo( b.Name );
					}
				}

				return o;
			} );

			return result.ToArray();
		}

		/// <summary>
		/// Gets the most recent data values for this field.
		/// </summary>
		/// <param name="max">The max number of values to return.</param>
		/// <returns>An array containing the most recent data.</returns>
		public Array GetValues( Int32 max )
		{
			// With no connection an empty array of the field's own element type is returned
			// instead of null.
			var host = Connection;

			if ( host != null )
			{
				return host.GetFieldValuesRecent( this, max );
			}

			return EmptyValueArray;
		}

		/// <summary>
		/// Gets data values for this field between the given times, inclusive.
		/// </summary>
		/// <param name="start">The <see cref="DateTime"/> specifying the start of the time-period.</param>
		/// <param name="end">The <see cref="DateTime"/> specifying the end of the time-period.</param>
		/// <returns>An array containing the requested data.</returns>
		public Array GetValues( DateTime start, DateTime end )
		{
			var host = Connection;

			if ( host != null )
			{
				return host.GetFieldValuesDate( this, start, end );
			}

			return EmptyValueArray;
		}

		/// <summary>
		/// Gets data values for this field over the given time span.
		/// </summary>
		/// <param name="span">The <see cref="TimeSpan"/> specifying the time-period.</param> 
		/// <returns>An array containing the requested data.</returns>
		public Array GetValues( TimeSpan span )
		{
			// Span-based overloads measure back from the current UTC time, so the window ends now:
			// a 10 minute span covers now minus 10 minutes to now.
			DateTime now = DateTime.UtcNow;

			return GetValues( now.Subtract( span ), now );
		}

		/// <summary>
		/// Gets the most recent data values for this field, upto a given maximum.
		/// </summary>
		/// <param name="start">The <see cref="DateTime"/> specifying the start of the time-period.</param>
		/// <param name="end">The <see cref="DateTime"/> specifying the end of the time-period.</param>
		/// <param name="max">The max number of values to return.</param>
		/// <returns>An array containing the most recent data.</returns>
		public Array GetValues( DateTime start, DateTime end, Int32 max )
		{
			var host = Connection;

			if ( host != null )
			{
				return host.GetFieldValuesDate( this, start, end, max );
			}

			return EmptyValueArray;
		}

		/// <summary>
		/// Gets the most recent data values for this field, upto a given maximum.
		/// </summary>
		/// <param name="span">The <see cref="TimeSpan"/> specifying the time-period.</param> 
		/// <param name="max">The max number of values to return.</param>
		/// <returns>An array containing the most recent data.</returns>
		public Array GetValues( TimeSpan span, Int32 max )
		{
			DateTime now = DateTime.UtcNow;

			return GetValues( now.Subtract( span ), now, max );
		}

		/// <summary>
		/// Gets the most recent data values for this field from a given channel.
		/// </summary>
		/// <param name="channel">A data channel.</param>
		/// <param name="max">The max number of values to return.</param>
		/// <returns>An array containing the most recent data.</returns>
		public Array GetValues( IDataChannel channel, Int32 max )
		{
			var host = Connection;

			if ( host != null )
			{
				// A channel that is not a DataPointDataChannel is passed on as null.
				return host.GetFieldValuesByDeviceRecent( channel as DataPointDataChannel, this, max );
			}

			return EmptyValueArray;
		}

		/// <summary>
		/// Gets data values for this field from a given channel between the given times.
		/// </summary>
		/// <param name="channel">A data channel.</param>
		/// <param name="start">The <see cref="DateTime"/> specifying the start of the time-period.</param>
		/// <param name="end">The <see cref="DateTime"/> specifying the end of the time-period.</param>
		/// <returns>An array containing the most recent data.</returns>
		public Array GetValues( IDataChannel channel, DateTime start, DateTime end )
		{
			var host = Connection;

			if ( host != null )
			{
				return host.GetFieldValuesByDeviceDate( channel as DataPointDataChannel, this, start, end );
			}

			return EmptyValueArray;
		}

		/// <summary>
		/// Gets data values for this field from a given channel over the given time span.
		/// </summary>
		/// <param name="channel">A data channel.</param>
		/// <param name="span">The <see cref="TimeSpan"/> specifying the time-period.</param> 
		/// <returns>An array containing the most recent data.</returns>
		public Array GetValues( IDataChannel channel, TimeSpan span )
		{
			DateTime now = DateTime.UtcNow;

			return GetValues( channel, now.Subtract( span ), now );
		}

		/// <summary>
		/// Gets the most recent data values for this field from a given channel, upto a given maximum.
		/// </summary>
		/// <param name="channel">A data channel.</param>
		/// <param name="start">The <see cref="DateTime"/> specifying the start of the time-period.</param>
		/// <param name="end">The <see cref="DateTime"/> specifying the end of the time-period.</param>
		/// <param name="max">The max number of values to return.</param>
		/// <returns>An array containing the most recent data.</returns>
		public Array GetValues( IDataChannel channel, DateTime start, DateTime end, Int32 max )
		{
			var host = Connection;

			if ( host != null )
			{
				return host.GetFieldValuesByDeviceDate( channel as DataPointDataChannel, this, start, end, max );
			}

			return EmptyValueArray;
		}

		/// <summary>
		/// Gets the most recent data values for this field from a given channel, upto a given maximum.
		/// </summary>
		/// <param name="channel">A data channel.</param>
		/// <param name="span">The <see cref="TimeSpan"/> specifying the time-period.</param> 
		/// <param name="max">The max number of values to return.</param>
		/// <returns>An array containing the most recent data.</returns>
		public Array GetValues( IDataChannel channel, TimeSpan span, Int32 max )
		{
			DateTime now = DateTime.UtcNow;

			return GetValues( channel, now.Subtract( span ), now, max );
		}

		#endregion

		#region IComparable<DataField> Members

		public int CompareTo( DataPointField other )
		{
			// Null sorts before any field.
			if ( other == null )
			{
				return 1;
			}

			int o = SortOrder.CompareTo( other.SortOrder );

			if ( o == 0 )
			{
				o = Name.CompareTo( other.Name );
			}

			if ( o == 0 )
			{
				o = DataType.CompareTo( other.DataType );
			}

			return o;
		}
		#endregion

		#region IComparable Members

		int IComparable.CompareTo( object other )
		{
			if ( other == null )
			{
				return 1;
			}

			// Comparing with a non-field object throws rather than returning an order.
			if ( !( other is DataPointField ) )
			{
				throw new System.ArgumentException( "other" );
			}

			return ( this as IComparable<DataPointField> ).CompareTo( other as DataPointField );
		}

		#endregion

		#region IEquatable<IDataField> Members

		public bool Equals( IDataField other )
		{
			// Requires the exact same runtime type, so other IDataField implementations are never
			// equal to this one.
			if ( other == null || ( GetType() != other.GetType() ) )
			{
				return false;
			}

			var o = other as DataPointField ;

			return object.Equals( _source, o._source ) && _info.Id == o._info.Id;
		}
		#endregion

		public override bool Equals( object other )
		{
			return Equals( other as IDataField );
		}

		/// <summary>
		/// Hashes only the Id, which matches the Id part of Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return _info.Id;
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// An empty array of the correct type
		/// </summary>
		internal Array EmptyValueArray
		{
			get
			{
				// Element type follows the field's data type; unknown types fall back to strings.
				switch ( DataType )
				{
					case DataFieldType.Currency:
						return new Decimal[0];
					case DataFieldType.DateTime:
						return new DateTime[0];
					case DataFieldType.Float:
						return new Single[0];
					case DataFieldType.Number:
						return new Int32[0];
					case DataFieldType.String:
						return new String[0];
					default:
						return new String[0];
				}
			}
		}
	}
}
