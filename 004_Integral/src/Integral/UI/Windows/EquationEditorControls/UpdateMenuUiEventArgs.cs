using System;
using System.Windows.Forms;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Token to pass around with the MenuItemsChanged Event
	/// </summary>
	public partial class UpdateMenuUiEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the menu items collection passed in, not a copy.
		/// </summary>
		public Menu.MenuItemCollection MenuItems;
		public UpdateMenuUiEventArgs(Menu.MenuItemCollection menuItems) : this()
		{
			MenuItems = menuItems;
		}
	}
}
