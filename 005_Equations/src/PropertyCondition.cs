using System;
using System.Xml;
using Equations.Translators;

namespace Equations
{
	/// <summary>
	/// A property (a column) in a condition tree. Object holds the name the SQL text uses for it,
	/// the property's name unless given, and is its text (as for every leaf).
	/// </summary>
	[Serializable]
	public class PropertyCondition : LeafCondition
	{
		public new const int TypeId = 2;

		private readonly Property _property;

		public PropertyCondition(Property property)
			: this(property, property == null ? null : property.Name)
		{
		}

		public PropertyCondition(Property property, object obj)
			: base(obj)
		{
			_property = property;
		}

		public virtual Property Property
		{
			get { return _property; }
		}

		public override int ConditionTypeId
		{
			get { return TypeId; }
		}

		protected override void WriteXmlAttributes(XmlDocument xdoc, XmlNode node)
		{
			base.WriteXmlAttributes(xdoc, node);
			Property property = Property;
			if (property == null)
				return;
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "pName", property.Name);
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "pType", property.Type.AssemblyQualifiedName);
		}

		/// <summary>
		/// Equal when the property and the object are equal, so a condition can be found among
		/// the ones Equation.PropertyConditions makes anew on each call.
		/// </summary>
		public override bool Equals(object obj)
		{
			PropertyCondition other = obj as PropertyCondition;
			if (other == null)
				return false;
			return object.Equals(Property, other.Property) && object.Equals(Object, other.Object);
		}

		public override int GetHashCode()
		{
			return Property == null ? 0 : Property.GetHashCode();
		}
	}
}
