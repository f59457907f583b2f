using System.Windows.Forms;

namespace ObraNia.UI
{
    /// <summary>
    /// A button of a CustomWinTaskDialog: clicking it closes the dialog with its DialogResult.
    /// </summary>
    public class CommandButton : Button
    {
        public CommandButton(string text, DialogResult result)
        {
            Text = text;
            DialogResult = result;
            AutoSize = true;
            MinimumSize = new System.Drawing.Size(75, 23);
        }

        /// <summary>
        /// A new OK button.
        /// </summary>
        public static CommandButton OK
        {
            get { return new CommandButton("OK", DialogResult.OK); }
        }
    }
}
