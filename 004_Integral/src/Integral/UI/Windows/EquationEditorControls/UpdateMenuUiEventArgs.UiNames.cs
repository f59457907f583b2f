using System;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Summary description for UpdateMenuUiEventArgs.
	/// </summary>
	/// <remarks>
	/// Holds the arguments when a property menu needs to be accessed for update.
	/// </remarks>
	public partial class UpdateMenuUiEventArgs: System.EventArgs
	{
		/// <summary>
		/// string dictionary
		/// </summary>
		private System.Collections.Specialized.StringDictionary alUiList;
        /// <summary>
        /// Stores the user interface visibility mode for the control
        /// </summary>
        private bool uiVisibilityMode = true;

        /// <summary>
        /// Gets or sets the user interface visibility mode for each menu item -- 
        /// true if the menu item is visible, false if this menu item is not visible
        /// </summary>
        public bool UIVisibilityMode
        {
            // Defaults to true, so menu items are visible unless a handler sets this to false.
            set { uiVisibilityMode = value; }
            get { return uiVisibilityMode; }
        }
        /// <summary>
        /// Constructor for a string dictionary
        /// </summary>
		public UpdateMenuUiEventArgs()
		{
			this.alUiList = new System.Collections.Specialized.StringDictionary();
		}

        /// <summary>
        /// Adds a menu command to the list of commands to be updated.
        /// </summary>
        /// <param name="uiCmdName">A unique name for the menu command.  When the event
        /// has been fired, 
        /// all receivers can filter these names to see which UI element has been fired.
        /// </param>
		public void AddUiName(string uiCmdName) 
		{
			// Duplicate names are ignored, so adding the same name twice is harmless.
			if( !Contains(uiCmdName))
			{
				this.alUiList.Add(uiCmdName, uiCmdName);
			}
		}

        /// <summary>
        /// Determines if the menu item named uiCmdName exists in the collection of menu items
        /// </summary>
        /// <param name="uiCmdName">name of the menu item</param>
		public bool Contains(string uiCmdName)
		{
			// StringDictionary keys ignore case, so "Cut" and "cut" count as the same command.
			return this.alUiList.ContainsKey(uiCmdName);
		}
	}

    /// <summary>
    /// Event handler for updating the equation editor's menu ui
    /// </summary>
    public delegate void UpdateMenuUiEventHandler(object sender, UpdateMenuUiEventArgs e);
}
