/*
 * Windows Forms dialog that changes the login password on one or more systems. An OK click checks
 * the first character, resets the run state and hands the work to a thread-pool worker. For each
 * system the worker validates the entered passwords (including a strong-password rule read from
 * the server), changes the credentials through DatabaseHelper and updates the stored password. An
 * admin account on the local machine also has a local cache rewritten and dependent services
 * restarted. The changed systems are then disconnected, and the SystemDisconnected handler counts
 * them down, reconnects them and calls UpdateComplete, which closes the dialog or re-enables
 * Cancel.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using ObraNia.Context;
using ObraNia.Sources;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Text.RegularExpressions;
using ObraNia.UI.Windows;
using System.Data.SqlClient;
using System.Data;
using dalteVia;
using System.Runtime.InteropServices;
using Integral.Common.Password;
using System.Diagnostics;
using Syraro.Properties;
using SystemFilter = System.Predicate<Integral.Common.Persistence.IIntegralSystem>;
using System.Net;

namespace Syraro.Tasks
{
    public partial class UpdatePassword : Form
    {
        #region Private Members
        /// <summary>
        /// Icon file for the error dialogs raised by ShowErrorMessage.
        /// </summary>
        private const string ERROR_IMAGE = "Error_Image.png";
        /// <summary>
        /// FixUsername uses the length of this resource text as the length of the prefix in
        /// userLabel, so only the appended username is cut.
        /// </summary>
        private readonly string USERNAME_DEFAULT = Resources.AddEditSystem_Username;
        /// <summary>
        /// Set by the first ShowErrorMessage call of a run; it blocks further dialogs and makes the
        /// loop skip the remaining systems. Reset on each OK click.
        /// </summary>
        private bool _errorHasShown = false;
        /// <summary>
        /// Full label text saved when FixUsername shortens it; empty means there is nothing to
        /// restore.
        /// </summary>
        private string _usernameOriginal = string.Empty;
        /// <summary>
        /// Count of systems changed in this run. The loop increments it, each disconnect event for
        /// a filtered system decrements it, and reaching zero triggers the reconnection.
        /// </summary>
        private int _systemsPwChanged = 0;
        /// <summary>
        /// Makes the decrement and zero test in ConnMgr_SystemDisconnected happen as one step per
        /// event.
        /// </summary>
        private readonly object _disconnectLock = new object();
        /// <summary>
        /// Stored procedure and result column that ValidatePassword reads to decide whether the
        /// strong-password rule applies.
        /// </summary>
        private const string SP_REQUIRE_STRONG_PW = "sp_GetRequireStrongPassword";
        private const string FIELD_REQUIRE_STRONG_PW = "RequireStrongPassword";
        /// <summary>
        /// Set by UpdateDSNVSUserCache after the local cache was rewritten; once the disconnects
        /// are requested, it causes the services to be restarted.
        /// </summary>
        private bool isNeedServiceRestart = false;
        #endregion

        #region P/Invoke Wrappers
        /// <summary>
        /// RunCommand calls both WOW64 functions with the same ptr, so the redirection state saved
        /// when disabling is the one restored.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "Wow64RevertWow64FsRedirection", SetLastError = true)]
        public static extern bool Wow64RevertWow64FsRedirection(ref IntPtr ptr);

        [DllImport("kernel32.dll", EntryPoint = "Wow64DisableWow64FsRedirection", SetLastError = true)]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);
        #endregion

        #region Enumerations
        /// <summary>
        /// Represents the error state of the dialog
        /// </summary>
        public enum Error
        {
            /// <summary>
            /// Old password did not match, or any other ValidatePassword check failed.
            /// </summary>
            INVALID_PASSWORD,
            /// <summary>
            /// New password text was empty.
            /// </summary>
            INVALID_NEW_PASSWORD,
            /// <summary>
            /// DatabaseHelper.ChangeLoginCredentials returned false.
            /// </summary>
            CHANGING_CREDENTIALS,
            /// <summary>
            /// New text equals the stored password exactly.
            /// </summary>
            NEW_PASSWORD_MATCHES_OLD,
            NONE
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Shared setup for both public constructors; InitializeComponent must run first because
        /// they append to userLabel.
        /// </summary>
        private UpdatePassword()
        {
            InitializeComponent();

            // Password stays empty until ChangePassword copies the new text box value into it.
            Password = String.Empty;
            IntegralSystems = null;
            Description = String.Empty;
            // Starts empty; each OK click rebuilds it from IntegralSystems.
            FilteredSystems = new List<IIntegralSystem>();
        }

        /// <summary>
        /// Instantiates a change password dialog
        /// </summary>
        /// <param name="system">The system to change the password for</param>
        public UpdatePassword(IIntegralSystem system, string description)
            : this()
        {
            if (system == null)
                throw new Exception("You cannot pass in a null system");

            // A single system is wrapped in a one-element list so the rest of the class handles
            // both constructors the same way.
            IntegralSystems = new List<IIntegralSystem>();
            IntegralSystems.Add(system);
            Description = description;

            // Appends the username to the label text supplied by the resources.
            userLabel.Text += IntegralSystems[0].Username;
        }

        /// <summary>
        /// Instantiates a change password dialog
        /// </summary>
        /// <param name="systems">List of systems to change the password for</param>
        public UpdatePassword(List<IIntegralSystem> systems, string description)
            : this()
        {
            // Element 0 is read for the label, so a null or empty list is rejected; with several
            // systems only the first username is shown.
            if (systems == null || systems.Count == 0)
                throw new Exception("Systems list must include at least one system");

            // The caller's list is kept as is; a run removes entries only from the copy in
            // FilteredSystems.
            IntegralSystems = systems;
            userLabel.Text += IntegralSystems[0].Username;
            Description = description;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the error state of the dialog
        /// </summary>
        public UpdatePassword.Error LastError
        {
            // Written by the worker in ChangePassword and read on the form thread by
            // UpdateComplete.
            get;
            set;
        }

        /// <summary>
        /// Gets the new password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Every system passed in; never modified here.
        /// </summary>
        private List<IIntegralSystem> IntegralSystems { get; set; }
        /// <summary>
        /// Working copy for one run; systems that fail or are skipped are removed, and the
        /// remainder are disconnected and counted in the disconnect handler.
        /// </summary>
        private List<IIntegralSystem> FilteredSystems { get; set; }

        /// <summary>
        /// Backed by descriptionLabel. From another thread the setter re-queues itself with
        /// BeginInvoke and then runs on the form thread.
        /// </summary>
        private string Description {
            get {
                return descriptionLabel.Text;
            }
            set {
                if (!InvokeRequired)
                    descriptionLabel.Text = value;
                else
                    descriptionLabel.BeginInvoke((Action)(() => Description = value));
            }
        }
        #endregion

        #region Event Handlers
        private void okButton_Click(object sender, EventArgs e)
        {
            // Cancel is disabled while a run is in progress, so repeat clicks, or Enter through
            // AcceptButton, are ignored until UpdateComplete re-enables it or closes the form.
            if (!cancelButton.Enabled)
                return;

            // Only the first character is checked: "#abc" shows this dialog and starts nothing,
            // while an empty text passes here and is rejected later by ValidatePassword.
            if (newPasswordTextBox.Text.Length > 0 && !Regex.IsMatch(newPasswordTextBox.Text.Substring(0, 1), "[0-9a-zA-Z]"))
            {
                TaskDialog dialog = new TaskDialog
                {
                    MainInstruction = Resources.PasswordConfirmation_NoAlphanumeric,
                    Commands = { DialogCommands.Ok },
                    DefaultCommand = DialogCommands.Ok.Name,
                    ShowInTaskbar = false,
                    Width = 400,
                    Title = Resources.GenericError_Name,
                    Icon = App.CreateImageSource("Exclamation_Image.png")
                };

                dialog.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);
            }
            else
            {
                // A fresh copy and fresh counters for every attempt, so a retry after an error
                // starts from all systems.
                FilteredSystems = new List<IIntegralSystem>(IntegralSystems);
                LastError = Error.NONE;
                _errorHasShown = false;
                _systemsPwChanged = 0;
                // Disabling Cancel also acts as the busy flag tested at the top of this handler.
                this.cancelButton.Enabled = false;
                FixUsername(true);
                pictureBoxSpinner.Visible = true;
                // The worker reads the text boxes directly and marshals UI changes back through
                // UpdateComplete and the dispatcher.
                ThreadPool.QueueUserWorkItem(obj => ChangePasswordsOnSystems());
            }        
        }

        /// <summary>
        /// Selects all existing text when a password box gets focus, so typing replaces it.
        /// </summary>
        private void TextBox_Enter(object sender, EventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        #region Private Methods
        /// <summary>
        /// Runs on the form thread, re-queuing itself with BeginInvoke if needed. Success is judged
        /// from LastError alone: NONE closes the dialog, and anything else re-enables Cancel so the
        /// user can retry or leave.
        /// </summary>
        private void UpdateComplete()
        {
            if (!InvokeRequired)
            {
                pictureBoxSpinner.Visible = false;
                FixUsername(false);

                if (LastError == Error.NONE)
                    Close();
                else
                    cancelButton.Enabled = true;
            }
            else
                this.BeginInvoke((Action)UpdateComplete);
        }

        /// <summary>
        /// With makeShort true, the label is cut to the prefix length plus 10 characters followed
        /// by "..." and the full text is kept. For example, a 10-character prefix and a
        /// 25-character label give the first 20 characters plus "...". With false, the saved text
        /// is put back.
        /// </summary>
        private void FixUsername(bool makeShort)
        {
            if (makeShort)
            {
                int maxCharCnt = 10;
                // Cleared first so a restore cannot bring back text from an earlier run when no
                // shortening happens now.
                _usernameOriginal = String.Empty;
                if (userLabel.Text.Length > USERNAME_DEFAULT.Length + maxCharCnt)
                {
                    _usernameOriginal = userLabel.Text;
                    userLabel.Text = _usernameOriginal.Substring(0, USERNAME_DEFAULT.Length + maxCharCnt) + "...";
                }
            }
            else
            {
                if (_usernameOriginal != String.Empty)
                {
                    userLabel.Text = _usernameOriginal;
                }
            }

        }

        private void ChangePasswordsOnSystems()
        {
            #region Changes Password of Each System

            // The handler is attached before any disconnect is started so that no event for this
            // run is missed.
            ConnectionManager connMgr = App.IntegralApplication.ConnectionManager;
            connMgr.SystemDisconnected += ConnMgr_SystemDisconnected;

            // The loop iterates over a snapshot because FilteredSystems is modified inside it;
            // removing from the list being enumerated would throw InvalidOperationException.
            var allSystemsRef = new List<IIntegralSystem>(FilteredSystems);
            foreach (IIntegralSystem system in allSystemsRef)
            {
                // Once an error dialog has been shown, each remaining system is dropped without an
                // attempt.
                if (!_errorHasShown)
                {

                    ChangePassword(system);
                    // Should we try to update the systems password if the username or password is wrong?
                    // Currently the systems are going down for re-sync so until we verify this that is
                    // why this is checked.
                    if (LastError == Error.NONE)
                    {
                        // The stored password and the counter change only after the server
                        // accepted the new credentials.
                        system.Password = Password;
                        _systemsPwChanged++;

                        // This may set isNeedServiceRestart for the local admin account.
                        UpdateDSNVSUserCache(system);
                    }
                    else
                    {
                        // Failed systems are removed so they are neither disconnected nor counted
                        // by the disconnect handler.
                        FilteredSystems.Remove(system);
                    }
                }
                else
                {
                    FilteredSystems.Remove(system);
                }
            }
            #endregion

            //Finish
            if (FilteredSystems.Count == 0)
            {
                // Nothing remains to disconnect, so the handler is detached and the run finishes
                // at once; UpdateComplete keeps the dialog open when LastError is not NONE.
                connMgr.SystemDisconnected -= ConnMgr_SystemDisconnected;
                UpdateComplete();
            }
            else
            {
                // LocalCache is saved after the new passwords were assigned to the system objects
                // and before they are disconnected.
                LocalCache.Instance.Save();
                // Completion now comes from ConnMgr_SystemDisconnected once every filtered system
                // reports its disconnect.
                DisconnectSystems(FilteredSystems);
                if (isNeedServiceRestart) {
                    // Runs on this worker thread, so the process and service waits do not block
                    // the form.
                    RestartAllDependantServices();
                }
            }
        }

        /// <summary>
        /// Works in two passes over four services, each step applied only if the service is
        /// installed. Pass one force-kills each service's process tree with taskkill and, if the
        /// service still reports StopPending, kills the processes by name. Pass two starts each
        /// service and waits up to 300000 ms (5 minutes) per service, so the start pass alone can
        /// wait up to 20 minutes.
        /// </summary>
        private void RestartAllDependantServices() {
            if (IsServiceInstalled("DS FrameServer Service")) {
                var service = new ServiceController("DS FrameServer Service");
                service.Refresh();

                // /t takes child processes too and /f forces termination; false runs the command
                // without changing WOW64 redirection.
                RunCommand("taskkill.exe", "/im FrameServerService.exe /t /f", false);

                service.Refresh();
                // Refresh reloads the cached status; StopPending means the service has not
                // finished stopping, so any remaining processes are ended directly.
                if (service.Status == ServiceControllerStatus.StopPending) {
                    killProcess("FrameServerService");
                }
            }
            if (IsServiceInstalled("DS NSMRest Service")) {
                var service = new ServiceController("DS NSMRest Service");
                service.Refresh();

                RunCommand("taskkill.exe", "/im DSNSMRestHostService.exe /t /f", false);

                service.Refresh();
                if (service.Status == ServiceControllerStatus.StopPending) {
                    killProcess("DSNSMRestHostService");
                }
            }
            if (IsServiceInstalled("DSDranetiaAPI")) {
                var service = new ServiceController("DSDranetiaAPI");
                service.Refresh();

                RunCommand("taskkill.exe", "/im DranetiaAPIService.exe /t /f", false);

                service.Refresh();
                if (service.Status == ServiceControllerStatus.StopPending) {
                    killProcess("DranetiaAPIService");
                }
            }
            if (IsServiceInstalled("DS Serenity Service")) {
                var service = new ServiceController("DS Serenity Service");
                service.Refresh();

                RunCommand("taskkill.exe", "/im SerenityHostService.exe /t /f", false);

                service.Refresh();
                if (service.Status == ServiceControllerStatus.StopPending) {
                    killProcess("SerenityHostService");
                }
            }

            //start

            if (IsServiceInstalled("DS FrameServer Service")) {
                var serviceFrame = new ServiceController("DS FrameServer Service");
                // Exceptions such as a timeout or a service that cannot start are caught and
                // traced inside StartService, so the later services are still started.
                StartService(serviceFrame, 300000);
                serviceFrame.Refresh();
            }

            if (IsServiceInstalled("DS NSMRest Service")) {
                var serviceFrame = new ServiceController("DS NSMRest Service");
                StartService(serviceFrame, 300000);
                serviceFrame.Refresh();
            }
            if (IsServiceInstalled("DSDranetiaAPI")) {
                var dranetiaService = new ServiceController("DSDranetiaAPI");
                StartService(dranetiaService, 300000);
                dranetiaService.Refresh();
            }
            if (IsServiceInstalled("DS Serenity Service")) {
                var serviceFrame = new ServiceController("DS Serenity Service");
                StartService(serviceFrame, 300000);
                serviceFrame.Refresh();
            }

        }

        /// <summary>
        /// The name is given without the .exe extension, and every process with that name is
        /// killed.
        /// </summary>
        private void killProcess(string processName) {
            Process[] procList = Process.GetProcessesByName(processName);

            foreach (var proc in procList)
            {
                proc.Kill();
            }
        }

        private void UpdateDSNVSUserCache(IIntegralSystem system) {

            // Only the exact, case-sensitive username "admin" gets the cache update.
            if (!system.Username.Equals("admin")) return;

            var HostName = Dns.GetHostName();
            //we will try 2 types of detection, currently those 2 methods are enough.
            //1, host name and host ip address
            var hostIp = Dns.GetHostByName(HostName).AddressList[0].ToString();
            // The system counts as local when its address equals the first address of this host's
            // DNS entry or equals the host name, ignoring case. For example, host "PC1" matches a
            // system address of "pc1".
            if (!hostIp.Equals(system.IpAddress) && !String.Equals(HostName, system.IpAddress, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // Entries by address, by name and under the fixed name are removed before being
            // re-added, so the cache holds one current entry for each.
            var cpCache = new ControlPointCache();
            cpCache.RemoveSystemByAddress(system.IpAddress);
            cpCache.RemoveSystemByAddress(system.Name);
            cpCache.RemoveSystemByName("dsservices");           //for cpcache

            // The new password is encrypted with PasswordUtility and then Base64-encoded as text
            // for the cache.
            var encodedNewPW = System.Convert.ToBase64String(PasswordUtility.EncryptPassword(system.Password));
            // Two entries are written: the fixed name pointing at the system's IP address, and the
            // system name pointing at itself.
            cpCache.AddSystem("dsservices", system.IpAddress, system.Username, encodedNewPW);
            cpCache.AddSystem(system.Name, system.Name, system.Username, encodedNewPW);     
            cpCache.Save();

            // Once the new credentials are written, this makes ChangePasswordsOnSystems restart
            // the dependent services.
            isNeedServiceRestart = true;
        }

        /// <summary>
        /// Starts the specified service and waits until its status is
        /// Running or timeout expires, whichever takes less time.
        /// </summary>
        public static void StartService(ServiceController service, int timeoutMilliseconds)
        {
            try
            {
                int millisec1 = 0;
                TimeSpan timeout;

                // millisec1 is 0, so the timeout equals the requested value. WaitForStatus throws
                // System.ServiceProcess.TimeoutException when it expires, and the catch below
                // turns that into a trace line.
                timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds - millisec1);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }

        }

        /// <summary>
        /// Stops a running service and waits up to the given milliseconds for Stopped. Failures are
        /// traced, not thrown.
        /// </summary>
        public static void StopService(ServiceController service, int timeoutMilliseconds)
        {
            try
            {
                int millisec1 = 0;
                // Only a service in Running state is stopped; any other state is left as it is.
                if (service.Status == ServiceControllerStatus.Running)
                {
                    millisec1 = Environment.TickCount;

                    TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        // Returns service status, but not in case of exception!
        public static string GetServiceStatus(ServiceController service)
        {
            // Returns an empty string if the status query throws, for example when no such service
            // exists.
            try
            {
                return service.Status.ToString();
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Exact, case-sensitive match on the service (not display) name; every call enumerates all
        /// services on the machine.
        /// </summary>
        private static bool IsServiceInstalled(string serviceName)
        {
            // get list of Windows services...
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                if (service.ServiceName == serviceName)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Must run on the WPF dispatcher thread and re-queues itself there otherwise. It silently
        /// disconnects the systems, then starts each disconnection through the connection manager.
        /// </summary>
        private void DisconnectSystems(IEnumerable<IIntegralSystem> systems)
        {
            DisconnectSystemTask taskDisconnectSystem;

            if (App.IntegralApplication.MainPage.Dispatcher.CheckAccess())
            {
                taskDisconnectSystem = App.IntegralApplication.GetTask<DisconnectSystemTask>();
                taskDisconnectSystem.SilentDisconnect(App.IntegralApplication, systems);

                foreach (IIntegralSystem system in systems)
                    App.IntegralApplication.ConnectionManager.BeginDisconnection(system);
            }
            else
                App.IntegralApplication.MainPage.Dispatcher.BeginInvoke((Action)(() => DisconnectSystems(systems)));
        }

        /// <summary>
        /// Reacts only to systems in FilteredSystems. The last one, for example the third of three
        /// changed systems, detaches the handler and, on a pool thread, waits 5000 ms, marks each
        /// filtered system Disconnected, queues ReconnectSystems on the dispatcher and completes
        /// the dialog.
        /// </summary>
        private void ConnMgr_SystemDisconnected(object sender, IIntegralSystem system)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(_disconnectLock, ref lockTaken);

                // Disconnect events for systems outside this run are ignored.
                if (FilteredSystems.Contains(system))
                {
                    _systemsPwChanged--;
                    if (_systemsPwChanged == 0)
                    {
                        ConnectionManager connMgr = sender as ConnectionManager;
                        connMgr.SystemDisconnected -= ConnMgr_SystemDisconnected;
                        ThreadPool.QueueUserWorkItem(obj =>
                        {
                            Thread.Sleep(5000);
                            foreach (IIntegralSystem sys in FilteredSystems)
                            {
                                (sys as IntegralSystem).ConnectionState = ObraNia.Sources.ConnectionState.Disconnected;
                            }

                            App.IntegralApplication.MainPage.Dispatcher.BeginInvoke((Action)(() => connMgr.ReconnectSystems()));
                            UpdateComplete();
                        });
                    }
                }
            }
            finally
            {
                // The monitor is released only if Enter actually acquired it.
                if (lockTaken)
                    Monitor.Exit(_disconnectLock);
            }
        }
        
        /// <summary>
        /// Sets LastError in this order: any ValidatePassword failure gives INVALID_PASSWORD, an
        /// empty new text gives INVALID_NEW_PASSWORD, a text equal to the stored password gives
        /// NEW_PASSWORD_MATCHES_OLD, and otherwise the database change result decides between NONE
        /// and CHANGING_CREDENTIALS.
        /// </summary>
        private void ChangePassword(IIntegralSystem system)
        {
            if (ValidatePassword(system))
            {
                // Taken raw from the text box, spaces included, unlike the stripped copies
                // ValidatePassword compares.
                Password = newPasswordTextBox.Text;

                // Make sure the new password is not blank
                if (!String.IsNullOrEmpty(Password))
                {
                    // Make sure the new password isn't the same as the old password
                    if (Password != system.Password)
                    {
                        // Applies the new password on the server for this system; a false return
                        // becomes CHANGING_CREDENTIALS.
                        bool result = DatabaseHelper.ChangeLoginCredentials(system, Password);
                        LastError = result ? Error.NONE : Error.CHANGING_CREDENTIALS;
                    }
                    else
                    {
                        LastError = Error.NEW_PASSWORD_MATCHES_OLD;
                    }
                }
                else
                {
                    LastError = Error.INVALID_NEW_PASSWORD;
                }
            }
            else
            {
                LastError = Error.INVALID_PASSWORD;
            }
        }

        /// <summary>
        /// Only the first call in a run shows anything. The flag is set at once on the calling
        /// thread, so the loop stops, while the dialog itself is queued on the dispatcher.
        /// </summary>
        private void ShowErrorMessage(string mainInstruction, string information)
        {
            if (_errorHasShown)
                return;

            _errorHasShown = true;

            App.IntegralApplication.MainPage.Dispatcher.BeginInvoke((Action)(() =>
            {
                const string imagePath = ERROR_IMAGE;
                string title = Resources.GenericError_Name;

                TaskDialog dialog = new TaskDialog
                {
                    MainInstruction = mainInstruction,
                    Information = information,
                    Commands = { DialogCommands.Ok },
                    DefaultCommand = DialogCommands.Ok.Name,
                    ShowInTaskbar = false,
                    Width = 400,
                    Title = title,
                    Icon = App.CreateImageSource(imagePath)
                };

                dialog.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);
            }));
        }

        /// <summary>
        /// Compares space-stripped copies in this order: old entry matches the stored password, new
        /// and confirmation are both non-blank, new differs from the stored password ignoring case,
        /// new equals confirmation, and then the optional strong-password rule. For example, a
        /// stored "Pass 1" is matched by an entered "Pass1".
        /// </summary>
        private bool ValidatePassword(IIntegralSystem system)
        {
            var requireUpperLowerNumChars = false;
            // Strip all space characters from the passwords
            // At this point only the new password can be blank
            string oldPassword = oldPasswordTextBox.Text.Replace(" ", String.Empty);
            string confirmPassword = confirmPasswordTextBox.Text.Replace(" ", String.Empty);
            string newPassword = newPasswordTextBox.Text.Replace(" ", String.Empty);
            string systemOldPassword = system.Password.Replace(" ", String.Empty);

            if (oldPassword == systemOldPassword)
            {
                // Validate confirmation and new passwords
                if (newPassword != String.Empty && confirmPassword != String.Empty)
                {
                    // The comparison ignores case, so "secret" is rejected when the stored
                    // password is "SECRET".
                    if (newPassword.ToLower() != systemOldPassword.ToLower())
                    {
                        if (newPassword == confirmPassword)
                        {
                            // Any failure while querying the setting is swallowed and leaves the
                            // strong-password rule off.
                            try
                            {
                                // Connects with the system's current credentials to ask the server
                                // whether strong passwords are required.
                                using (clsMyConnection connection = new clsMyConnection(system.UseWindowsAuth))
                                {
                                    connection.UserName = system.Username;
                                    connection.Password = system.Password;
                                    connection.ServerIP = system.IpAddress;

                                    using (SqlCommand command = connection.CreateSqlCommand())
                                    {
                                        command.CommandText = SP_REQUIRE_STRONG_PW;
                                        command.CommandType = CommandType.StoredProcedure;
                                        string requireStrongPassword = String.Empty;
                                        using (DataSet dsSystemInfo = connection.GetDataSet(command, false))
                                        {
                                            // Only the first table is read; if it has several
                                            // rows, the last row's value wins.
                                            if (dsSystemInfo.Tables.Count > 0)
                                                foreach (DataRow dataRow in dsSystemInfo.Tables[0].Rows)
                                                    requireStrongPassword = dataRow[FIELD_REQUIRE_STRONG_PW].ToString();
                                        }
                                        // The text is compared with "True", the text of
                                        // true.ToString(). Any other value, or no rows, leaves the
                                        // rule off.
                                        requireUpperLowerNumChars = (((requireStrongPassword == true.ToString())) ? true : false);
                                    }

                                }
                            }
                            catch (Exception)
                            {
                            }

                            if (requireUpperLowerNumChars)
                            {
                                // A strong password needs an uppercase letter, a digit and at
                                // least 6 characters after spaces are removed. "Abc123" passes;
                                // "abc123" fails for lacking an uppercase letter.
                                if (Regex.IsMatch(newPassword, "[A-Z]") && Regex.IsMatch(newPassword, "[0-9]") && newPassword.Length >= 6)
                                {
                                    // The username must not appear in it, ignoring case: user
                                    // "bob" rejects "XBob12".
                                    if (!newPassword.ToLower().Contains(system.Username.ToLower())) // not containing Username
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        ShowErrorMessage(Resources.PasswordChangeCriteria_Description, String.Empty);
                                    }
                                }
                                else
                                {
                                    ShowErrorMessage(Resources.PasswordChangeCriteria_Description, String.Empty);
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            ShowErrorMessage(Resources.PasswordConfirmationMatch_Description, String.Empty);
                        }
                    }
                    else
                    {
                        ShowErrorMessage(Resources.PasswordConfirmation_Same, String.Empty);
                    }
                }
                else
                {
                    ShowErrorMessage(Resources.PasswordConfirmation_NoBlank, String.Empty);
                }
            }
            else
            {
                ShowErrorMessage(Resources.PasswordOldWrong_Description, String.Empty);
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Starts the command hidden, waits for it to exit and returns its exit code, or 0 when no
        /// process object comes back. For 64-bit commands, WOW64 file redirection is disabled
        /// before the launch and reverted afterwards on both return paths.
        /// </summary>
        public static int RunCommand(string cmd, string args, bool is64bitCmd)
        {

            IntPtr ptr = new IntPtr();
            bool Wow64RedirectionResult;
            if (is64bitCmd)
            {
                Wow64RedirectionResult = Wow64DisableWow64FsRedirection(ref ptr);
            }

            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = cmd,
                Arguments = args,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true
            };
            // The "runas" verb below takes effect only when the shell starts the process, and
            // 64-bit commands set UseShellExecute to false.
            if (is64bitCmd)
                startInfo.UseShellExecute = false;

            try
            {
                //if Windows Version is Vista or up we must run as admin
                if (System.Environment.OSVersion.Version.Major >= 6)
                    startInfo.Verb = "runas";
            }
            catch
            {
            }

            // Process.Start can return null when no new process is started; redirection is still
            // reverted before returning 0.
            Process process = Process.Start(startInfo);
            if (process == null)
            {
                if (is64bitCmd)
                {
                    bool revwrt = Wow64RevertWow64FsRedirection(ref ptr);
                }
                return 0;
            }

            using (process)
            {
                // This blocks the calling thread until the command ends.
                process.WaitForExit();
                if (is64bitCmd)
                {
                    bool revwrt = Wow64RevertWow64FsRedirection(ref ptr);
                }

                return process.ExitCode;
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed ressources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, if present, before the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
