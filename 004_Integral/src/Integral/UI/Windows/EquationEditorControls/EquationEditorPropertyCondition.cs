using System;
using Equations;
using System.Xml.Serialization;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Provides an EquationEditorButton-simulated PropertyCondition
	/// </summary>
	[Serializable]
	public class EquationEditorPropertyCondition : PropertyCondition
	{
		/// <summary>
		/// EquationEditorPropertyCondition constructor
		/// </summary>
		/// <param name="buttonCondition">The ButtonCondition to simulate</param>
		/// <param name="defaultCondition">The default condition</param>
		public EquationEditorPropertyCondition(
			EquationEditorButton buttonCondition,
			PropertyCondition defaultCondition )
			:
			base( ( defaultCondition == null ? new Property( "no properties set", Type.GetType( "System.String" ) ) : defaultCondition.Property ),
			( defaultCondition == null || defaultCondition.Object == null ? "no values" : defaultCondition.Object ) )
		{
			// Not serialized, so after a round trip this is null and the getters below fall back
			// to the values given to the base constructor.
			m_ButtonCondition = buttonCondition;
		}

		/// <summary>
		/// The EquationEditorButton that this PropertyCondition is simulating.
		/// </summary>
		[NonSerialized, XmlIgnore]
		private EquationEditorButton m_ButtonCondition = null;

		/// <summary>
		/// Overrides PropertyCondition's Property; it now uses the ButtonProperty
		/// </summary>
		public override Property Property
		{
			get
			{
				// The button is used only when it yields a non-null Property; otherwise the
				// constructor's default, "no properties set", applies.
				return m_ButtonCondition != null && ( ( PropertyCondition ) m_ButtonCondition ).Property != null ? ( ( PropertyCondition ) m_ButtonCondition ).Property : base.Property;
			}
		}
		/// <summary>
		/// Overrides PropertyCondition's Object; it now uses the ButtonProperty
		/// </summary>
		public override Object Object
		{
			get
			{
				// Checks the button's Property rather than its Object, so the button's Object is
				// returned whenever its Property is set, even if that Object is null.
				return m_ButtonCondition != null && ( ( PropertyCondition ) m_ButtonCondition ).Property != null ? ( ( PropertyCondition ) m_ButtonCondition ).Object : base.Object;
			}
		}
		/// <summary>
		/// ToString used PropertyCondition's ToString; it now uses the ButtonProperty (which overrides ToString)
		/// </summary>
		public override String ToString()
		{
			// Property here is the overridden getter, so the text follows the button while one is
			// attached.
			return m_ButtonCondition == null ? base.ToString() : Property.ToString();
		}
	}
}
