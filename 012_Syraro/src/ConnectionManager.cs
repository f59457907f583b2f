/*
 * Runs connect and disconnect jobs for the cached systems on thread-pool workers and keeps each
 * system's ConnectionState, ConnectionProgress and ConnectionStatus current for the UI. Requests
 * go through EnqueueWorkerJob, which drops or cancels duplicate jobs for the same system, queues
 * the rest in _pending and starts up to _maxSimultaneousOperations BackgroundWorker loops that
 * drain the queue through TryConnect. A connect opens the DVR side, then the transactional data
 * side, then PostConnectionSetup decides the final state and subscribes to status events. A lost
 * connection reported by those events starts a 30-second timer that re-queues reconnects for
 * systems with stored credentials. Dialogs are marshalled to the main page dispatcher, while
 * _active, _pending and _disconnectedSystems are guarded by lock(this).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using System.Windows;
using System.ComponentModel;

using ObraNia.UI.Windows;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;
using Integral.ErrorHandler;
using ObraNia.Sources.Util;
using System.Net;
using Syraro.Tasks;

namespace Syraro
{
    internal class ConnectionManager
    {
        #region Internal Classes

        /// <summary>
        /// One queued or running job: which system, which direction, and the flags and error the
        /// connect path reads and writes while it runs.
        /// </summary>
        private class WorkerThreadState
        {
            public IIntegralSystem System;
            /// <summary>
            /// True for a connect job and false for a disconnect job. TryConnect flips it to false
            /// when a cancelled connect has to be torn down.
            /// </summary>
            public bool Connect;
            /// <summary>
            /// Set from other threads by CancelConnection or EnqueueWorkerJob. The connect path
            /// checks it between steps, and workers skip pending jobs that have it set.
            /// </summary>
            public bool Cancel;
            /// <summary>
            /// When true, TryConnect clears the system's stored password after the attempt,
            /// whatever the outcome.
            /// </summary>
            public bool ResetPassword;
            /// <summary>
            /// First error of the attempt. It switches DisconnectSystem out of its last-connected
            /// bookkeeping, and it is shown to the user unless errors are suppressed.
            /// </summary>
            public Exception Exception;
            public bool TrustedConnection;
            /// <summary>
            /// Set only for timer-driven reconnects. It hides the error dialog and skips
            /// CheckPassword entirely.
            /// </summary>
            public bool SupressConnectionErrors;
        }

        /// <summary>
        /// Username to new password chosen in the expiry dialog, or empty when the update failed.
        /// Later jobs for the same user in the same busy period reuse it without asking again.
        /// Cleared when the last worker goes idle.
        /// </summary>
        private static Dictionary<string, string> changedUsers = new Dictionary<string, string>();

        /// <summary>
        /// Usernames found disabled during the current busy period. The dialog is shown once, and
        /// every later job for that user just disconnects. Cleared together with changedUsers.
        /// </summary>
        private static Dictionary<string, string> disabledUsers = new Dictionary<string, string>();

        #endregion

        #region Constructors

        /// <summary>
        /// Raised at the end of DisconnectSystem, on the worker thread that ran the job, after the
        /// system is Closed.
        /// </summary>
        public delegate void SystemDisconnectedHandler(object sender, IIntegralSystem system);
        public event SystemDisconnectedHandler SystemDisconnected;

        /// <summary>
        /// The limit caps how many BackgroundWorker loops may run at once. Later requests wait in
        /// _pending until a running loop picks them up.
        /// </summary>
        public ConnectionManager(int maxSimultaneousOperations)
        {
            _maxSimultaneousOperations = maxSimultaneousOperations;
            _pending = new Queue<WorkerThreadState>();
            _active = new Dictionary<int, WorkerThreadState>();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A compile-time switch for the trace lines in the reconnect path. With false,
        /// Trace.WriteLineIf writes nothing.
        /// </summary>
        private const bool DEBUG_RECONNECT = false;
        /// <summary>
        /// Reconnect Time Elapsed
        /// Called by timer when it 'ticks'
        /// </summary>
        /// <param name="state"></param>
        private void ReconnectTimeElapsed(Object state)
        {
            // The timer callback can run on a pool thread. This guard only stops it if the field
            // has no timer.
            if (_reconnectTimer == null) return;
            Trace.WriteLineIf(DEBUG_RECONNECT, "********* Reconnect timer elapsed *********");

            reconnectSystems();
        }

        /// <summary>
        /// Gets new list of 'disconnected systems' and tries to reconnect them.
        /// Systems that are connected again are removed from the list.
        /// </summary>
        public void ReconnectSystems()
        {
            reconnectSystems();
        }

        /// <summary>
        /// Works in two passes. First it adds every cached system that is Disconnected and has
        /// either a stored password or Windows auth, since a reconnect without credentials cannot
        /// succeed. Then it queues a reconnect for each listed system that is not already in
        /// progress, connected or uninitialized. Example: a listed system in Closed state is
        /// re-queued, while one still Connecting is left alone.
        /// </summary>
        private void reconnectSystems()
        {
            // Get new list
            foreach (IIntegralSystem system in IntegralApplication.CreateThreadSafeCopy<IIntegralSystem>(LocalCache.Instance.Systems))
            {
                lock (this)
                {
                    // The Contains check keeps the list free of duplicates across timer ticks.
                    if (!(_disconnectedSystems.Contains(system)) && system.ConnectionState == ConnectionState.Disconnected)
                    {
                        if (!String.IsNullOrEmpty(system.Password) || system.UseWindowsAuth)
                        {
                            Trace.WriteLineIf(DEBUG_RECONNECT, string.Format("\n*** Adding the {0} system to disconnected systems list\n", system.Name));
                            _disconnectedSystems.Add(system);
                        }
                    }
                }
            }

            Trace.WriteLineIf(DEBUG_RECONNECT, string.Format("Disconnected systems count: {0}", _disconnectedSystems.Count));

            lock (this)
            {
                // ToList snapshots the list, because BeginReconnection may reach code that changes
                // _disconnectedSystems. The lock is re-entrant, so the nested lock(this) in
                // EnqueueWorkerJob does not block here.
                foreach (IIntegralSystem system in _disconnectedSystems.ToList())
                {
                    // Reconnect if not already connected or if re-connect was not attempted
                    if (system.ConnectionState != ConnectionState.Connecting &&
                        system.ConnectionState != ConnectionState.Connected &&
                        system.ConnectionState != ConnectionState.Partially_Connected &&
                        (system.ConnectionState != ConnectionState.Uninitialized))
                    {
                        // EnqueueWorkerJob sets the state to Connecting synchronously. A system
                        // already has that state if the next tick comes before its worker
                        // finishes, and then it is skipped.
                        BeginReconnection(system);
                    }
                }
                
                // Only systems that are already back are dropped. Ones still connecting stay
                // listed and are looked at again on the next tick.
                _disconnectedSystems.RemoveAll(system => system.ConnectionState == ConnectionState.Connected ||
                                                        system.ConnectionState == ConnectionState.Partially_Connected);
            }      
        }

        #endregion

        #region Connection Operations

        /// <summary>
        /// Skips systems flagged unreachable after their last attempt. The chosen systems go to
        /// ConnectSystemTask rather than through this class's queue.
        /// </summary>
        public void AutoConnectSystems()
        {
            var autoConnectSystems = new List<IIntegralSystem>();

            foreach (IIntegralSystem system in LocalCache.Instance.Systems)
            {
                // don't auto connect to a system that was unreachable in the last connection attempt
                if (system.AutoConnect && !system.IsUnreachable)
                {
                    autoConnectSystems.Add(system);
                }
            }

            ConnectSystemTask.ConnectSystems(App.IntegralApplication, autoConnectSystems);
        }

        public void BeginConnection(IIntegralSystem system)
        {
            BeginConnection(system, false);
        }

        /// <summary>
        /// Same as a normal connect job except for the TrustedConnection flag. That flag is stored
        /// on the state, and no method here reads it.
        /// </summary>
        public void BeginTrustedConnection(IIntegralSystem system)
        {
            var state = new WorkerThreadState();
            state.System = system;
            state.Connect = true;
            state.ResetPassword = false;
            state.TrustedConnection = true;
            EnqueueWorkerJob(state);
        }

        public void BeginConnection(IIntegralSystem system, bool resetPassword)
        {
            var state = new WorkerThreadState();
            state.System = system;
            state.Connect = true;
            state.ResetPassword = resetPassword;
            state.TrustedConnection = false;
            EnqueueWorkerJob(state);
        }

        /// <summary>
        /// Errors are suppressed because the timer calls this every 30 seconds, and a failing
        /// system would otherwise pop a dialog on each tick.
        /// </summary>
        public void BeginReconnection(IIntegralSystem system)
        {
            System.Diagnostics.Trace.WriteLine(String.Format("Connection Manager: beginning reconnect [{0}]", system.Name));
            var state = new WorkerThreadState();
            state.System = system;
            state.Connect = true;
            state.ResetPassword = false;
            state.TrustedConnection = false;
            state.SupressConnectionErrors = true;
            EnqueueWorkerJob(state);
        }

        /// <summary>
        /// Taking the system off the reconnect list first is what lets DisconnectSystem do a full
        /// teardown. With the system still listed, DisconnectSystem would return early for a
        /// non-cancelled job.
        /// </summary>
        public void BeginDisconnection(IIntegralSystem system)
        {
            lock (this)
            {
                _disconnectedSystems.Remove(system);
            }
            var state = new WorkerThreadState();
            state.System = system;
            state.Connect = false;
            EnqueueWorkerJob(state);
        }

        /// <summary>
        /// Looks at running jobs first. A match there is only flagged, and the worker notices the
        /// flag at its next check. Otherwise the first pending job for the system is flagged.
        /// </summary>
        public void CancelConnection(IIntegralSystem system)
        {
            lock (this)
            {
                bool foundActive = false;
                foreach (KeyValuePair<int, WorkerThreadState> kvp in _active)
                {
                    if (!Object.Equals(system, kvp.Value.System))
                    {
                        continue;
                    }
                    kvp.Value.Cancel = true; 
                    foundActive = true;
                    break;
                }
                if (foundActive) return;
                
                foreach (WorkerThreadState state in _pending)
                {
                    if (!Object.Equals(system, state.System))
                    {
                        continue;
                    }
                    // A pending disconnect keeps Cancel false, so only a pending connect is
                    // actually cancelled and a queued disconnect still runs.
                    state.Cancel = state.Connect;
                    break;
                }
            }
        }

        /// <summary>
        /// Works out whether a job for the same system is already running or queued. One in the
        /// same direction makes the new request redundant, so it is dropped. One in the opposite
        /// direction is marked cancelled and the new request is dropped too. Example: a disconnect
        /// request while that system's connect is running flags the connect, and TryConnect then
        /// tears it down.
        /// </summary>
        private void EnqueueWorkerJob(WorkerThreadState item)
        {
            lock (this)
            {
                bool enqueue = true;

                // Check the active queue for system
                foreach (KeyValuePair<int, WorkerThreadState> kvp in _active)
                {
                    WorkerThreadState state = kvp.Value;
                    // A null value is a worker between jobs or one just started.
                    if (state == null) continue;  // uninitialized

                    if (!Object.Equals(item.System, state.System))
                    {
                        continue;
                    } 
                    if (state.Connect != item.Connect)
                    {
                        state.Cancel = true;
                        enqueue = false;
                        break;
                    }
                    // No break here, so a later entry for the same system with the opposite
                    // direction can still be cancelled.
                    enqueue = false;
                }
                
                // Check the pending queue for system
                if (enqueue)
                {
                    foreach (WorkerThreadState state in _pending)
                    {
                        if (!Object.Equals(item.System, state.System))
                        {
                            continue;
                        }
                        if (state.Connect != item.Connect)
                        {
                            state.Cancel = true;
                            enqueue = false;
                            break;
                        }
                        enqueue = false;
                    }
                }
                if (!enqueue) return;
                
                _pending.Enqueue(item);
                
                // The state is set up front, so the UI shows Connecting or Disconnecting at once
                // and reconnectSystems skips the system while it waits in the queue.
                if (item.Connect)
                {
                    item.System.ConnectionProgress = 0;
                    item.System.ConnectionState = ConnectionState.Connecting;
                }
                else
                {
                    item.System.ConnectionProgress = 100;
                    item.System.ConnectionState = ConnectionState.Disconnecting;
                }

                // Spin up a new worker if we have available slots
                if (_active.Count < _maxSimultaneousOperations)
                {
                    // Reserves a slot with a negative placeholder key, which cannot clash with the
                    // positive managed thread ids real workers use. Example: with -1 and -2 taken
                    // the new key is -3. Holding item there also makes the duplicate check see it
                    // right away, even though the worker dequeues whatever job is at the head of
                    // _pending.
                    int key = -1;
                    while (_active.ContainsKey(key))
                    {
                        key--;
                    }
                    _active.Add(key, item);
                    ThreadPool.QueueUserWorkItem(BackgroundWorker, key);
                }
            }
        }

        /// <summary>
        /// Check if a system host and port are alive
        /// </summary>
        /// <param name="system"></param>
        /// <returns></returns>
        private bool SystemIsAlive(IIntegralSystem system)
        {
            try
            {
                // The TcpClient constructor that takes a host and port connects synchronously, so
                // reaching the return means the port accepted a connection. Any resolve or connect
                // failure is reported as false.
                using (TcpClient tcpClient = new TcpClient(system.IpAddress, system.DvrPort))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Each pool thread runs this loop until the queue is empty. It first swaps its placeholder
        /// slot for one keyed by its own managed thread id, which is how
        /// DvrSystem_ConnectionProgressChanged later finds the job running on its thread.
        /// </summary>
        private void BackgroundWorker(object param)
        {
            // Pool threads do not pick up the application culture by themselves. The culture is
            // set here so resource strings used by this job come out in the configured language.
            Thread.CurrentThread.CurrentUICulture = LocalCache.Instance.CurrentCulture;
            int key = (int)param;

            lock (this)
            {
                if (_active.ContainsKey(key))
                {
                    _active.Remove(key);
                }
                key = Thread.CurrentThread.ManagedThreadId;
                _active.Add(key, null);
            }
            while (true)
            {
                WorkerThreadState state = null; 
                lock (this)
                {
                    // Cancelled jobs are thrown away here without running, so a cancelled pending
                    // connect leaves no trace beyond its earlier state change.
                    while (_pending.Count > 0)
                    {
                        state = _pending.Dequeue();
                        if (!state.Cancel)
                        {
                            break;
                        }
                        state = null;
                    }
                    if (state == null)
                    {
                        _active.Remove(key);
                        // The last worker to go idle ends the busy period. It forgets password and
                        // disabled-user decisions and allows the next error dialog.
                        if (_active.Count == 0)
                        {
                            lock (connectDBLock)
                            {
                                changedUsers.Clear();
                                disabledUsers.Clear();
                            }
                            showedError = false;
                        }
                        break;
                    }
                    // Exposes the running job so cancel and duplicate checks in EnqueueWorkerJob
                    // and CancelConnection can see it.
                    _active[key] = state;
                }

                TryConnect(state);

                lock (this)
                {
                    // A null value keeps the thread's slot counted toward the limit while it looks
                    // for the next job.
                    _active[key] = null;
                }
            }
        }

        /// <summary>
        /// Static, so across all instances only the first unsuppressed connection error of a busy
        /// period is shown. BackgroundWorker resets it when all workers are idle.
        /// </summary>
        private static bool showedError = false;

        /// <summary>
        /// Runs one job end to end. A connect that got cancelled partway is torn down again, and
        /// any exception is stored and followed by a disconnect unless the system is already
        /// Closed. It then resets progress to 100 and clears the status text, optionally clears the
        /// password, may show the error, and refreshes navigation and tasks.
        /// </summary>
        private void TryConnect(WorkerThreadState state)
        {
            var system = state.System;
            if (system == null) return;

            using (new ActionTimer("Connect(" + system.Name + ")"))
            {
                try
                {
                    if (state.Connect)
                    {
                        ConnectSystem(state);

                        if (state.Cancel)
                        {
                            // Set the state back to disconnect
                            state.Connect = false;

                            // Connect is cleared first so the state matches the teardown now
                            // running.
                            DisconnectSystem(state);
                        }
                    }
                    else
                    {
                        DisconnectSystem(state);
                    }
                }
                catch (Exception ex)
                {
                    ErrorDebug.ShowException(ex);
                    state.Exception = ex;

                    // A Closed state means a disconnect already finished inside the failed path,
                    // so a second teardown is skipped.
                    if (system.ConnectionState != ConnectionState.Closed)
                    {
                        DisconnectSystem(state);
                    }
                }

                if (state.ResetPassword)
                {
                    // Clears the password only in memory. Whether it is persisted depends on a
                    // later save of the cache.
                    state.System.Password = string.Empty;
                }

                system.ConnectionStatus = null;
                state.System.ConnectionProgress = 100;

                // Show connection error message
                if (state.Exception != null)
                {
                    if (!state.SupressConnectionErrors && !showedError)
                    {
                        showedError = true;
                        ShowConnectionError(state);
                    }
                }
                
                InvalidateSecondaryNavigation();
                UpdateTasks();
            }
        }

        /// <summary>
        /// Runs only for ProtocolAccessServer systems without Windows auth, under connectDBLock, so
        /// jobs for the same user run one at a time. The first job for a username checks the
        /// account. If disabled, it records that, shows one dialog and disconnects. If enabled, it
        /// records the login attempt and may ask for a new password. Jobs for that user later in
        /// the same busy period reuse what was decided.
        /// </summary>
        private void CheckPassword(WorkerThreadState state)
        {
            if (state.SupressConnectionErrors) return; 
            lock (connectDBLock)
            {
                try
                {
                    string changed = string.Empty;
                    // The account check runs only when neither map knows this username yet.
                    if (!changedUsers.ContainsKey(state.System.Username) && !disabledUsers.ContainsKey(state.System.Username))
                    {
                        if (DatabaseHelper.IsAccountEnabled(state.System))
                        {
                            DatabaseHelper.UpdateLoginAttempts(state.System, true);

                            if (DatabaseHelper.CheckIfNeedUpdatePassword(state.System))
                            {
                                // The worker waits for the dialog and records the outcome, so later
                                // jobs for this user reuse it. A failed update or empty password
                                // disconnects from the UI thread.
                                string newPassword = string.Empty;
                                App.IntegralApplication.MainPage.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => 
                                {
                                    UpdatePassword updatePassword = new UpdatePassword(state.System, Properties.Resources.Password_Expired);

                                    updatePassword.ShowDialog();

                                    if ((updatePassword.LastError != UpdatePassword.Error.NONE) || (updatePassword.Password == string.Empty))
                                    {
                                        DisconnectSystem(state);
                                    }
                                    else
                                    {
                                        newPassword = updatePassword.Password;
                                    }
                                }));
                                // An empty value records that no usable password was obtained, so
                                // later jobs for this user disconnect instead of asking again.
                                changedUsers[state.System.Username] = newPassword;
                            }
                        }
                        else
                        {
                            if (!disabledUsers.ContainsKey(state.System.Username))
                            {
                                disabledUsers.Add(state.System.Username, "Disabled");
                                App.IntegralApplication.MainPage.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                                {
                                    // If Password Disabled set disconnected state and display an error message box
                                    string instruction = Properties.Resources.PasswordDisabled_Text;
                                    string information = string.Empty;
                                    string title = Properties.Resources.GenericError_Name;

                                    TaskDialog taskDialog = new TaskDialog
                                    {
                                        MainInstruction = instruction,
                                        Information = information,
                                        Commands = { DialogCommands.Ok },
                                        DefaultCommand = DialogCommands.Ok.Name,
                                        ShowInTaskbar = false,
                                        Width = 400.0,
                                        Title = title,
                                        Icon = App.CreateImageSource("Error_Image.png")
                                    };

                                    taskDialog.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
                                });
                            }

                            DisconnectSystem(state);
                        }
                    }
                    else
                    {
                        // A non-empty stored password is applied to this system's login and saved
                        // to the cache, but only if ChangeLoginCredentials reports success. An
                        // empty one disconnects.
                        if (changedUsers.TryGetValue(state.System.Username, out changed))
                        {
                            if (changed != string.Empty)
                            {
                                if (DatabaseHelper.ChangeLoginCredentials(state.System, changed))
                                {
                                    state.System.Password = changed;
                                    state.System.DvrSystem.Password = changed;
                                    LocalCache.Instance.Save();
                                }
                            }
                            else
                            {
                                DisconnectSystem(state);
                            }
                        }
                        else if (disabledUsers.ContainsKey(state.System.Username))
                        {
                            DisconnectSystem(state);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Both branches only log. The message test separates a lost or refused
                    // connection to the authentication database from other errors, and neither
                    // stops the connection.
                    if (ex.Message == "SQL Exception-Not Connected" || ex.Message.StartsWith("Login failed for user"))
                    {
                        // connection problem to dsservices, but should fail silently like a normal DVR would
                        ErrorDebug.ShowException(ex);
                    }
                    else
                    {
                        ErrorDebug.ShowException(ex);
                    }
                }
            }
        }

        private object ConnectionErrorLock = new object();
        /// <summary>
        /// Writes the error to the event log and then blocks the worker in Dispatcher.Invoke until
        /// the user closes the dialog. The lock makes concurrent callers wait, so dialogs appear
        /// one after another.
        /// </summary>
        private void ShowConnectionError(WorkerThreadState state)
        {
            if (state.Exception == null) return; 
            lock (ConnectionErrorLock)
            {
                App.IntegralApplication.EventLogger.WriteEntry(state.Exception);

                string message = Properties.Resources.ConnectionManager_ConnectionError + "  " + state.Exception.Message;

                App.IntegralApplication.MainPage.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                {
                    string instruction = message;
                    string title = Properties.Resources.ConnectionManager_ConnectionErrorTitle;

                    TaskDialog taskDialog = new TaskDialog
                    {
                        MainInstruction = instruction,
                        Commands = { DialogCommands.Ok },
                        DefaultCommand = DialogCommands.Ok.Name,
                        ShowInTaskbar = false,
                        Width = 600.0,
                        FontSize = 14.0,
                        Title = title,
                        Icon = App.CreateImageSource("Error_Image.png")
                    };

                    taskDialog.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
                });
            }
        }

        /// <summary>
        /// Connects the DVR part if the system has one, then the data part if it has one and no
        /// error happened so far. Then it adds 25 progress and lets PostConnectionSetup decide the
        /// outcome. Empty stored credentials are replaced by SystemFactory's defaults for the
        /// attempt only.
        /// </summary>
        private void ConnectSystem(WorkerThreadState state)
        {
            IIntegralSystem integralSystem = state.System;

            string username = String.IsNullOrEmpty(integralSystem.Username) ? SystemFactory.Username : integralSystem.Username;
            string password = String.IsNullOrEmpty(integralSystem.Password) ? SystemFactory.Password : integralSystem.Password;
            IDVRSystem dvrSystem = null;
            ITransactionalDataSource tdSystem = null;

            if (integralSystem.IsDvrSystem)
            {
                dvrSystem = ConnectDvrSystem(state, username, integralSystem, password);
            }
            // A cancel seen after the DVR step stops before the data side is opened.
            if (state.Cancel)
            {
                DisconnectSystem(state);
                return;
            }

            if (integralSystem.IsTdSystem && (state.Exception == null))
            {                
                // If creation of td system fails then return. The exception will be set inside the function.
                if (!CreateTdSystem(state, dvrSystem, integralSystem, username, password, out tdSystem))
                    return;
            }

            integralSystem.ConnectionStatus = null;
            UpdateConnectionProgress(integralSystem, 25);
            PostConnectionSetup(state, integralSystem, dvrSystem, tdSystem);

            // Reached only after setup ran. It turns a system with neither a DVR nor a known type
            // into an exception for TryConnect's catch.
            if (dvrSystem == null && integralSystem.SystemType == SystemType.Unknown)
            {
                throw new System.ArgumentException(Properties.Resources.ConnectionManager_SystemTypeError);
            }
        }

        /// <summary>
        /// Returns false when the attempt ends here, either cancelled or with a data source that is
        /// not connected. In both cases DisconnectSystem has already run. A null result from the
        /// factory returns true and leaves the decision to IsConnected in PostConnectionSetup.
        /// </summary>
        private bool CreateTdSystem(WorkerThreadState state, IDVRSystem dvrSystem, IIntegralSystem system, String username, String password, out ITransactionalDataSource tdSystem)
        {
            system.ConnectionStatus = Properties.Resources.ConnectionStatus_LocateDataSystem;
            tdSystem = SystemFactory.FindOrCreateSystem<ITransactionalDataSource>(system.IpAddress, system.TdPort, username, password);
            system.ConnectionProgress = 80;

			if (tdSystem != null)
			{
				tdSystem.Name = system.Name;
                
				system.ConnectionStatus = Properties.Resources.ConnectionStatus_ConnectDataSystem;

                // Try to connect to DB; keep the exception for the error message
                try
                {
				    // An Open failure is only recorded. The connection-status check below then
				    // builds the message shown to the user.
				    tdSystem.Open();
                }
                catch (Exception tdEx)
                {
                    state.Exception = tdEx;
                }
				
				system.ConnectionProgress = 90;
                if (state.Cancel)
                {
                    DisconnectSystem(state);
                    return false;
                }

                if (tdSystem.ConnectionStatus == ConnectionState.Connected)
				{
					system.ConnectionStatus = Properties.Resources.ConnectionStatus_DownloadDataSystem;
					var temp = tdSystem.Streams.ToString();
					// A connected data source with no streams counts as a failure message, but the
					// method still returns true, so PostConnectionSetup may leave the system
					// connected with the error shown.
					if (tdSystem.Streams.Count == 0)
					{
						state.Exception = new System.Exception(Properties.Resources.ConnectionManager_NoDataStreams);
					}
				}
				else
				{
					string message;
					// The message says whether the DVR side is up, so the user can tell a partial
					// failure from a total one.
					if (dvrSystem != null && dvrSystem.ConnectionStatus == ConnectionState.Connected)
						message = Properties.Resources.ConnectionManager_SystemConnectedDataFailedError;
					else
						message = Properties.Resources.ConnectionManager_DataFailedError;

					// Joins the message, two line breaks and the original error text when Open
					// threw.
					if (state.Exception != null)
						state.Exception = new System.Exception(String.Format("{0}{1}{1}{2}", message, System.Environment.NewLine, state.Exception.Message));
					else
						state.Exception = new System.Exception(message);

					DisconnectSystem(state);
                    return false;
				}
			}

            return true;
        }

        //
        // if using dsservices auth, add or update cache to point to current host
        // 
        private void UpdateDSNVSUserCache(IIntegralSystem system)
        {
            // Only an exact, case-sensitive "admin" username updates the cache.
            if (!system.Username.Equals("admin"))
                return;
            string host = System.Net.Dns.GetHostName();
            // Compares the system address with the first address the local host name resolves to.
            // If that does not match, the system address must equal the local host name, ignoring
            // case. Other hosts return without changes.
            string systemHostIP = System.Net.Dns.GetHostByName(host).AddressList[0].ToString();
            string systemIP = system.IpAddress;
            // for loopback, only allow updates to happen on the same host as the system is configured for
            if (!(systemIP.Equals(systemHostIP)))
            {
                if (!string.Equals(host, system.IpAddress, StringComparison.OrdinalIgnoreCase))
                    return;
            }

            Tasks.ControlPointCache cache = new Tasks.ControlPointCache();

            // remove that name--it may have been an alias that now points to a different host
            cache.RemoveSystemByAddress(system.IpAddress);
            // Removes stale entries by address, by the system's name as an address, and the fixed
            // "dsservices" name before adding, so repeated connects leave one fresh pair of
            // entries.
            cache.RemoveSystemByAddress(system.Name);
            cache.RemoveSystemByName("dsservices");

            // add the name
            cache.AddSystem("dsservices", system.IpAddress, system.Username, system.EncryptedPassword);
            cache.AddSystem(system.Name, system.Name, system.Username, system.EncryptedPassword);

            cache.Save();
        }

        /// <summary>
        /// A connected result only ever sets Partially_Connected here. Otherwise it keeps or
        /// creates an error and marks the system Disconnected. It then tears down systems that are
        /// not connected, or subscribes to status events on the live parts so later drops reach
        /// SystemConnectionStatus_Changed. ProtocolAccessServer systems without Windows auth go
        /// through the password check last.
        /// </summary>
        private void PostConnectionSetup(WorkerThreadState state, IIntegralSystem system, IDVRSystem dvrSystem, ITransactionalDataSource tdSystem)
        {
            if (IsConnected(system, dvrSystem, tdSystem))
            {
                system.ConnectionState = ConnectionState.Partially_Connected;
                UpdateDSNVSUserCache(system);
            }
            else
            {
                if (state.Exception == null) 
                    state.Exception = new System.Exception(Properties.Resources.ConnectionManager_GenericConnectionError);

                system.ConnectionState = ConnectionState.Disconnected;
            }

            // Reads the system's own IsConnected property, not this class's IsConnected method, so
            // which states count as connected is decided by the system object.
            if (!system.IsConnected)
            {
                DisconnectSystem(state);
            }
            else
            {
                if (dvrSystem != null)
                {
                    dvrSystem.ConnectionStatusChanged += SystemConnectionStatus_Changed;
                    dvrSystem.VideoStatusChanged += SystemVideoStatus_Changed;
                }
                if (tdSystem != null)
                {
                    tdSystem.ConnectionStatusChanged += SystemConnectionStatus_Changed;
                }
            }
                       
            if (dvrSystem != null && state.System.SystemType == SystemType.ProtocolAccessServer)
            {
                if (!dvrSystem.UseWindowsAuth)
                {
                    // The TCP probe is made only when the system is not Partially_Connected, so an
                    // unreachable host skips the database checks.
                    if(state.System.ConnectionState == ConnectionState.Partially_Connected || this.SystemIsAlive(state.System))
                        this.CheckPassword(state);
                }
            }
        }

        /// <summary>
        /// Finds or creates the DVR object and opens it, moving progress from 10 to about 60
        /// through progress events and then adding 50. It returns the object even when cancelled or
        /// failed, after DisconnectSystem and with an error recorded, so ConnectSystem can still
        /// use it.
        /// </summary>
        private IDVRSystem ConnectDvrSystem(WorkerThreadState state, string username, IIntegralSystem system, string password)
        {
            system.ConnectionStatus = Properties.Resources.ConnectionStatus_LocateDvrSystem;

            // removing username if usewindowsauth is selected
            if (system.UseWindowsAuth) 
                username = string.Empty;

            // With Windows auth the username was cleared above, so the factory gets an empty
            // username along with the password.
            IDVRSystem dvrSystem = SystemFactory.FindOrCreateSystem<IDVRSystem>(system.IpAddress, system.DvrPort, username, password, system.SystemType);
            UpdateConnectionProgress(system, 10);

            if (state.Cancel)
            {
                DisconnectSystem(state);
                return dvrSystem;
            }

            if (dvrSystem == null)
                return null;

            dvrSystem.Name = system.Name;
            dvrSystem.UseWindowsAuth = system.UseWindowsAuth;

            system.SystemType = dvrSystem.SystemType;

            // For a type that is still unknown, the cache is saved with the password cleared when
            // ResetPassword is set. The in-memory password is then put back so the attempt can go
            // on.
            if (system.SystemType == SystemType.Unknown)
            {
                if (state.ResetPassword) system.Password = string.Empty;
                LocalCache.Instance.Save();
                system.Password = password;
            }

            system.ConnectionStatus = Properties.Resources.ConnectionStatus_ConnectDvrSystem;

            // The handler is attached only around Open, so progress events from other times do not
            // move this system's bar.
            dvrSystem.ConnectionProgressChanged += DvrSystem_ConnectionProgressChanged;
            dvrSystem.Open(true);
            dvrSystem.ConnectionProgressChanged -= DvrSystem_ConnectionProgressChanged;
            UpdateConnectionProgress(system, 50);

            // if usewindowsauth update with last login username and password
            if (system.UseWindowsAuth)
            {
                // Copies the credentials the DVR used back onto the system, which matters with
                // Windows auth because the entered username was cleared.
                system.Username = dvrSystem.Username;
                system.Password = dvrSystem.Password;
            }

            if (state.Cancel)
            {
                DisconnectSystem(state);
                return dvrSystem;
            }
            
            if (dvrSystem.ConnectionStatus != ConnectionState.Connected)
            {
                string message = string.IsNullOrEmpty(dvrSystem.LastError) ? Properties.Resources.ConnectionManager_GenericConnectionError : dvrSystem.LastError;
                state.Exception = new System.Exception(message);
                DisconnectSystem(state);
                // Leaves the bar at 75 after the failed open, overwriting the value
                // DisconnectSystem just set.
                system.ConnectionProgress = 75;
                return dvrSystem;
            }

            PostConnectTasks(system, dvrSystem);
            return dvrSystem;
        }

        /// <summary>
        /// Needs at least one recorder and throws otherwise. This check also runs before the
        /// division below, so it cannot divide by zero. Alarm setup for each connected recorder
        /// runs on pool threads, so the method returns before alarms are ready.
        /// </summary>
        private void PostConnectTasks(IIntegralSystem system, IDVRSystem dvrSystem)
        {
            SetSystemVersionNumber(system, dvrSystem);
            
            var temp = dvrSystem.Groups.ToString();

            if (dvrSystem.Recorders.Count == 0)
            {
                throw new ArgumentException(Properties.Resources.ConnectionManager_ConfigurationError);
            }
            
            SetSystemLocation(system, dvrSystem);

            system.ConnectionStatus = Properties.Resources.ConnectionStatus_DownloadDvrSystem;
            // Integer division shares 15 progress points among the recorders. Example: 4 recorders
            // give 3 points each, while 20 or more give 0.
            var progressStep = 15 / dvrSystem.Recorders.Count;
            
            foreach (IRecorder recorder in dvrSystem.Recorders.Where(recorder => recorder.ConnectionStatus == ConnectionState.Connected))
            {
                System.Threading.ThreadPool.QueueUserWorkItem
                (
                    o => SetupAlarmsForRecorder(system, progressStep, recorder)
                );
            }

            // Bandwidth Remote properties
            IRemoteSystem remoteSystem = dvrSystem;
            if (remoteSystem != null)
            {
                remoteSystem.RemoteModeEnabled = LocalCache.Instance.Configurations.BWRemoteMode;
                remoteSystem.RestrictCameraStreams = LocalCache.Instance.Configurations.BWRestrictCameras;
                remoteSystem.MaxCameraStreams = LocalCache.Instance.Configurations.BWMaxRemoteCameraStreams;
            }

            UpdateConnectionProgress(system, 10);
        }

        /// <summary>
        /// Starts alarms on the first data channel of the recorder only. Errors are logged, not
        /// rethrown, and the progress share is still added.
        /// </summary>
        private static void SetupAlarmsForRecorder(IIntegralSystem system, int progressStep, IRecorder recorder)
        {
            if (recorder.DataChannels.Count > 0)
            {
                var dataChannel = recorder.DataChannels[0];
                try
                {
                    using (new ActionTimer("Start Alarms for " + dataChannel.Name))
                    {
                        App.IntegralApplication.AlarmList.StartAlarms(dataChannel);
                    }
                }
                catch (Exception ex)
                {
                    ErrorDebug.ShowException(ex);
                }
            }
            UpdateConnectionProgress(system, progressStep);
        }

        /// <summary>
        /// Adds to the current progress rather than setting it, so concurrent recorder setups each
        /// add their share. The per-system lock keeps the read-add-write of the property atomic
        /// among callers of this method.
        /// </summary>
        private static void UpdateConnectionProgress(IIntegralSystem system, int amount)
        {
            var l = GetLockObject(system);
            if (l == null)
            {
                // A null system has no lock, and the method breaks into an attached debugger, then
                // returns without changing progress.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                return;
            }

            lock (l)
            {
                system.ConnectionProgress += amount;
            }
        }

        private static Dictionary<IIntegralSystem, object> Locks = new Dictionary<IIntegralSystem, object>();
        private static object LocksLock = new object();
        /// <summary>
        /// Creates one lock object per system the first time it is asked for and returns the same
        /// object afterwards.
        /// </summary>
        private static object GetLockObject(IIntegralSystem system)
        {
            if (system == null) return null;
            lock (LocksLock)
            {
                if (!Locks.ContainsKey(system))
                {
                    Locks.Add(system, new object());
                }
                return Locks[system];
            }
        }

        private bool CameraNumberInCollection(int cameraNumber, CameraCollection camCollection)
        {
            foreach (ICamera cam in camCollection)
            {
                // Camera numbers stored on the camera start at zero and the argument starts at
                // one. Example: Number 0 matches cameraNumber 1.
                int id = cam.Number + 1;
                if (id == cameraNumber)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the highest server version seen. Version compares numerically, so a stored 5.2 is
        /// replaced by 5.10. A value System.Version cannot parse throws, and the exception reaches
        /// TryConnect's catch.
        /// </summary>
        private void SetSystemVersionNumber(IIntegralSystem system, IDVRSystem dvrSystem)
        {
            ConfigParam configParam = dvrSystem.ConfigParams.FindByKey("Database", "Version");
            if (configParam != null && !string.IsNullOrEmpty(configParam.Value))
            {
                var version = new System.Version(configParam.Value);
                if (!string.IsNullOrEmpty(system.ServerVersion))
                {
                    var storedVersion = new System.Version(system.ServerVersion);
                    if (storedVersion < version)
                        system.ServerVersion = version.ToString();
                }
                else
                    system.ServerVersion = version.ToString();
            }
        }

        private void SetSystemLocation(IIntegralSystem system, IDVRSystem dvrSystem)
        {
            IRecorder localRecorder = dvrSystem.LocalRecorder;
            if (localRecorder != null) system.Location = localRecorder.SystemLocation;
        }

        /// <summary>
        /// Tears down the DVR and data objects and steps the bar 100, 40, 20, 0 before setting
        /// Closed and raising SystemDisconnected. Without an error recorded on the job, it first
        /// stamps LastConnected and adds the system to the recall list, and this also happens on
        /// plain user disconnects.
        /// </summary>
        private void DisconnectSystem(WorkerThreadState state)
        {
            if (state.Exception == null)
            {
                // Get current date
                DateTime date = DateTime.Now;

                // Format to the general time+date format
                state.System.LastConnected = date.ToString();

                //get Recall List Task
                RecallListTask recallListTask = App.IntegralApplication.GetTask<RecallListTask>();
                recallListTask.AddSystem(state.System);
            }

            lock (this)
            {
                // A system on the reconnect list keeps its objects after a failed non-cancelled
                // reconnect. The timer then retries without a full teardown each time.
                if (_disconnectedSystems.Contains(state.System) && !state.Cancel) return;
            }

            IIntegralSystem system = state.System;

            system.ConnectionStatus = null;
            system.ConnectionState = ConnectionState.Disconnecting;
            bool killedSystem = false;

            system.ConnectionProgress = 100;

            IDVRSystem dvrSystem = system.DvrSystem;
            // The data source is read only for data-capable systems, so other systems never touch
            // it.
            ITransactionalDataSource tdSystem = system.IsTdSystem ? system.DataSource : null;

            if (dvrSystem != null)
            {
                if (App.IntegralApplication != null)
                {
                    App.IntegralApplication.AlarmList.StopAlarms(dvrSystem);
                }

                dvrSystem.ConnectionStatusChanged -= SystemConnectionStatus_Changed;
                dvrSystem.VideoStatusChanged -= SystemVideoStatus_Changed;
                SystemFactory.RemoveSystem(dvrSystem);
                killedSystem = true;
            }

            system.ConnectionProgress = 40;

            if (tdSystem != null)
            {
                tdSystem.ConnectionStatusChanged -= SystemConnectionStatus_Changed;
                SystemFactory.RemoveSystem(tdSystem);
                killedSystem = true;
            }

            system.ConnectionProgress = 20;

            // Navigation, tasks and analog monitors are refreshed only when a live object was
            // actually removed.
            if (killedSystem)
            {
                InvalidateSecondaryNavigation();
                UpdateTasks();
                RemoveActiveAnalogMonitors(system);
            }

            system.ConnectionProgress = 0;
            system.ConnectionState = ConnectionState.Closed;
            if (SystemDisconnected != null) SystemDisconnected(this, system);
        }

        /// <summary>
        /// Closes every analog output whose RecIp equals this system's address. The work goes to
        /// the UI dispatcher without waiting when an application exists, and runs inline otherwise.
        /// </summary>
        private void RemoveActiveAnalogMonitors(IIntegralSystem system)
        {
            if (system == null)
                return;

            ThreadStart removeOutput = delegate()
            {
                foreach (IOutputContent outputContent in App.IntegralApplication.OutputManager.Outputs)
                {
                    if (!(outputContent is AnalogOutputContent))
                        continue;

                    AnalogOutputContent analogContent = outputContent as AnalogOutputContent;
                    if (analogContent.itemDetails.RecIp == system.IpAddress)
                    {
                        App.IntegralApplication.OutputManager.CloseOutput(analogContent);
                    }
                }
            };

            if(App.IntegralApplication != null)
            {
                App.IntegralApplication.MainPage.Dispatcher.BeginInvoke(DispatcherPriority.Normal,removeOutput);
            }
            else
            {
                removeOutput();
            }

        }

        /// <summary>
        /// Maps the DVR's 0 to 100 percent onto the 10 to 60 band of the bar. Example: 60 percent
        /// gives 10 + 30 = 40. The event is raised on the worker thread running Open, so the thread
        /// id finds that worker's job in _active.
        /// </summary>
        private void DvrSystem_ConnectionProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            WorkerThreadState state = null;
            int currentThreadId = Thread.CurrentThread.ManagedThreadId;
            lock (this)
            {
                if (!_active.TryGetValue(currentThreadId, out state)) 
                    return;
            }

            // A cancelled job stops moving the bar while Open finishes.
            if (state == null || state.Cancel)
                return;

            IIntegralSystem system = state.System;
            if (system == null)
                return;

            int startFrom = 10;
            double max = 0.50;

            int amount = (int)Math.Min(100.0, (double)startFrom + e.ProgressPercentage * max);
            system.ConnectionProgress = amount;
        }

        #endregion

        #region UI Updating

        /// <summary>
        /// Asks the secondary navigation context to rebuild on the UI thread without waiting. It
        /// does nothing when there is no application or no such context.
        /// </summary>
        private void InvalidateSecondaryNavigation()
        {
            IntegralApplication application = App.IntegralApplication;

            if (application == null)
                return;

            IContextManager ctx;
            if (!application.ContextManagers.TryGetValue("CONTEXT_SECONDARY", out ctx) || ctx == null)
                return;

            application.MainPage.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate 
            {
                using (new ActionTimer("Rebuild Navigation"))
                {
                    ctx.Invalidate();
                }
            });
        }

        /// <summary>
        /// Runs on the calling thread, often a worker. It refreshes tasks and re-raises the
        /// selected-context change on every system list output.
        /// </summary>
        private void UpdateTasks()
        {
            IntegralApplication application = App.IntegralApplication;

            if (application == null)
                return;

            application.RefreshTasks();
                
            SystemListOutputContent[] systemListOutputContent = ApplicationTaskHelpers.GetItems<SystemListOutputContent>(application, null);
            foreach (SystemListOutputContent content in systemListOutputContent)
            {
                content.OnSelectedContextChanged(EventArgs.Empty);
            }            
        }
    
        #endregion

        #region Connection Watchers

        /// <summary>
        /// Handles status changes from both DVR and data objects. It finds the owning system by
        /// object identity, because the sender is the inner object, not the cached system. The
        /// system's state is then recomputed from both parts.
        /// </summary>
        private void SystemConnectionStatus_Changed(object sender, EventArgs e)
        {
            IIntegralSystem system = null;

            IDVRSystem dvrSystem = sender as IDVRSystem;
            ITransactionalDataSource tdSystem = sender as ITransactionalDataSource;
          

            if (dvrSystem == null && tdSystem == null) return;
            
            // Stops at the first system whose DVR or data object is the sender. A sender owned by
            // no cached system is ignored.
            foreach (IIntegralSystem currentSystem in IntegralApplication.CreateThreadSafeCopy<IIntegralSystem>(LocalCache.Instance.Systems))
            {
                if (currentSystem.IsDvrSystem && dvrSystem != null)
                {
                    if(ReferenceEquals(dvrSystem, currentSystem.DvrSystem))
                    {
                        system = currentSystem;
                        break;
                    }
                }

                if (currentSystem.IsTdSystem && tdSystem != null)
                {
                    if (ReferenceEquals(tdSystem, currentSystem.DataSource))
                    {
                        system = currentSystem;
                        break;
                    }
                }
            }                       

            if (system == null)
            {
                return;
            }
          
            if (IsConnected(system, dvrSystem, tdSystem))
            {
                system.ConnectionState = ConnectionState.Partially_Connected;
            }
            else
            {
                system.ConnectionState = ConnectionState.Disconnected;
               
                // If _reconnectTimer==null then there must have been a loss of connection so
                //  create the reconnect timer to re-connect.  Allow Thirty seconds.                
                if (_reconnectTimer == null)
                {
                    System.Diagnostics.Trace.WriteLine("System connection loss detected, creating reconnect timer...");
                    _reconnectTimer = new System.Threading.Timer(this.ReconnectTimeElapsed, null, 0, (1000 * 30));
                }
            }

            InvalidateSecondaryNavigation();
            UpdateTasks();
        }

        private void SystemVideoStatus_Changed(object sender, EventArgs e)
        {
            InvalidateSecondaryNavigation();
        }

        /// <summary>
        /// Both parts have to pass. A DVR counts as connected only if its own status is Connected
        /// and at least one recorder is connected. A data source counts only if its status is
        /// Connected. A part the system does not have counts as passing, and null arguments fall
        /// back to the objects stored on the system.
        /// </summary>
        private bool IsConnected(IIntegralSystem system, IDVRSystem dvrSystem, ITransactionalDataSource tdSystem)
        {
            if (system == null)
            {
                return false;
            }

            bool result = true;

            if (system.IsDvrSystem)
            {
                if (dvrSystem == null)
                {
                    dvrSystem = system.DvrSystem;
                }

                if (dvrSystem == null)
                {
                    result = false;
                }
                else if (dvrSystem.ConnectionStatus != ConnectionState.Connected)
                {
                    result = false;
                }
                else
                {                    
                    result = false;
                    foreach (IRecorder recorder in dvrSystem.Recorders)
                    {
                        if (recorder.ConnectionStatus == ConnectionState.Connected)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            bool tdResult = true;

            if (system.IsTdSystem)
            {
                if (tdSystem == null)
                {
                    tdSystem = system.DataSource;
                }

                if (tdSystem == null)
                {
                    tdResult = false;
                }
                else if (tdSystem.ConnectionStatus != ConnectionState.Connected)
                {
                    tdResult = false;
                }
            }

            return result && tdResult;
        }
        #endregion

        #region Private Data

        // Used for reconnection timer
        private Timer _reconnectTimer;

        // Contains list of disconnected systems
        private static System.Collections.Generic.List<IIntegralSystem> _disconnectedSystems = new System.Collections.Generic.List<IIntegralSystem>();
        private readonly int _maxSimultaneousOperations;
        private Queue<WorkerThreadState> _pending;
        /// <summary>
        /// Slots for running workers. A negative key is a placeholder until a worker swaps it for
        /// its thread id, and a null value means that worker is between jobs. The count is compared
        /// with _maxSimultaneousOperations.
        /// </summary>
        private Dictionary<int, WorkerThreadState> _active;
        #endregion

        /// <summary>
        /// Guards CheckPassword and the clearing of changedUsers and disabledUsers. The maps are
        /// static, but the lock object is created for each instance.
        /// </summary>
        private object connectDBLock = new object();
    }
}
