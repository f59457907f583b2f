using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// Asks for one line of text under a Header and a Description. Button2 (OK) confirms and
    /// Button1 (Cancel) declines; ButtonClicked says which one closed the dialog, None when it
    /// was closed otherwise.
    /// </summary>
    public class InputDialog : Form
    {
        public enum Buttons
        {
            None,
            Button1,
            Button2
        }

        private readonly object _owner;
        private readonly Label _header;
        private readonly Label _description;
        private readonly TextBox _input;

        /// <summary>
        /// 'owner' is the window the dialog belongs to: a Windows Forms or a WPF window, or null.
        /// </summary>
        public InputDialog(object owner)
        {
            _owner = owner;

            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 150);

            _header = new Label { Location = new Point(12, 10), Size = new Size(336, 20) };
            _header.Font = new Font(_header.Font, FontStyle.Bold);
            _description = new Label { Location = new Point(12, 34), Size = new Size(336, 40) };
            _input = new TextBox { Location = new Point(12, 80), Size = new Size(336, 20) };

            var okButton = new Button { Text = "OK", Location = new Point(192, 114), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            okButton.Click += (s, e) => ButtonClicked = Buttons.Button2;
            var cancelButton = new Button { Text = "Cancel", Location = new Point(273, 114), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            cancelButton.Click += (s, e) => ButtonClicked = Buttons.Button1;

            Controls.Add(_header);
            Controls.Add(_description);
            Controls.Add(_input);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public string Header
        {
            get { return _header.Text; }
            set { _header.Text = value; }
        }

        public string Description
        {
            get { return _description.Text; }
            set { _description.Text = value; }
        }

        /// <summary>
        /// The text entered.
        /// </summary>
        public string Input
        {
            get { return _input.Text; }
        }

        public Buttons ButtonClicked { get; private set; }

        /// <summary>
        /// Hides what is typed behind 'passwordChar'.
        /// </summary>
        public void PasswordChar(char passwordChar)
        {
            _input.PasswordChar = passwordChar;
        }

        /// <summary>
        /// Shows the dialog modally over its owner.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            ButtonClicked = Buttons.None;
            IWin32Window owner = _owner as IWin32Window;
            if (owner == null && _owner != null)
                owner = WpfOwner(_owner);
            return owner != null ? base.ShowDialog(owner) : base.ShowDialog();
        }

        // Kept apart so that only a WPF owner needs the WPF assemblies.
        private static IWin32Window WpfOwner(object owner)
        {
            var window = owner as System.Windows.Window;
            if (window == null)
                return null;
            IntPtr handle = new System.Windows.Interop.WindowInteropHelper(window).Handle;
            return handle != IntPtr.Zero ? new NativeWindowHandle(handle) : null;
        }

        private sealed class NativeWindowHandle : IWin32Window
        {
            private readonly IntPtr _handle;

            public NativeWindowHandle(IntPtr handle)
            {
                _handle = handle;
            }

            public IntPtr Handle
            {
                get { return _handle; }
            }
        }
    }
}
