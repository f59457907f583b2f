using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


using Integral.Common;
using Integral.Common.Persistence;

using Syraro.WebServices.VssUtility;

namespace Syraro.ConnectionMgmt.Tasks.Diagnostics
{
    /// <summary>
    /// Handles the polling of the tasks.
    /// </summary>
    public class DiagnosticThread
    {
        #region Delegates

        /// <summary>
        /// Delegate that fires a DiagnosticItem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        public delegate void DiagnosticItemAddedHandler(object sender, DiagnosticItem item);

        /// <summary>
        /// Delegate that fires a ManualQueryComplete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="queryStatus"></param>
        public delegate void ManualQueryCompleteHandler(object sender, QueryStatus queryStatus);

        #endregion

        #region Constants

        // used to determine if this is a VAU or VMS.
        private const string VIDEO_SERVER = "DSVideoServer";

        #endregion

        #region Singleton

        /// <summary>
        /// Created lazily by Instance on first access. The check-then-create in Instance takes no
        /// lock, so two threads reaching it first at the same time could each build an instance.
        /// </summary>
        private static DiagnosticThread _diagThread = null;
        private DiagnosticThread()
        {
            // Caps how many per-system query threads ConfirmReachableSystems keeps running at
            // once. Zero removes the cap entirely.
            MaxPollThreads = 10;
        }

        /// <summary>
        /// Singlton Access to the DiagnosticThread
        /// </summary>
        public static DiagnosticThread Instance
        {
            get
            {
                if (_diagThread == null)
                    _diagThread = new DiagnosticThread();
                return _diagThread;
            }
        }

        #endregion

        #region Vars

        private Thread _thread = null;
        /// <summary>
        /// Time between the end of one polling pass and the start of the next. The 20 ms steps in
        /// Sleep make a stop request take effect quickly within this wait.
        /// </summary>
        private TimeSpan _pollInterval = new TimeSpan(0, 10, 0);     // default 10 minutes
        private volatile bool _isStopping = false;

        #endregion

        #region Properties

        /// <summary>
        /// Run vs Not Running, retrieved from the _thread var.
        /// </summary>
        public bool IsRunning { get { return this._thread == null ? false : true; } }

        /// <summary>
        /// The amount of time that the async thread waits between runs.
        /// On change, if the thread is running, we stop it, update, and restart it.
        /// </summary>
        public TimeSpan PollInterval
        {
            get { return this._pollInterval; }
            set
            {
                // Whether the thread was running has to be captured before Stop clears _thread.
                // Otherwise the restart below would never happen.
                bool wasRunning = false;
                if (this.IsRunning)
                    wasRunning = true; 

                if ( this.IsRunning )
                    this.Stop();
                this._pollInterval = value;
                if ( wasRunning )
                    this.Start();
            }
        }

        /// <summary>
        /// Poll Thread count
        /// </summary>
        public int MaxPollThreads
        {
            get;
            set;
        }

        #endregion

        #region Async Control

        /// <summary>
        /// Begins polling 
        /// </summary>
        public void Start()
        {
            // Only one polling thread is kept. Starting again tears down the current thread first.
            if (IsRunning)
                Stop();
            
            _thread = new Thread(DoWork);
			// This handler unsubscribes itself when it fires. So it is added once per Start, and
			// each thread's completion clears _thread exactly once.
			_workIsDone += DiagnosticThread_WorkIsDone;
            _thread.Start();
        }

