using System;
using System.Xml;
using Equations.Translators;

namespace Equations
{
	/// <summary>
	/// Base of every node in a condition tree: its operands, its operator and its parent.
	/// Written to XML as a "condition" element with its operands as child elements, the form
	/// Equation.ReadCondition reads back.
	/// </summary>
	[Serializable]
	public abstract class Condition : ICondition
	{
		private readonly ConditionCollection _operands = new ConditionCollection();
		private ICondition _parent;

		public ConditionCollection Operands
		{
			get { return _operands; }
		}

		/// <summary>
		/// A node without an operator of its own (a leaf) reports the empty operator.
		/// </summary>
		public virtual Operator Operator
		{
			get { return EmptyOperator.Value; }
		}

		public ICondition Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public abstract int ConditionTypeId { get; }

		public virtual void WriteXmlNode(XmlDocument xdoc, XmlNode parent)
		{
			XmlNode node = IntegralXmlHelper.AddXmlElement(xdoc, parent, "condition");
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "type", ConditionTypeId);
			WriteXmlAttributes(xdoc, node);

			foreach (ICondition operand in Operands)
			{
				Condition condition = operand as Condition;
				if (condition != null)
					condition.WriteXmlNode(xdoc, node);
			}
		}

		/// <summary>
		/// Adds the attributes of this kind of node to its element.
		/// </summary>
		protected abstract void WriteXmlAttributes(XmlDocument xdoc, XmlNode node);
	}
}
