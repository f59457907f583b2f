using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Class EquationEditorButtonDesigner
	/// </summary>
	public class EquationEditorButtonDesigner : ControlDesigner
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public EquationEditorButtonDesigner()
		{
		}

		/// <summary>
		/// Filter the properties that are displayed on the right hand side of IDE.
		/// </summary>
		protected override void PostFilterProperties ( IDictionary Properties )
		{
			//to eliminate final properties.
			Properties.Remove ("AllowDrop");
			// Each name removed here is hidden from the property grid for this button; removing a
			// name that is not present does nothing, so the list may hold names the control lacks.
			Properties.Remove("BackgroundImage");
			Properties.Remove("FlatStyle");
			Properties.Remove("ForeColor");
			Properties.Remove("Image");
			Properties.Remove("ImageAlign");
			Properties.Remove("ImageIndex");
			Properties.Remove("ImageList");
			Properties.Remove("RightToLeft");
			Properties.Remove("CausesValidation");
		}
	}
}
