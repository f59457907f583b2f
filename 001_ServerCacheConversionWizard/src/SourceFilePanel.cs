using System;
using System.Drawing;
using System.Windows.Forms;

namespace ServerCacheConversionWizard
{
    /// <summary>
    /// A single source file picker: a path box and a browse button. The wizard creates one but
    /// shows <see cref="SourceListPanel"/> instead.
    /// </summary>
    public class SourceFilePanel : UserControl
    {
        private readonly TextBox _txtSourceFile;
        private readonly Button _btnBrowse;

        public SourceFilePanel()
        {
            Size = new Size(473, 190);
            _txtSourceFile = new TextBox();
            // The box is anchored left and right so it widens with the panel, while the button,
            // anchored right only, keeps its 75-pixel width at the right edge.
            _txtSourceFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _txtSourceFile.Location = new Point(0, 1);
            _txtSourceFile.Size = new Size(385, 20);

            _btnBrowse = new Button();
            _btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnBrowse.Location = new Point(395, 0);
            _btnBrowse.Size = new Size(75, 23);
            _btnBrowse.Text = "Browse...";
            _btnBrowse.UseVisualStyleBackColor = true;
            _btnBrowse.Click += btnBrowse_Click;

            Controls.Add(_txtSourceFile);
            Controls.Add(_btnBrowse);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The dialog is disposed after each browse; only the chosen file name is kept.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Server lists (RVClient.dat;DSServers.ini)|RVClient.dat;DSServers.ini|All files (*.*)|*.*";
                // A cancelled dialog leaves the typed path as it was.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _txtSourceFile.Text = dialog.FileName;
            }
        }
    }
}
