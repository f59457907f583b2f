using System;
using System.Xml;
using Equations.Translators;

namespace Equations
{
	/// <summary>
	/// A value in a condition tree, such as the constant a property is compared with.
	/// </summary>
	[Serializable]
	public class LeafCondition : Condition
	{
		public const int TypeId = 1;

		private readonly object _object;

		public LeafCondition(object obj)
		{
			_object = obj;
		}

		public virtual object Object
		{
			get { return _object; }
		}

		public override int ConditionTypeId
		{
			get { return TypeId; }
		}

		/// <summary>
		/// A null value writes no "object" attribute.
		/// </summary>
		protected override void WriteXmlAttributes(XmlDocument xdoc, XmlNode node)
		{
			object value = Object;
			if (value == null)
				return;
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "object", value.ToString());
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "objtype", value.GetType().FullName);
		}

		public override string ToString()
		{
			return Object == null ? "(null)" : Object.ToString();
		}
	}
}
