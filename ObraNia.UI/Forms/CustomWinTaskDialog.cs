using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// The body of a Windows Forms task dialog. A derived control lays out its own content;
    /// ShowDialog puts it in a window titled WindowTitle, under the Image and MainInstruction,
    /// above the command buttons, and returns the DialogResult of the button that closed it.
    /// </summary>
    public class CustomWinTaskDialog : UserControl
    {
        private readonly List<CommandButton> _buttons = new List<CommandButton>();
        private Form _form;
        private Label _instructionLabel;
        private string _mainInstruction;
        private bool _allowCancel = true;

        public string WindowTitle { get; set; }

        public Image Image { get; set; }

        public string MainInstruction
        {
            get { return _mainInstruction; }
            set
            {
                _mainInstruction = value;
                if (_instructionLabel != null)
                    _instructionLabel.Text = value;
            }
        }

        /// <summary>
        /// Whether the window may be closed without a command button, by its close box or Escape
        /// (which give DialogResult.Cancel).
        /// </summary>
        internal bool AllowCancel
        {
            get { return _allowCancel; }
            set { _allowCancel = value; }
        }

        /// <summary>
        /// Adds a button to the row at the bottom; the first button added is the default one.
        /// </summary>
        public void AddCommandButton(CommandButton button)
        {
            _buttons.Add(button);
        }

        /// <summary>
        /// Shows the dialog modally, centred on 'owner' or, without one, on the screen.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (Form form = CreateForm(owner != null))
            {
                _form = form;
                try
                {
                    return owner != null ? form.ShowDialog(owner) : form.ShowDialog();
                }
                finally
                {
                    // Give the body and the buttons back so the dialog can be shown again.
                    form.Controls.Clear();
                    foreach (CommandButton button in _buttons)
                        button.Parent = null;
                    Parent = null;
                    _instructionLabel = null;
                    _form = null;
                }
            }
        }

        private Form CreateForm(bool hasOwner)
        {
            var form = new Form
            {
                Text = WindowTitle ?? string.Empty,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                ControlBox = _allowCancel,
                KeyPreview = true,
                StartPosition = hasOwner ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen
            };

            var header = new Panel { Dock = DockStyle.Top, Padding = new Padding(8), BackColor = SystemColors.Window };
            _instructionLabel = new Label
            {
                Text = _mainInstruction ?? string.Empty,
                Dock = DockStyle.Fill,
                ForeColor = Color.DarkBlue,
                Font = new Font(Font.FontFamily, Font.Size * 1.25f),
                TextAlign = ContentAlignment.MiddleLeft
            };
            header.Controls.Add(_instructionLabel);
            int headerHeight = 40;
            if (Image != null)
            {
                header.Controls.Add(new PictureBox
                {
                    Image = Image,
                    Dock = DockStyle.Left,
                    Width = Image.Width + 8,
                    SizeMode = PictureBoxSizeMode.CenterImage
                });
                headerHeight = Math.Max(headerHeight, Image.Height + 16);
            }
            header.Height = headerHeight;

            var buttonRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(4),
                Height = 40
            };
            for (int i = _buttons.Count - 1; i >= 0; i--)
                buttonRow.Controls.Add(_buttons[i]);
            if (_buttons.Count > 0)
                form.AcceptButton = _buttons[0];
            CommandButton cancel = _buttons.Find(b => b.DialogResult == DialogResult.Cancel);
            if (cancel != null)
                form.CancelButton = cancel;

            // The body's own size, read before docking fills it to the form.
            Size body = Size;
            Dock = DockStyle.Fill;
            form.Controls.Add(this);
            form.Controls.Add(buttonRow);
            form.Controls.Add(header);
            form.ClientSize = new Size(Math.Max(body.Width, 300), body.Height + header.Height + buttonRow.Height);

            form.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape && _allowCancel && cancel == null)
                    form.DialogResult = DialogResult.Cancel;
            };
            form.FormClosing += (s, e) =>
            {
                // Without AllowCancel only a command button closes the dialog.
                if (!_allowCancel && e.CloseReason == CloseReason.UserClosing && !IsButtonResult(form.DialogResult))
                    e.Cancel = true;
            };
            return form;
        }

        private bool IsButtonResult(DialogResult result)
        {
            return result != DialogResult.None && _buttons.Exists(b => b.DialogResult == result);
        }
    }
}
