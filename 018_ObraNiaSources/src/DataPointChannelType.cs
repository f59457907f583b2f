using System;
using System.Collections.Generic;
using Integral.Common.Utility;
using GardaRia.ServiceReferences.TD;
using Equations;

namespace ObraNia.Sources
{
    /// <summary>
    /// A Data Channel Type for the DataPoint Data Source.
    /// </summary>
    [Serializable()]
    class DataPointChannelType : IDataChannelType
    {
        /// <summary>
        /// The owning source and the host's device type record; both are required and set once in
        /// the constructor.
        /// </summary>
        DataPointSource _source;
        GardaRia.ServiceReferences.TD.DeviceType _info;

        /// <summary>
        /// Constructs a channel type from the DataPoint Data Source.
        /// </summary>
        /// <param name="source">The DataPoint Data Source that created this channel type.</param>
        /// <param name="info">The channel information from the DataPoint TD Host.</param>
        internal DataPointChannelType(DataPointSource source, GardaRia.ServiceReferences.TD.DeviceType info)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            _source = source;
            _info = info;
        }

        /// <summary>
        /// The DataPoint connection.
        /// </summary>
        internal DataPointConnection Connection
        {
            get 
            {
                // Source is exposed as IDataSource, so it is cast back here; null means no
                // connection, and the Fields and Filters getters then return empty collections.
                DataPointSource source = this.Source as DataPointSource;
                if (null != source)
                {
                    return source.Connection;
                }
                return null;
            }
        }

        /// <summary>
        /// The channel type identifier.
        /// </summary>
        public int ID
        {
            get { return _info.Id; }
        }

        /// <summary>
        /// The data source.
        /// </summary>
        public IDataSource Source
        {
            get { return _source; }
        }
        
        /// <summary>
        /// The channel type name.
        /// </summary>
        public string Name
        {
            get { return _info.Name; }
        }

        /// <summary>
        /// Indicates the channel type is a singleton channel.
        /// </summary>
        public bool IsTypeSingleton
        {
            // A type counts as a singleton when the host gives it a non-empty singleton cluster
            // name.
            get { return !string.IsNullOrEmpty(_info.SingletonDeviceClusterName); }
        }

        /// <summary>
        /// Indicates the channel is a singleton channel.
        /// </summary>
        public bool IsChannelSingleton
        {
            get { return _info.IsDeviceSingleton; }
        }

        /// <summary>
        /// The singleton name.
        /// </summary>
        public string SingletonName
        {
            get { return _info.SingletonDeviceClusterName; }
        }

        /// <summary>
        /// The data fields supported by this channel type.
        /// </summary>
        public DataFieldCollection Fields
        {
            get 
            {
                DataPointConnection connection = this.Connection;
                if (null != connection)
                {
                    // The list is filtered from the connection's full field set on every read, and
                    // the first read makes the connection load channel types and fields from the
                    // host.
                    return connection.Fields.FindAllByChannelType(this);
                }
                return new DataFieldCollection();
            }
        }

        /// <summary>
        /// The data filters supported by this channel group.
        /// </summary>
        public DataFilterCollection Filters
        {
            get 
            {
                DataPointConnection connection = this.Connection;
                if (null != connection)
                {
                    // The first read makes the connection load all device type filters from the
                    // host.
                    return connection.Filters.FindAllByChannelType(this);
                }
                return new DataFilterCollection();
            }
        }

        /// <summary>
        /// Creates an empty equation.
        /// </summary>
        /// <returns>An <see cref="Equation"/>.</returns>
        public Equation CreateEmptyEquation()
        {
            Equation equation = new Equation(this.Name);
            equation.RootCondition = new LogicalCondition(LogicalOperator.Or);
            this.SetEquationProperties(equation);
            return equation;
        }

