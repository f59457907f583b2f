namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// An Enum which describes values used for setting the shape of a Button.
	/// </summary>
	public	enum eButtonForm
	{
		/// <summary>
		/// A shape with a shaded little triangle in the bottom right.
		/// </summary>
		Dropdown,
		/// <summary>
		/// A rectangle with no shading surrounding an Equation.
		/// </summary>
		Rectangle,
		/// <summary>
		/// An Ellipse around an equation.
		/// </summary>
		Ellipse,
	}
}
