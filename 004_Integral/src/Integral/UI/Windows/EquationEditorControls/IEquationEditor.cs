using System.Linq;
using Equations;
using System.Windows.Forms;
namespace Integral.UI.Windows.EquationEditorControls
{
    /// <summary>
    /// Implemented by a control that hosts an Equation and exposes itself through Control.
    /// </summary>
    public interface IEquationEditor
    {
        /// <summary>
        /// Gets the implementing windows control.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Gets or sets the current Equation in the Equation Editor
        /// </summary>
        Equations.Equation Equation { get; set; }
    }

    #region Control Tag objects and classes
    //These are not "object structures" so much as objects
    //which can be returned with Equations.EquationObject.SimpleObject[0].Tag
    //and casted to the proper class to retrieve ButtonProperty, Button Condition,
    //THEN pass that returned object down to the Button.Tag field.

    public class ControlTagProperties
	{
		/// <summary>
		/// A ButtonControl with this property set, when bound to a document
		/// will be pinned to zero (pixel) on the x axis.  For example, this
		/// would be used on a ButtonProperty where the value and input 
		/// control needed to appear at the left edge of the document.
		/// </summary>
		public bool bPinToXLocation = false;
		/// <summary>
		/// When a ButtonControl with this property set is bound to a document
		/// its y axis will be pinned to zero (pixel) whenever the document is
		/// only one line, and flushed to x + y + height of the buddy control
		/// if there is more than one line in the document.  For example, this
		/// would be used to display a ButtonProperty above a single-line list
		/// of DataRows from a DataTable based in a DataBufferDataSource.
		/// </summary>
		public bool bPinToYLocation = false;
	}

	#endregion
}
