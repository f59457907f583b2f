/*
 * Application task that either sets the setup password, or asks for it and removes it; the
 * password's hash is kept in LocalCache. PasswordProtected reads that cached hash, and OnExecute
 * branches on it together with _lockState. With a hash present, it opens LockSetupPasswordDlg in
 * unlock mode and clears the hash when the password is correct. Otherwise it opens the dialog in
 * set mode and stores the new hash. ShowLockedState and ShowUnlockedState change the task's name,
 * description and icon along with _lockState, and ValidatePassword and TestPasswordIfRequired let
 * other code check a typed password against the same hash.
 */
using System;
using ObraNia.Context;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Integral.Common.Password;

namespace Syraro.Tasks
{
    public class LockSetupTask : ApplicationTaskBase
    {
        const string LOCKED_ICON = "locked.png";
        const string UNLOCKED_ICON = "unlocked.png";

        // The different Lock states which will determine the interface
        enum SetupLockState
        {
            UnProtected,
            Protected,
            ProtectedUnlocked
        }

        /// <summary>
        /// Starts as UnProtected even when a hash is already cached; CanExecute or OnExecute later
        /// moves it to Protected or ProtectedUnlocked.
        /// </summary>
        private SetupLockState _lockState = SetupLockState.UnProtected;

        public LockSetupTask()
        {
            Name = Properties.Resources.LockSetup_Name;
            Category = Properties.Resources.Category_System;
            Description = Properties.Resources.LockSetup_Description;
            Image = App.CreateImageSource(LOCKED_ICON);
            ShowOnRightClick = false;
        }

        /// <summary>
        /// Shows the set-password texts and locked icon, and records ProtectedUnlocked, so a later
        /// OnExecute takes the set-password branch even while a hash is present.
        /// </summary>
        private void ShowLockedState()
        {
            Name = Properties.Resources.LockSetup_Name;
            Description = Properties.Resources.LockSetup_Description;
            Image = App.CreateImageSource(LOCKED_ICON);
            _lockState = SetupLockState.ProtectedUnlocked;
        }

        /// <summary>
        /// Shows the unlock texts and icon and records Protected, which sends the next OnExecute to
        /// the unlock prompt while a hash is cached.
        /// </summary>
        private void ShowUnlockedState()
        {
            Name = Properties.Resources.UnLockSetup_Name;
            Description = Properties.Resources.UnLockSetup_Description;
            Image = App.CreateImageSource(UNLOCKED_ICON);
            _lockState = SetupLockState.Protected;
        }

        /// <summary>
        /// Enabled only while a SelectASetupWizard is the active wizard. In that case, a stored
        /// hash with no password entered this session switches the task to its unlock look each
        /// time this runs.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            bool tResult = false;
            tResult = this.IsActiveWizard(typeof(SelectASetupWizard));

            // Check if wizard is being viewed. If true, check if Locked is required.
            if (tResult)
            {
                if (PasswordProtected && !App.IntegralApplication.SetupPasswordEntered)
                {
                    ShowUnlockedState();
                }
            }

            return tResult;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            string password = string.Empty;
            string passwordHash = string.Empty;

            // Checked before any dialog opens, because both branches later set
            // SetupPasswordEntered on application.
            if (application == null) throw new Exception("Error: Unable to execute lock setup task, invalid IntegralApplication instance.");

            if (PasswordProtected && _lockState != SetupLockState.ProtectedUnlocked)
            {
                LockSetupPasswordDlg setup = new LockSetupPasswordDlg(true, this);
                if (setup.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    password = setup.Password;

                    // The dialog has already compared this text with the same LocalCache hash in
                    // unlock mode, so this check repeats that comparison before anything is
                    // changed.
                    if (ValidatePassword(password))
                    {
                        application.SetupPasswordEntered = true;
                        // A correct password removes the stored hash and saves the cache, so
                        // PasswordProtected reads false from then on and the next run offers to
                        // set a new password.
                        LocalCache.Instance.SetupPasswordHash = string.Empty;
                        LocalCache.Instance.Save();
                        ShowLockedState();
                    }
                    else
                    {
                        string mainInstruction = Properties.Resources.PasswordInvalid_Description;
                        string information = string.Empty;
                        string title = Properties.Resources.PasswordInvalid_Title;
                        TaskDialog messageBox = new TaskDialog()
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
                    }
                }
            }
            else
            {
                LockSetupPasswordDlg setup = new LockSetupPasswordDlg(false, this);

                if (setup.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    password = setup.Password;
                    // Only the hash from PasswordUtility is written to the cache, not the typed
                    // text. Saving straight away makes PasswordProtected true at once.
                    passwordHash = PasswordUtility.GetPasswordHash(password);
                    LocalCache.Instance.SetupPasswordHash = passwordHash;
                    LocalCache.Instance.Save();

                    // Clearing SetupPasswordEntered and recording Protected make the next
                    // CanExecute and OnExecute ask for the new password.
                    application.SetupPasswordEntered = false;
                    ShowUnlockedState();

                    string mainInstruction = Properties.Resources.LockSetup_PasswordSet_Description;
                    string information = string.Empty;
                    string title = Properties.Resources.LockSetup_PasswordSet_Title;
                    TaskDialog messageBox = new TaskDialog()
                    {
                        MainInstruction = mainInstruction,
                        Information = information,
                        Commands = { DialogCommands.Ok },
                        DefaultCommand = DialogCommands.Ok.Name,
                        ShowInTaskbar = false,
                        Width = 400,
                        Title = title,
                        Icon = App.CreateImageSource("Exclamation_Image.png")
                    };
                    messageBox.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);
                }
            }
        }


        public bool PasswordProtected
        {
            // True only for a non-null, non-empty cached hash, so setting it to an empty string
            // turns protection off.
            get { return LocalCache.Instance.SetupPasswordHash != null && LocalCache.Instance.SetupPasswordHash != string.Empty; }
        }

        /// <summary>
        /// Returns true at once when no hash is stored. Otherwise it starts at false, and only a
        /// Button2 click with a matching password sets it to true, so any other way of closing the
        /// input dialog fails the test.
        /// </summary>
        public bool TestPasswordIfRequired()
        {
            bool _TestResults = true;
            if (PasswordProtected)
            {
                _TestResults = false;

                InputDialog lIdl = new InputDialog(App.IntegralApplication.MainPage);

                lIdl.Header = Properties.Resources.EnterPassword;
                lIdl.Description = Properties.Resources.SettingsLockedInformation;
                lIdl.PasswordChar('*');
                lIdl.ShowDialog();
                if (lIdl.ButtonClicked == InputDialog.Buttons.Button2)
                    _TestResults = ValidatePassword(lIdl.Input);
                lIdl.Close();
                lIdl.Dispose();
            }
            return _TestResults;
        }

        /// <summary>
        /// Hashes the input with PasswordUtility.GetPasswordHash and compares the result with the
        /// cached hash using ordinal string equality.
        /// </summary>
        public bool ValidatePassword(string pPassword)
        {
            string password = pPassword;
            string passwordHash = PasswordUtility.GetPasswordHash(password);

            return LocalCache.Instance.SetupPasswordHash == passwordHash;
        }
    }
}
