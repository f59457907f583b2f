using System.IO;
using System.Windows.Forms;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// A plain message task dialog: Content shown above an OK button.
    /// </summary>
    public class WinTaskDialog
    {
        public WinTaskDialog()
        {
            AllowCancel = true;
        }

        /// <summary>
        /// Centres the dialog on the active window rather than on the screen.
        /// </summary>
        public bool RelativeToWindow { get; set; }

        /// <summary>
        /// Whether the dialog may be closed by its close box or Escape, giving DialogResult.Cancel.
        /// </summary>
        public bool AllowCancel { get; set; }

        public string Content { get; set; }

        public DialogResult ShowDialog()
        {
            using (var dialog = new CustomWinTaskDialog())
            {
                // Titled with the program's file name, as a task dialog without a title is.
                dialog.WindowTitle = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
                dialog.AllowCancel = AllowCancel;
                dialog.Padding = new Padding(8);
                dialog.Controls.Add(new Label
                {
                    Text = Content ?? string.Empty,
                    Dock = DockStyle.Fill,
                    AutoSize = false
                });
                dialog.Size = new System.Drawing.Size(360, 60);
                dialog.AddCommandButton(ObraNia.UI.CommandButton.OK);

                Form owner = RelativeToWindow ? Form.ActiveForm : null;
                return dialog.ShowDialog(owner);
            }
        }
    }
}
