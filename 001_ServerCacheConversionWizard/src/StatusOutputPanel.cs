using System.Drawing;
using System.Windows.Forms;

namespace ServerCacheConversionWizard
{
    /// <summary>
    /// Step 3 of the wizard: the log of the conversion, written line by line by the worker.
    /// </summary>
    public class StatusOutputPanel : UserControl
    {
        public StatusOutputPanel()
        {
            Size = new Size(473, 190);
            OutputTextBox = new TextBox();
            OutputTextBox.BackColor = SystemColors.Window;
            OutputTextBox.Dock = DockStyle.Fill;
            OutputTextBox.HideSelection = false;
            OutputTextBox.Multiline = true;
            // Given the height of the panel it fills, as a multiline box keeps the size it is given.
            OutputTextBox.Size = Size;
            OutputTextBox.ReadOnly = true;
            OutputTextBox.ScrollBars = ScrollBars.Both;
            OutputTextBox.WordWrap = false;
            // The box has no menu of its own: the wizard gives it the errors and warnings menu.
            OutputTextBox.ContextMenu = null;

            Controls.Add(OutputTextBox);
        }

        public TextBox OutputTextBox { get; private set; }
    }
}
