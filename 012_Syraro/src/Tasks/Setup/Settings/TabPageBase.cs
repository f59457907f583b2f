using System;
using System.Windows;
using ObraNia.UI.Windows;

namespace Syraro.Tasks.Setup.Settings
{
	/// <summary>
	/// Base for settings tabs; raises status and restart events only when someone is subscribed.
	/// </summary>
	public abstract class TabPageBase
	{
		public event StatusUpdateHandler StatusUpdate;
		public event InformRestartHandler InformRestart;

		protected void SendStatusUpdate(string info, TimeSpan ts)
		{
			if (StatusUpdate != null)
				this.StatusUpdate(this, info, ts);
		}

		protected void SendInformRestart(string mainInstruction)
		{
			if (InformRestart != null)
				this.InformRestart(this, mainInstruction);
		}

		/// <summary>
		/// Takes a long path and shortens it, keeping statistically important characters to increase path legibility.
		/// </summary>
		/// <param name="path">The path to stylize.</param>
		/// <returns>Stylized path probably simular to the original path.</returns>
		public static string GetFriendlyPath(string path, int length)
		{
			// Example: a 40-character path with length 20 becomes the first 10 characters, "...",
			// and the last 10. Paths no longer than length+3 are returned unchanged, since
			// shortening them would not save space.
			string retVal = path;
			
			if (retVal.Length > length+3)
			{
				int firstLength = length / 2;
				int lastLength = length - firstLength;

				string firstSubstr = path.Substring(0, firstLength);
				string secondSubstr = path.Substring(path.Length - lastLength, lastLength);
				retVal = String.Format("{0}...{1}", firstSubstr, secondSubstr);
			}

			return retVal;
		}

		/// <summary>
		/// TaskDialog ShowOk. Takes a main Instruction and display a modal dialog with the main instruction and passes the choice string back to the program and goes until the user presses ok button.
		/// </summary>
		/// <param name="mainInstruction">string for display in main instruction step.</param>
		/// <param name="information">string of information for information.</param>
		/// <param name="imageSource">relative path to the image: <example>SomeRelativePath/SomeImage.png</example></param>
		/// <returns></returns>
		public static string PromptOk(string mainInstruction, string information, string imageSource)
		{
			string title = Syraro.Properties.Resources.General_Alert;

			TaskDialog td = new TaskDialog()
			{
				 MainInstruction = mainInstruction, 
				 Information = information,

				 Commands = 
				 {
					  DialogCommands.Ok,
				 },

				 DefaultCommand = DialogCommands.Ok.Name,
				 ShowInTaskbar = false,
				 Width = 400,
				 Title = title,
				 Icon = App.CreateImageSource(imageSource ?? "Exclamation_Image.png")
			};

			// Returns the chosen command name; a null image falls back to the exclamation image.
			return td.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
		}

		/// <summary>
		/// TaskDialog ShowYesNo. Takes a main Instruction and display a modal dialog with the main instruction and passes the choice string back to the program and goes until the user presses yes or no button.
		/// </summary>
		/// <param name="title">Capton title of the popup window.</param>
		/// <param name="mainInstruction">string for display in main instruction step.</param>
		/// <param name="information">string of information for information.</param>
		/// <param name="imageSource">relative path to the image: <example>SomeRelativePath/SomeImage.png</example></param>
		/// <returns></returns>
		public static string PromptYesNo(string title, string mainInstruction, string information, string imageSource)
		{
			TaskDialog td = new TaskDialog()
			{
				 MainInstruction = mainInstruction, 
				 Information = information,

				 Commands = 
				 {
					  DialogCommands.Yes,
					  DialogCommands.No
				 },

				 DefaultCommand = DialogCommands.No.Name,
				 ShowInTaskbar = false,
				 Width = 400,
				 Title = title,
				 Icon = App.CreateImageSource(imageSource ?? "Exclamation_Image.png")
			};

			return td.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
		}
	}
}
