using System;
using System.Xml.Serialization;
using Equations;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// A LogicalCondition simulated by an EquationEditorButton, for use in the designer.
	/// </summary>
	[Serializable]
	public class EquationEditorLogicalCondition : LogicalCondition, ICondition
	{
		/// <summary>
		/// EquationEditorLogicalCondition constructor
		/// </summary>
		/// <param name="buttonOperator">The ButtonOperator to simulate</param>
		/// <param name="defaultOperator">The default Operator</param>
		public EquationEditorLogicalCondition(
			EquationEditorButton buttonOperator,
			LogicalOperator defaultOperator )
			:
			base( ( LogicalOperator ) buttonOperator != null ?
				( LogicalOperator ) buttonOperator
				: defaultOperator == null ? LogicalOperator.Equal : defaultOperator )
		{
			// Kept so that Operator and ToString follow the button's current operator rather than
			// the one fixed at construction.
			m_ButtonOperator = buttonOperator;
		}

		/// <summary>
		/// The EquationEditorButton that this LogicalCondition is simulating.
		/// </summary>
		[NonSerialized, XmlIgnore]
		private EquationEditorButton m_ButtonOperator = null;

		/// <summary>
		/// Overrides the underlying LogicalCondition to dynamically identify itself
		/// with the LogicalOperator child
		/// </summary>
		public override Operator Operator
		{
			get
			{
				// The cast to LogicalOperator can yield null, so both the field and the cast
				// result are checked before the button is used.
				if( m_ButtonOperator != null && ( LogicalOperator ) m_ButtonOperator != null )
				{
					return ( LogicalOperator ) ( m_ButtonOperator );
				}
				else
				{
					// With no button, or when the button gives no operator, this falls back to the
					// operator chosen at construction, which is Equal when both arguments were
					// null.
					return base.Operator as LogicalOperator;
				}
			}
		}

		/// <summary>
		/// Overrides the underlying LogicalCondition, which uses the LogicalOperator
		/// to ToString(), but we need to identify ourselves with the EquationEditorButton dynamically
		/// </summary>
		/// <returns>text</returns>
		public override String ToString()
		{
			// Same order as Operator: the button's operator first, then the stored operator, then
			// the plain object text.
			if( m_ButtonOperator != null && ( LogicalOperator ) m_ButtonOperator != null )
			{
				return ( ( LogicalOperator ) m_ButtonOperator ).ToString();
			}
			else
				if( base.Operator != null )
				{
					return base.Operator.ToString();
				}
				else
				{
					return base.ToString();
				}
		}
	}
}