        /// <summary>
        /// Executes a query of all the systems
        /// </summary>
        /// <param name="querySystems"></param>
        public void ManualQuery(SystemsToDiagnose querySystems)
        {
            // A manual query runs a single pass on its own background thread, separate from the
            // polling thread. Passing true makes every finished system raise ManualQueryComplete.
            ThreadStart doTest = () => ConfirmReachableSystems( querySystems, true );
            new Thread(doTest) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Halts that poll when called.
        /// </summary>
        public void Stop()
        {
			// The flag is set before Abort so that loops checking _isStopping exit. It also makes
			// DiagnosticThread_WorkIsDone leave _thread alone while Stop clears it here.
			_isStopping = true;
			if (_thread != null)
			{
				_thread.Abort();
				// Join waits for DoWork's finally block to raise the completion event before the
				// flag is reset below.
				_thread.Join();
				_thread = null;
			}

			// The flag is reset so that a later Start can poll again.
			_isStopping = false;
        }

        /// <summary>
        /// Stops polling NOW!
        /// </summary>
        public void StopNow()
        {
            // Unlike Stop, this does not Join and leaves _isStopping set. A later pass exits at
            // once until Stop resets the flag.
            _isStopping = true;
            if (_thread != null)
            {
                _thread.Abort();
                _thread = null;
            }
        }

        /// <summary>
        /// Event called when the thread completes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiagnosticThread_WorkIsDone(object sender, EventArgs e)
        {
            _workIsDone -= this.DiagnosticThread_WorkIsDone; 
            // While a stop is in progress, Stop or StopNow owns clearing _thread. This handler
            // only clears it when the loop ended on its own.
            if ( !this._isStopping )
                this._thread = null;
        }

        #endregion

        #region Events

        /// <summary>
        /// Event Fires when the thread completes.
        /// </summary>
        private event EventHandler _workIsDone;

        /// <summary>
        /// Event fires when a single DiagnosticItem is created.  
        /// Used in the parallel ConfirmReachableSystems
        /// </summary>
        public event DiagnosticItemAddedHandler DiagnosticItemAdded;

		/// <summary>
		/// Event fires during Manual Query when the query is complete
		/// </summary>
		public event ManualQueryCompleteHandler ManualQueryComplete;

        #endregion

        #region Event Triggers

		/// <summary>
		/// Fires the Work is Done event.
		/// </summary>
		protected void FireWorkIsDone()
        {
            if (_workIsDone != null)
                _workIsDone(this, null);
        }

		/// <summary>
		/// Fires the manual query complete event
		/// </summary>
		/// <param name="queryStatus"></param>
		protected void FireManualQueryComplete(QueryStatus queryStatus)
		{
			if (this.ManualQueryComplete != null)
				this.ManualQueryComplete(this, queryStatus);
		}

        /// <summary>
        /// Fires the DiagnosticItemAdded event.
        /// </summary>
        /// <param name="item"></param>
        protected void FireDiagnosticItemAdded(DiagnosticItem item)
        {
            if (this.DiagnosticItemAdded != null)
                this.DiagnosticItemAdded(this, item);
        }

        #endregion


        /// <summary>
        /// Root controller to determine if the system is UP.
        /// </summary>
        private void DoWork()
        {
            try
            {
                ConfirmReachableSystems();
            }
            catch (ThreadAbortException)
            {
                // ResetAbort lets the finally block run and the thread end normally, without the
                // abort being rethrown.
                Thread.ResetAbort();
            }
            catch (Exception)
            {

            }
            finally
            {
                // This always runs, even after an abort or a failure, so IsRunning turns false
                // once the thread ends.
                FireWorkIsDone();
            }
        }

        /// <summary>
        /// Call back for the asyncronous system review.
        /// Gets the systems, then creates threads to check each system to make sure it is reachable.
        /// </summary>
        protected void ConfirmReachableSystems()
        {

            // Keep working until stopped.
            while (!_isStopping)
            {
                // Grab the systems.
                ICollection<IIntegralSystem> systems = IntegralApplication.CreateThreadSafeCopy<IIntegralSystem>(LocalCache.Instance.Systems);
                SystemsToDiagnose querySystems = new SystemsToDiagnose(systems);
				ConfirmReachableSystems( querySystems, false );
                // Each pass waits for the full interval even if some per-system threads are still
                // running. Those threads are not joined here.
                Sleep(PollInterval);
            }
        }

		/// <summary>
		/// Parallize the system tests
		/// </summary>
		/// <param name="querySystems"></param>
		/// <param name="notifyAfterQuery"></param>
		protected void ConfirmReachableSystems(SystemsToDiagnose querySystems, bool notifyAfterQuery)
		{
			var workers = new List<Action>();
			DateTime requestStart = DateTime.Now;
			// Every system gets its own background thread. When MaxPollThreads are busy, the loop
			// blocks until a worker finishes and pulses.
			foreach (var tempSystem in querySystems)
			{
				lock (workers)
				{
					// Monitor.Wait releases the lock while it waits, so finishing workers can
					// remove themselves. A single if is enough, because each pulse frees one slot.
					if (MaxPollThreads != 0 && workers.Count >= MaxPollThreads)
						Monitor.Wait(workers);
					// A stop request stops new threads from being started. Threads already running
					// are left to finish.
					if (_isStopping)
					{
						break;
					}
					// The variable is declared before it is assigned so the lambda can refer to
					// itself when removing itself from workers.
					Action action = null;
					action = () =>
					{
                        QuerySystem(tempSystem, notifyAfterQuery);
                        lock (workers)
                        {
                            // This runs only if QuerySystem returns. That overload catches every
                            // Exception, so a failed query still frees its slot.
                            workers.Remove(action);
                            Monitor.Pulse(workers);
                        }
					};
					workers.Add(action);
					new Thread(action.Invoke) { IsBackground = true }.Start();
				}
			}
		}

        /// <summary>
        /// A modified Sleep method that will Quickly respond to thread 
        /// shut down.
        /// </summary>
        /// <param name="ts"></param>
        protected void Sleep(TimeSpan ts)
        {
            // This compares wall-clock time. If the system clock is changed, the wait can get
            // shorter or longer.
            DateTime timeNow = DateTime.Now;
            DateTime timeFuture = timeNow + ts;

            while (DateTime.Now < timeFuture)
            {
                // if Stop is requested, we don't want to sleep anymore
                // we know the Thread.Abort() will be called, but this wakes us up
                // to perform the Abort.
                if (this._isStopping)
                    return;
                Thread.Sleep(20);            // sleep 20 milliseconds
            }
        }

        /// <summary>
        /// Query the system
        /// </summary>
        /// <param name="system"></param>
        protected void QuerySystem(IIntegralSystem system, bool notifyAfterQuery)
        {
            var queryStatus = new QueryStatus();
            queryStatus.System = system;
            // A status of Unknown together with the exception message in Info is what the wizard
            // shows when any step throws.
            queryStatus.InfoStatus = QueryStatus.Status.Unknown;
            queryStatus.IsManualQuery = notifyAfterQuery;

            try
            {
                QuerySystem(queryStatus);
            }
            catch (Exception ex)
            {
                queryStatus.Info = ex.Message;
            }
            finally
            {
                // This runs even on failure, so the connection status always reflects the latest
                // attempt.
                queryStatus.UpdateConnectionStatus();

                if (notifyAfterQuery)
                    FireManualQueryComplete(queryStatus);
            }
        }

        /// <summary>
        /// makes sure the system is reachable.
        /// </summary>
        /// <param name="queryStatus"></param>
        private void QuerySystem(QueryStatus queryStatus)
        {
            bool ret = true;
            // Port 17772 is also used for the unit checks and is stored in every DiagnosticItem.
            using (var service = new VssUtilityService(queryStatus.System.IpAddress, VssUtilityService.DEFAULT_PORT))
            {
                // The checks go from cheapest to most expensive: a UDP liveness check with a 5 s
                // timeout, then building the proxy, then a TCP ping. The first failure throws, and
                // Info gets that exception's message.
                if (!service.IsAlive(TimeSpan.FromSeconds(5)))
                    throw new UdpPingFailedException();
                ret = service.CreateProxy(service.Endpoints[0], service.EndpointConfigNames[0]);
                if (!ret)
                    throw new CreateProxyException();
                ret = service.Ping();
                if (!ret)
                    throw new TcpPingFailedException();

                try
                {
                    string result = service.SvcVersionString();
                    if (!string.IsNullOrEmpty(result))
                        queryStatus.System.ServerVersion = result;
                    // info may be null. A null result is treated as success below.
                    var info = service.GetServiceInfo(VIDEO_SERVER);

                    bool isDms = service.IsEnterpriseDms();
                    uint downedVauCount = 0;
                    // Only an enterprise server has recorder units to check. Each unit is checked
                    // one after another on this same thread, so the pass takes longer as the
                    // number of units grows.
                    if (isDms)
                    {
                        var vaus = service.GetNetworkVaus();
                        foreach (var vau in vaus)
                        {
                            using (var vauService = new VssUtilityService(vau.IP, VssUtilityService.DEFAULT_PORT))
                            {
                                string vauInfo;
                                if (VssUtilityIsOk(vauService, out vauInfo))
                                {
                                    var status = vauService.GetServiceInfo(VIDEO_SERVER);
                                    if (status != null && status.Status != VssUtility.ServiceStatus.Running)
                                    {
                                        downedVauCount++;

                                        // Per-unit items are emitted only on a manual query, where
                                        // the wizard is listening. A background poll only counts
                                        // them.
                                        if (queryStatus.IsManualQuery)
                                            CreateFailedVau(queryStatus.System, vau);
                                    }
                                }
                                else
                                {
                                    downedVauCount++;

                                    if (queryStatus.IsManualQuery)
                                        CreateUnreachableVau(queryStatus.System, vau, vauInfo);
                                }
                            }
                        }
                    }

                    // A downed unit takes priority over the server's own service status.
                    if (downedVauCount > 0)
                    {
                        queryStatus.Info = Properties.Resources.Diagnostics_OneOrMoreVausOffline;
                        queryStatus.InfoStatus = QueryStatus.Status.VauDown;
                    }
                    else if (info == null || info.Status == VssUtility.ServiceStatus.Running)
                    {
                        queryStatus.InfoStatus = QueryStatus.Status.Success;
                    }
                    else
                    {
                        queryStatus.InfoStatus = QueryStatus.Status.Fail;
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure after the TCP ping is rethrown with only its message. The stack
                    // and the original type are lost.
                    throw new GeneralDiagnosticException(ex.Message);
                }

            }
        }

        /// <summary>
        /// Used for a unit that did not respond. The item is shown in red and cannot be repaired,
        /// and the reason from VssUtilityIsOk is appended as format argument {2}.
        /// </summary>
        private void CreateUnreachableVau(IIntegralSystem system, VssUtility.Computer computer, string info)
        {
            var item = new DiagnosticItem();
            item.Error = string.Format(Properties.Resources.Diagnostic_VauError + " - {2}", computer.Hostname, system.Name, info);
            item.RepairEnabled = false;
            item.StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Red);
            item.SystemName = system.Name;
            item.DiagnosticInfo.Username = system.Username;
            item.DiagnosticInfo.Password = system.Password;
            item.DiagnosticInfo.IPAddress = computer.IP;
            item.DiagnosticInfo.Port = VssUtilityService.DEFAULT_PORT;
            item.IsVau = true;

            FireDiagnosticItemAdded(item);
        }

        /// <summary>
        /// Used for a unit that answered but whose video service is not running. The item is shown
        /// in gray and can be repaired.
        /// </summary>
        private void CreateFailedVau(IIntegralSystem system, VssUtility.Computer computer)
        {
            var item = new DiagnosticItem();
            item.Error = string.Format(Properties.Resources.Diagnostic_VauError + " is unreachable", computer.Hostname, system.Name);
            item.RepairEnabled = true;
            item.StatusColor = DiagnosticItem.GetColor(DiagnosticItem.DiagnosticColor.Gray);
            item.SystemName = system.Name;
            item.DiagnosticInfo.Username = system.Username;
            item.DiagnosticInfo.Password = system.Password;
            item.DiagnosticInfo.IPAddress = computer.IP;
            item.DiagnosticInfo.Port = VssUtilityService.DEFAULT_PORT;
            item.IsVau = true;

            FireDiagnosticItemAdded(item);
        }

        /// <summary>
        /// This code is used in the diag code to check if each system 
        /// is reachable.
        /// </summary>
        /// <param name="service"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool VssUtilityIsOk(VssUtilityService service, out string info)
        {
            // This runs the same three connection steps as the server check, but reports failure
            // through the return value and a localized message rather than by throwing.
            info = string.Empty;
            bool ret = service.IsAlive(TimeSpan.FromSeconds(5));
            if (!ret)
            {
                info = string.Format("{0}: {1}", Properties.Resources.Diagnostic_UdpPingFailed, Properties.Resources.Diagnostics_UnableToConnect);
                return ret;
            }

            ret = service.CreateProxy(service.Endpoints[0], service.EndpointConfigNames[0]);

            if (!ret)
            {
                info = string.Format("{0}: {1}", Properties.Resources.Diagnostic_ProxyFailed, Properties.Resources.Diagnostics_UnableToConnect);
                return ret;
            }

            ret = service.Ping();

            if (!ret)
            {
                info = string.Format("{0}: {1}", Properties.Resources.Diagnostic_TcpPingFailed, Properties.Resources.Diagnostics_UnableToConnect);
                return ret;
            }

            return ret;
        }
    }
}
