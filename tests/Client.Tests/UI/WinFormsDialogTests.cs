using System;
using System.Linq;
using System.Windows.Forms;
using ObraNia.UI;
using ObraNia.UI.Windows;
using Xunit;

namespace Client.Tests.UI
{
    /// <summary>
    /// The Windows Forms dialogs (run under a display: xvfb-run).
    /// </summary>
    public class WinFormsDialogTests
    {
        /// <summary>
        /// Runs 'action' on the open dialog once the modal loop runs, then 'show'.
        /// </summary>
        private static T WhileShown<T>(Func<T> show, Action<Form> action)
        {
            // A Windows Forms timer ticks on the UI thread, which keeps running inside
            // ShowDialog's modal loop.
            var timer = new Timer { Interval = 50 };
            Exception failure = null;
            timer.Tick += (s, e) =>
            {
                // The last modal form is the dialog most recently opened.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                // The first ticks may come before the dialog is shown; the timer keeps going until
                // it is.
                if (form == null || !form.Visible)
                    return;
                // Stopping first makes the action run only once, even if it pumps messages.
                timer.Stop();
                // An assertion failing here would be lost in the message loop; setting
                // DialogResult closes the dialog so ShowDialog returns and the failure is thrown
                // below.
                try { action(form); }
                catch (Exception ex) { failure = ex; form.DialogResult = DialogResult.Abort; }
            };
            timer.Start();
            try
            {
                T result = show();
                if (failure != null)
                    throw new Exception("Dialog action failed", failure);
                return result;
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Depth first, returning the first match in Controls order, or null.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    return (T)child;
                T inner = Find<T>(child);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        private static string AllText(Control parent)
        {
            // Gathers label texts from every level; non-labels add empty parts, so only
            // containment checks fit.
            return string.Join("|", parent.Controls.Cast<Control>().Select(c => (c is Label ? c.Text : "") + "|" + AllText(c)));
        }

        [Fact]
        public void CustomWinTaskDialog_ShowsItsBodyAndClosesWithTheButtonsResult()
        {
            using (var dialog = new CustomWinTaskDialog())
            {
                var body = new Label { Text = "body" };
                dialog.Controls.Add(body);
                var ok = CommandButton.OK;
                dialog.AddCommandButton(ok);
                dialog.WindowTitle = "Results";
                dialog.MainInstruction = "All clean";

                string title = null;
                string labels = null;
                bool bodyShown = false;
                DialogResult result = WhileShown(() => dialog.ShowDialog(null), form =>
                {
                    title = form.Text;
                    // The body is moved into the shown form.
                    bodyShown = body.FindForm() == form;
                    Assert.Equal(ok, form.AcceptButton);
                    labels = AllText(form);
                    ok.PerformClick();
                });

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("Results", title);
                Assert.Contains("All clean", labels);
                Assert.True(bodyShown);

                // The body is handed back, so the dialog can be shown again.
                Assert.Null(dialog.Parent);
                Assert.Equal(DialogResult.OK, WhileShown(() => dialog.ShowDialog(null), form => ok.PerformClick()));
            }
        }

        [Fact]
        public void CustomWinTaskDialog_IsAsLargeAsItsBody()
        {
            using (var dialog = new CustomWinTaskDialog { Size = new System.Drawing.Size(360, 60) })
            {
                dialog.AddCommandButton(CommandButton.OK);
                System.Drawing.Size shown = System.Drawing.Size.Empty;
                int width = 0;

                WhileShown(() => dialog.ShowDialog(null), form =>
                {
                    // The dialog's own size is read while shown, to check that showing does not
                    // change it.
                    shown = dialog.Size;
                    width = form.ClientSize.Width;
                    form.Close();
                });

                Assert.Equal(new System.Drawing.Size(360, 60), shown);
                // The form's client area is as wide as the body, 360.
                Assert.Equal(360, width);
            }
        }

        [Theory]
        [InlineData(true, DialogResult.Cancel)]
        [InlineData(false, DialogResult.OK)]
        public void WinTaskDialog_ClosesWithoutItsButtonOnlyWhenCancelIsAllowed(bool allowCancel, DialogResult expected)
        {
            var dialog = new WinTaskDialog { AllowCancel = allowCancel, Content = "navigation.xml is missing." };
            string content = null;
            bool controlBox = false;

            DialogResult result = WhileShown(() => dialog.ShowDialog(), form =>
            {
                controlBox = form.ControlBox;
                content = AllText(form);
                // When cancel is not allowed, Close leaves the form open, and only the button
                // closes it, giving OK.
                form.Close();
                if (form.Visible)
                    Find<CommandButton>(form).PerformClick();
            });

            Assert.Equal(expected, result);
            Assert.Equal(allowCancel, controlBox);
            Assert.Contains("navigation.xml is missing.", content);
        }

        [Theory]
        [InlineData("OK", InputDialog.Buttons.Button2)]
        [InlineData("Cancel", InputDialog.Buttons.Button1)]
        public void InputDialog_ReportsTheButtonClickedAndTheInput(string button, InputDialog.Buttons expected)
        {
            using (var dialog = new InputDialog(null))
            {
                dialog.Header = "Enter password";
                dialog.Description = "Settings are locked.";
                dialog.PasswordChar('*');
                char passwordChar = '\0';

                WhileShown(() => dialog.ShowDialog(), form =>
                {
                    TextBox box = Find<TextBox>(form);
                    passwordChar = box.PasswordChar;
                    box.Text = "secret";
                    // Only buttons placed directly on the form are looked for.
                    form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
                });

                Assert.Equal(expected, dialog.ButtonClicked);
                Assert.Equal("secret", dialog.Input);
                Assert.Equal('*', passwordChar);
            }
        }

        [Fact]
        public void InputDialog_ClosedWithoutAButtonReportsNone()
        {
            using (var dialog = new InputDialog(null))
            {
                WhileShown(() => dialog.ShowDialog(), form => form.Close());
                Assert.Equal(InputDialog.Buttons.None, dialog.ButtonClicked);
            }
        }
    }
}
