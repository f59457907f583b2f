namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Indicates which side of the ButtonForm the buddy control will be attached to.
	/// Used in BuddyButton.cs -- a UserControl which serves as dialog for
	/// attaching ButtonProperty, ButtonOperator, and ButtonCondtion objects.
	/// </summary>
	public enum eTextAlign
	{
		Left,
		Bottom,
		Right,
		Middle,
        /// <summary>
        /// No text alignment applied.
        /// </summary>
        None
	}
}
