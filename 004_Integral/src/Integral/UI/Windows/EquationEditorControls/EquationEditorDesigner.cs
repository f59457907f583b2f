using System.Collections;
using System.Windows.Forms.Design;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Designer of the EquationEditor: the editor turns scrolling on and off itself as its strips
	/// grow, so the scrolling properties are hidden from the property grid.
	/// </summary>
	public class EquationEditorDesigner : ControlDesigner
	{
		protected override void PostFilterProperties(IDictionary Properties)
		{
			Properties.Remove("AutoScroll");
			Properties.Remove("AutoScrollMargin");
			Properties.Remove("AutoScrollMinSize");
			base.PostFilterProperties(Properties);
		}
	}
}
