using System;
using System.Collections.Generic;


using Equations;

namespace ObraNia.Sources
{
  /// <summary>
	/// Summary
	/// </summary>
  [Serializable]
	class DataChannelType : IDataChannelType
	{
		#region Private fields
		/// <summary>
		/// Every field is readonly; a channel type cannot change after construction apart from the
		/// contents of the fields collection.
		/// </summary>
		private readonly IDataSource _source;
    private readonly int _id;
    private readonly string _name;
    private readonly bool _isTypeSingleton;
    private readonly bool _isChannelSingleton;
    private readonly string _singletonName;
    private readonly DataFieldCollection _fields;
    private readonly DataFilterCollection _filters;
		#endregion

		#region CONSTRUCTORS
		/// <summary>
		/// Initializes a new instance of the <see cref="DataChannelType"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="id">The id.</param>
		/// <param name="name">The name.</param>
		/// <param name="isTypeSingleton">if set to <c>true</c> if the channel type is singleton.</param>
		/// <param name="isChannelSingleton">if set to <c>true</c> if the channel is singleton.</param>
		/// <param name="singletonName">Name of the singleton.</param>
		/// <param name="fields">The fields.</param>
		/// <param name="filters">The filters.</param>
		public DataChannelType(IDataSource source, int id, string name, bool isTypeSingleton, bool isChannelSingleton, string singletonName, IEnumerable<IDataField> fields, IEnumerable<IDataFilter> filters)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			_source = source;
			_id = id;
			_name = name;
			_isTypeSingleton = isTypeSingleton;
			_isChannelSingleton = isChannelSingleton;
			_singletonName = singletonName;
			if (fields == null)
			{
				_fields = new DataFieldCollection();
			}
			else
			{
				_fields = new DataFieldCollection(fields);
			}
			// Each field of the concrete type is pointed back at this channel type; fields of
			// other IDataField types are left as they are.
			foreach (IDataField field in Fields)
			{
				DataField fld = field as DataField;
				if (fld != null)
				{
					fld.ChannelType = this;
				}
			}
			if (filters == null)
			{
				// With no filters given, the collection is empty and read-only, so callers can
				// count on it not being null.
				_filters = new DataFilterCollection().ToReadonly() as DataFilterCollection;
			}
			else
			{
				_filters = new DataFilterCollection();
				_filters.AddRange(filters);
				// The filters are copied before being made read-only, so the sequence the caller
				// passed in is not wrapped.
				_filters = _filters.ToReadonly() as DataFilterCollection;
			}
		}
		#endregion

		#region IDataChannelType IMPLEMENTATION
		/// <summary>
		/// Gets the <see cref="IDataSource"/>.
		/// </summary>
		public IDataSource Source
		{
			get { return _source; }
		}

		/// <summary>
		/// Gets the ID.
		/// </summary>
		public int ID
		{
			get { return _id; }
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets a value indicating if this is a singleton type.
		/// </summary>
		public bool IsTypeSingleton
		{
			get { return _isTypeSingleton; }
		}

		/// <summary>
		/// Gets a value indicating if this is a singleton channel of this type.
		/// </summary>
		public bool IsChannelSingleton
		{
			get { return _isChannelSingleton; }
		}

		/// <summary>
		/// Gets the name of the singleton.
		/// </summary>
		public string SingletonName
		{
			get { return _singletonName; }
		}

    /// <summary>
		/// Gets the collection of <see cref="IDataField"/> for this type of channel.
		/// </summary>
		public DataFieldCollection Fields
		{
			get { return _fields; }
		}

    /// <summary>
		/// Gets the collection of <see cref="IDataFilter"/> that you can add to an <see cref="ISearch"/> for <see cref="ISource"/>s that support this type of channel.
		/// </summary>
		public DataFilterCollection Filters
		{
			get { return _filters; }
		}


    /// <summary>
    /// A new equation is named after the channel type and starts with an Or root, which has no
    /// conditions yet.
    /// </summary>
    public Equation CreateEmptyEquation()
		{
			Equation eqn = new Equation(Name);
			eqn.RootCondition = new LogicalCondition(LogicalOperator.Or);
			SetEquationProperties(eqn);
			return eqn;
		}

		/// <summary>
		/// A null equation is ignored. Otherwise its property conditions are replaced with one
		/// condition per field.
		/// </summary>
		public void SetEquationProperties(Equation equation)
		{
			if (equation == null)
			{
				return;
			}
			// Sorting acts on a copy, so the order of the shared Fields collection stays as it is.
			DataFieldCollection fields = new DataFieldCollection(Fields);
			fields = fields.SortByDisplayPriority();
			List<PropertyCondition> properties = new List<PropertyCondition>(Fields.Count);

			foreach (IDataField field in fields)
			{
				Property p;
				// Field types map to CLR types: Currency to decimal, DateTime to DateTime, Float
				// to float, Number to int, and any other type to string.
				switch (field.DataType)
				{
					case DataFieldType.Currency:
						p = new Property(field.Name, typeof(decimal), field.DisplayPriority);
						break;
					case DataFieldType.DateTime:
						p = new Property(field.Name, typeof(DateTime), field.DisplayPriority);
						break;
					case DataFieldType.Float:
						p = new Property(field.Name, typeof(float), field.DisplayPriority);
						break;
					case DataFieldType.Number:
						p = new Property(field.Name, typeof(int), field.DisplayPriority);
						break;
					default:
						p = new Property(field.Name, typeof(string), field.DisplayPriority);
						break;
				}
				properties.Add(new PropertyCondition(p));
			}
			equation.PropertyConditions = properties.ToArray();
		}

		#endregion
	}
}
