/*
 * Wraps an Equation as a named filter for a data source, optionally tied to a channel type and a
 * usage type. The constructors chain, each adding one setting on top of the previous one, so later
 * ones overwrite the equation set earlier. Equality compares name, usage, source, channel type and
 * equation, while the hash uses only name and usage.
 */
using System;

using Equations;
using System.Xml.Serialization;

namespace ObraNia.Sources
{
  [Serializable]
	public class DataFilter : IDataFilter, IEquatable<IDataFilter>
	{
		private IDataSource _source;
		private string _name;
		private IDataChannelType _channelType;
		private Equation _eqn;
		private DataFilterUsageTypes _usage;

    #region CONSTRUCTORS
		public DataFilter(IDataSource source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			_source = source;
			// Usage defaults to All, and the equation gets a fixed placeholder name until a longer
			// constructor or a setter replaces them.
			_usage = DataFilterUsageTypes.All;
			_eqn = new Equation("No Name");
		}

		public DataFilter(IDataSource source, string name) : this(source)
		{
			_name = name;
			_eqn.Name = name;
		}

		public DataFilter(IDataSource source, string name, IDataChannelType channelType) :
			this(source, name)
		{
			_channelType = channelType;
			// channelType is used without a null check; its empty equation has an Or root and one
			// property condition per field.
			_eqn = channelType.CreateEmptyEquation();
			_eqn.Name = name;
		}

		public DataFilter(IDataSource source, string name, IDataChannelType channelType, Equation filter) :
			this(source, name, channelType)
		{
			// Replaces that empty equation, and the name is not copied onto it, so Name and
			// Filter.Name can differ.
			_eqn = filter;
		}

		public DataFilter(IDataSource source, string name, IDataChannelType channelType, Equation filter, DataFilterUsageTypes usage) :
			this(source, name, channelType, filter)
		{
			_usage = usage;
		}
		#endregion


		#region IDataFilter IMPLEMENTATION

		public IDataSource Source
		{
			get { return _source; }
			protected set
			{
				if (value == null)
				{
					throw new ArgumentException("value");
				}
				_source = value;
			}
		}
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public IDataChannelType ChannelType
		{
			get { return _channelType; }
			protected set { _channelType = value; }
		}

		public Equation Filter
		{
			get { return _eqn; }
			set { _eqn = value; }
		}

    public DataFilterUsageTypes UsageType
    {
      get { return _usage; }
      set { _usage = value; }
    }

		#endregion

    #region IEquatable<IDataFilter> Members

    public bool Equals(IDataFilter other)
    {
      return Equals((object)other);
    }

    #endregion

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      // Requires an exact type match, so a subclass instance never equals a plain DataFilter.
      if (obj.GetType() != GetType())
      {
        return false;
      }

      DataFilter other = obj as DataFilter;
      if (!String.Equals(_name, other._name))
        return false;

      if (_usage != other._usage)
        return false;

      if (!object.Equals(_source, other._source))
        return false;
      if (!object.Equals(_channelType, other._channelType))
        return false;
      if (!object.Equals(_eqn, other._eqn))
        return false;

      return true;
    }

    public override int GetHashCode()
    {
      // Built from the name and usage, which equal filters always share.
      int hash = _name == null ? 0 : _name.GetHashCode();
      // For example, a name hash h and a usage hash u give (h * 397) ^ u; a null name counts as 0.
      return (hash * 397) ^ _usage.GetHashCode();
    }

	  public override string ToString()
	  {
	    return Name;
	  }
	}
}
