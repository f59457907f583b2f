namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Indicates which side of the ButtonForm the buddy control will be attached to.
	/// Used in BuddyButton.cs -- a UserControl which serves as dialog for
	/// attaching ButtonProperty, ButtonOperator, and ButtonCondtion objects.
	/// </summary>
	public enum eBuddyButtonAlign
	{
		/// <summary>
		/// Buddy control placed left of the button.
		/// </summary>
		Left,
		Right,
        None
	}
}
