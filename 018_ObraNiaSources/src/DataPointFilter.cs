using System;
using Equations.Translators;

namespace ObraNia.Sources
{
	/// <summary>
	/// Contains metadata information about a data point filter.
	/// </summary>
	[Serializable]
	internal sealed class DataPointFilter : DataFilter
	{
		private Guid _id;

		internal DataPointFilter( DataPointSource source, GardaRia.ServiceReferences.TD.DeviceTypeFilter info )
			: base( source )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}

			// The channel type stays null when the source has no connection or the type id is not
			// found.
			IDataChannelType type = null;

			DataPointConnection host = source.Connection;

			if ( host != null )
			{
				type = host.DataChannelTypes.FindByID( info.DeviceTypeId );
			}

			ChannelType = type;
			Name = info.Name;
			Filter = XMLTranslator.Instance.Translate( info.EquationXml );

			// Equation properties are applied only when the channel type is known.
			if ( type != null )
			{
				type.SetEquationProperties( Filter );
			}

			UsageType = (DataFilterUsageTypes)info.Usage;
			_id = info.Id;
		}

		internal DataPointConnection Connection
		{
			get
			{
				var src = Source as DataPointSource;

				if ( src != null )
				{
					return src.Connection;
				}

				return null;
			}
		}

		internal Guid Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// Compares this instance to the specified object.
		/// </summary>
		/// <param name="other">An object to compare to this instance.</param>
		/// <returns>true if 'other' is an IDataFilter and all properties are equal, otherwise false.</returns>
		public override bool Equals( object other )
		{
			if ( base.Equals( other ) == false )
			{
				return false;
			}

			// base.Equals must already have checked the type; otherwise filter could be null here.
			var filter = other as DataPointFilter;

			if ( object.Equals( Id, filter.Id ) == false )
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			// Hashes only Id, consistent with Equals which always requires matching Ids.
			return Id.GetHashCode();
		}
	}
}
