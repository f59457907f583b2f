using System;
using System.Xml;
using Equations.Translators;

namespace Equations
{
	/// <summary>
	/// Joins its operands with a logical operator (AND, OR, =, LIKE, ...).
	/// </summary>
	[Serializable]
	public class LogicalCondition : Condition
	{
		public const int TypeId = 3;

		private readonly LogicalOperator _operator;

		public LogicalCondition(LogicalOperator op)
		{
			_operator = op;
		}

		public override Operator Operator
		{
			get { return _operator; }
		}

		public override int ConditionTypeId
		{
			get { return TypeId; }
		}

		protected override void WriteXmlAttributes(XmlDocument xdoc, XmlNode node)
		{
			IntegralXmlHelper.AddXmlAttribute(xdoc, node, "operator", Operator.Id);
		}

		/// <summary>
		/// The operator's symbol; the translators print it between the operands.
		/// </summary>
		public override string ToString()
		{
			return Operator == null ? base.ToString() : Operator.ToString();
		}
	}
}
