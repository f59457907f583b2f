/*
 * Collects a setup password in one of two modes chosen by the constructor: an unlock prompt with a
 * single field, or a set-password form with a confirmation field. The OK handler runs the
 * validation for the current mode. On success it stores the typed text in _password, sets
 * DialogResult to OK and closes. On failure it shows an error box and leaves the dialog open.
 * Unlock-mode validation asks the LockSetupTask passed in to compare the text with the stored
 * hash, so that task must be non-null for that mode. Callers read Password after ShowDialog
 * returns OK.
 */
using System;
using System.Windows.Forms;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    public partial class LockSetupPasswordDlg : Form
    {
        /// <summary>
        /// Stays null unless OK passes validation, so after Cancel or closing the window Password
        /// returns null.
        /// </summary>
        public string _password;
        /// <summary>
        /// Used only by ValidatePassword in unlock mode, to check the typed text against the stored
        /// hash.
        /// </summary>
        private LockSetupTask _lockSetup;
         /// <summary>
         /// True when the dialog was built in unlock mode; it decides which validation
         /// okButton_Click runs.
         /// </summary>
         private bool _promptPassword = false;

         public LockSetupPasswordDlg(bool pPromptPasswordDialog, LockSetupTask pTask)
         {
             InitializeComponent();

             // Set the texts
             this.Text = Properties.Resources.LockSetupPassword_Title;
             descriptionLabel.Text = Properties.Resources.LockSetupPassword_Description;
             _lockSetup = pTask;

             // Check if we need to prompt only for password
             if (pPromptPasswordDialog)
             {
                 // Unlock mode overrides the set-password texts assigned just above and hides the
                 // confirmation row, then shrinks the form to 220 pixels since that row is no
                 // longer shown.
                 this.Text = Properties.Resources.UnLockSetupPassword_Title;
                 descriptionLabel.Text = Properties.Resources.UnLockSetupPassword_Description;
                 confirmPasswordTextBox.Visible = false;
                 confirmPasswordLabel.Visible = false;
                 this.Height = 220;
                 _promptPassword = true;
             }
         }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (_promptPassword)
            {
                if (ValidatePassword())
                {
                    _password = newPasswordTextBox.Text;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }

                else
                {
                    // A rejected unlock attempt clears the entry so the user retypes it from
                    // scratch; the dialog stays open because DialogResult is not set.
                    newPasswordTextBox.Text = string.Empty;
                    newPasswordTextBox.Focus();
                }
            }

            else
            {
                if (ValidateNewPassword())
                {
                    _password = newPasswordTextBox.Text;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                {
                    // On a blank or mismatched pair, both entries are kept and focus moves to the
                    // confirmation box for correction.
                    confirmPasswordTextBox.Focus();
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Returns true only for a non-empty matching pair. The blank check fires only when both
        /// boxes are empty, and a single empty box is caught by the mismatch check instead. For
        /// example, new "" with confirm "abc" fails as a mismatch, so an empty password can never
        /// pass.
        /// </summary>
        private bool ValidateNewPassword()
        {
            bool isInValid = false;
            string information = string.Empty;

            if (newPasswordTextBox.Text == string.Empty && confirmPasswordTextBox.Text == string.Empty)
            {
                isInValid = true;
                information = Properties.Resources.PasswordConfirmation_NoBlank;
            }


            // The !isInValid test keeps the blank message from being replaced, so only one error
            // is reported.
            if (!isInValid && (newPasswordTextBox.Text != confirmPasswordTextBox.Text))
            {
                isInValid = true;
                information = Properties.Resources.PasswordConfirmationMatch_Description;
            }

            if (isInValid)
            {
                TaskDialog mbx = new TaskDialog()
                {
                    MainInstruction = information,
                    Information = string.Empty,
                    Commands = { DialogCommands.Ok },
                    DefaultCommand = DialogCommands.Ok.Name,
                    ShowInTaskbar = false,
                    Width = 400,
                    Title = Properties.Resources.GenericError_Name,
                    Icon = App.CreateImageSource("Error_Image.png")
                };
                // The error box is owned by the application's main page rather than by this form.
                mbx.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects an empty entry before consulting the task, then rejects any text whose hash
        /// differs from the stored one. Both failures show the same invalid-password message and
        /// return false.
        /// </summary>
        private bool ValidatePassword()
        {
            string mainInstruction;
            string information;
            string title;
            TaskDialog messageBox;

            if (newPasswordTextBox.Text == string.Empty)
            {
                mainInstruction = Properties.Resources.PasswordInvalid_Description;
                information = string.Empty;
                title = Properties.Resources.GenericError_Name;
                messageBox = new TaskDialog()
                {
                    MainInstruction = mainInstruction,
                    Information = information,
                    Commands = { DialogCommands.Ok },
                    DefaultCommand = DialogCommands.Ok.Name,
                    ShowInTaskbar = false,
                    Width = 400,
                    Title = title,
                    Icon = App.CreateImageSource("Error_Image.png")
                };
                messageBox.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);
                return false;
            }
            else if (!_lockSetup.ValidatePassword(newPasswordTextBox.Text))
            { 
                mainInstruction = Properties.Resources.PasswordInvalid_Description;
                information = string.Empty;
                title = Properties.Resources.GenericError_Name;
                messageBox = new TaskDialog()
                {
                    MainInstruction = mainInstruction,
                    Information = information,
                    Commands = { DialogCommands.Ok },
                    DefaultCommand = DialogCommands.Ok.Name,
                    ShowInTaskbar = false,
                    Width = 400,
                    Title = title,
                    Icon = App.CreateImageSource("Error_Image.png")
                };
                messageBox.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);
                return false;
            }
            return true;
        }
        public string Password
        {
            get { return _password; }
        }
    }
}