        /// <summary>
        /// Sets the equation properties.
        /// </summary>
        /// <param name="equation">The <see cref="Equation"/> to initialize.</param>
        public void SetEquationProperties(Equation equation)
        {
            if (null == equation)
            {
                return;
            }

            // sort by priority
            DataFieldCollection fields = this.Fields.SortByDisplayPriority();

            // create new property conditions
            List<PropertyCondition> conditions = new List<PropertyCondition>(fields.Count);
            Property prop = null;
            foreach (IDataField field in fields)
            {
                // This mapping (Currency to decimal, DateTime, Float to float, Number to int,
                // anything else to string) matches the one in DataPointConnection.ConvertArray, so
                // recent values handed to the equation have the property's type.
                switch (field.DataType)
                {
                case DataFieldType.Currency:
                    prop = new Property(field.Name, typeof(decimal), field.DisplayPriority);
                    break;
                case DataFieldType.DateTime:
                    prop = new Property(field.Name, typeof(DateTime), field.DisplayPriority);
                    break;
                case DataFieldType.Float:
                    prop = new Property(field.Name, typeof(float), field.DisplayPriority);
                    break;
                case DataFieldType.Number:
                    prop = new Property(field.Name, typeof(int), field.DisplayPriority);
                    break;
                default:
                    prop = new Property(field.Name, typeof(string), field.DisplayPriority);
                    break;
                }
                conditions.Add(new PropertyCondition(prop));
            }

            equation.PropertyConditions = conditions.ToArray();
            // Values are not fetched here; the equation calls back into GetRecentValuesForEquation
            // for each property condition.
            equation.AddValueProvider(GetRecentValuesForEquation);
        }

        /// <summary>
        /// Indicates if this channel type aggregates data channels.
        /// </summary>
        internal bool AggregateDataChannels
        {
            get { return _info.AggregateOnClient;  }
        }

        #region IDataChannelType Members

        /// <summary>
        /// Determines if this IDataChannelType & the specified IDataChannelType are equal.
        /// </summary>
        /// <param name="other">The IDataChannelType to compare.</param>
        /// <returns>True if the IDataChannelTypes are the same.</returns>
        public bool Equals(IDataChannelType other)
        {
            // The exact runtime type must match, so the cast below cannot yield null; channel
            // types are equal only when they share the same source and host Id.
            if (other == null || this.GetType() != other.GetType())
            {
                return false;
            }
            DataPointChannelType that = other as DataPointChannelType;
            return (object.Equals(_source, that._source) && _info.Id == that._info.Id);
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// Determines if this object & the specified object are equal.
        /// </summary>
        /// <param name="other">The object to compare.</param>
        /// <returns>True if the objects are the same.</returns>
        public override bool Equals(object other)
        {
            return (this.Equals(other as IDataChannelType));
        }

        /// <summary>
        /// Returns the hash code.
        /// </summary>
        /// <returns>The has code.</returns>
        public override int GetHashCode()
        {
            // Only the Id is hashed, which stays consistent with Equals because equal instances
            // always share the Id.
            return _info.Id;
        }

        /// <summary>
        /// Returns the display value.
        /// </summary>
        /// <returns>The current value for display.</returns>
        public override string ToString()
        {
            return this.Name;
        }

        #endregion


        /// <summary>
        /// Supplies an equation property with up to 30 recent values of the field of the same name,
        /// sorted. A null equation, condition or property is ignored.
        /// </summary>
        private void GetRecentValuesForEquation(Equation e, PropertyCondition pc)
        {
            if (null == e)
            {
                return;
            }
            if (null == pc)
            {
                return;
            }
            if (null == pc.Property)
            {
                return;
            }

            IDataField field = this.Fields[pc.Property.Name];
            // The values come back already converted to the field's data type, or as an empty
            // string array when the host call fails.
            Array recentValues = field.GetValues(30);
            List<object> values = new List<object>(recentValues.Length);
            foreach (object value in recentValues)
            {
                values.Add(value);
            }
            // The default comparer is used; all elements share one type because the conversion
            // produces a typed array.
            values.Sort();
            e.SetValues(pc.Property, values.ToArray());
        }
    }
}
