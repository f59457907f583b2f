using System;

using ObraNia.Sources.Core.Comparers;

namespace ObraNia.Sources.Core
{
	/// <summary>
	/// A string class that uses a natural sort order rule.
	/// </summary>
	public class NaturalSortString : IComparable<NaturalSortString>, IComparable
	{
		private string _value;

		/// <summary>
		/// Initializes a new instance of the NaturalSortString.
		/// </summary>
		public NaturalSortString()
			: this( String.Empty )
		{

		}

		/// <summary>
		/// Initializes a new instance of the NaturalSortString.
		/// </summary>
		public NaturalSortString( string value )
		{
			Value = value;
		}

		#region Operators

		/// <summary>
		/// Converts an instance of NaturalSortString to the string that it represents.
		/// </summary>
		public static implicit operator string( NaturalSortString nat )
		{
			return nat == null ? null : nat.Value;
		}

		/// <summary>
		/// Converts a string to an instance of NaturalSortString.
		/// </summary>
		public static implicit operator NaturalSortString( string str )
		{
			return new NaturalSortString( str );
		}

		#endregion

		#region Object

		/// <summary>
		/// Determines whether the specified instance is considered equal to another.
		/// </summary>
		public override bool Equals( object obj )
		{
			// Compares the string value against the text of another instance, or against obj itself.
			NaturalSortString other = obj as NaturalSortString;
			return Object.Equals( Value, other != null ? other.Value : obj );
		}

		/// <summary>
		/// Gets the hash code for the current instance.
		/// </summary>
		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		/// <summary>
		/// Returns a string that represents the current instance.
		/// </summary>
		public override string ToString()
		{
			return Value;
		}
		#endregion

		#region NaturalSortString (Properties/Methods)

		/// <summary>
		/// Gets or sets the string value.
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Null is stored as an empty string, so Value, ToString and GetHashCode never see
				// null.
				_value = value ?? String.Empty;
			}
		}

		#endregion

		#region IComparable<NaturalSortString>

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// </summary>
		public int CompareTo( NaturalSortString other )
		{
			// Null sorts after any instance, as in CompareTo(object); the comparer takes no null.
			if( other == null )
				return -1;

			return NaturalSortComparer.Default.Compare( (string)this, (string)other );
		}

		/// <summary>
		/// Compares the current instance with another object or type.
		/// </summary>
		public int CompareTo( object obj )
		{
			// Null sorts after any instance, because this instance reports itself as less than
			// null.
			if( obj == null )
				return -1;

			// Any object is compared by its ToString text, using the implicit conversion.
			NaturalSortString x = obj.ToString();
			return CompareTo( x );
		}

		#endregion
	}
}
