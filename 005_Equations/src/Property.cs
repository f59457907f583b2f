/*
 * Represents a named, typed property with a non-negative priority. Equality and hashing treat the
 * name case-insensitively and require the same Type. Ordering puts higher priority first, then
 * sorts by name ignoring case, then by the short type name.
 */
using System;

namespace Equations
{
	/// <summary>
	/// Equality uses the name (ignoring case) and the type. Priority affects only ordering.
	/// </summary>
	[Serializable]
	public sealed class Property :
		IComparable, 
		IComparable<Property>, 
		IEquatable<Property>
	{
		#region Fields

		readonly string _name;
		readonly Type _type;
        readonly int _priority;

		#endregion

		#region CTORS

		public Property(string name, Type type)
            : this(name, type, 0)
		{}

        public Property(string name, Type type, int priority)
        {
            // An empty name also throws ArgumentNullException, not ArgumentException.
            if (name == null || name.Equals(string.Empty))
                throw new ArgumentNullException("name");
            if (type == null)
                throw new ArgumentNullException("type");
            if (priority < 0)
                throw new ArgumentException("priority < 0");

            _name = name;
            _type = type;
            _priority = priority;
        }

		#endregion
        
		#region Properties

		public string Name
		{
			get { return _name; }
		}

		public Type Type
		{
			get { return _type; }
		}

        /// <summary>
        /// param must be >= 0
        /// </summary>
        public int Priority
        {
            get { return _priority; }
        }

		#endregion

        #region Overrides

        public override string ToString()
        {
            return Name;
        }

        public override int GetHashCode()
        {
            // The hash ignores name case to match Equals, so "Age" and "AGE" with the same Type
            // hash alike.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name) ^ Type.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Requires the exact runtime type before the cast below.
            if (typeof(Property) != obj.GetType())
                return false;

            Property o = obj as Property;

            if (String.Compare(Name, o.Name, true) != 0)
                return false;

            if (Type != o.Type)
                return false;

            return true;
        }

        #endregion

		#region Public Methods

        public bool Equals(Property property)
        {
            // Calls the static object.Equals. It returns true for the same reference and false
            // when property is null, and otherwise falls through to the override above.
            return Equals(this, property);
        }

        int IComparable.CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            if (obj.GetType() != typeof(Property))
                throw new ArgumentException("obj.GetType() != typeof(Property)");

            // A non-null argument is passed on to the typed comparison; a null argument sorts this
            // instance after it by returning 1.
            return ((IComparable<Property>)this).CompareTo(obj as Property);
        }

        int IComparable<Property>.CompareTo(Property property)
        {
            if(property == null)
                return 1;
            
            int res = 0;

            // The subtraction is reversed so higher priority sorts first: this 5 against other 2
            // gives 2 - 5 = -3, putting this first. Both values are non-negative, so the
            // difference cannot overflow.
            res = property.Priority - Priority;
            if (res == 0)
            {
                res = String.Compare(Name, property.Name, true);
                if (res == 0)
                    res = String.Compare(Type.Name, property.Type.Name);
            }

            return res;
        }

		#endregion
    }
}
