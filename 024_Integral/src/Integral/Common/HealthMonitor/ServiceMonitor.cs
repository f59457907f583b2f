using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;

using Integral.Common.SystemInfo;
using Integral.ErrorHandler;

namespace Integral.Common.HealthMonitor
{
    /// <summary>
    /// Watches the product's installed services and the SNMP service, and raises
    /// MonitoredServiceStopped once each time one of them is found not running.
    /// </summary>
    public class ServiceMonitor : IDisposable
    {
        #region Public Data

        public event MonitoredServiceStoppedEventHandler MonitoredServiceStopped;

        #endregion
        #region Private Data

        /// <summary>
        /// Milliseconds: a check every 10 seconds, the first one 10 seconds after construction.
        /// </summary>
        const int PollTimerInterval = 10000;
        const string SNMPServiceName = "SNMP";

        private Timer PollTimer;
        private readonly List<string> Services;
        // Services reported stopped and not seen running since.
        private readonly HashSet<string> StoppedServices = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        #endregion
        #region Constructor and Destructor

        public ServiceMonitor()
            : this(FindMonitoredServices(), PollTimerInterval)
        {
        }

        protected ServiceMonitor(IEnumerable<string> serviceNames, int pollInterval)
        {
            // Copied, so later changes to the caller's sequence are not seen.
            Services = new List<string>(serviceNames);
            // One-shot timer, re-armed after each check so that checks never overlap.
            PollTimer = new Timer(new TimerCallback(Poll), pollInterval, pollInterval, Timeout.Infinite);
        }

        public void Dispose()
        {
            // Nulling the field also stops Poll from re-arming the disposed timer.
            if (PollTimer != null)
            {
                PollTimer.Dispose();
                PollTimer = null;
            }
        }

        #endregion
        #region Public Methods

        public string[] MonitoredServices
        {
            get { return Services.ToArray(); }
        }

        public int GetMonitoredServicesCount()
        {
            return Services.Count;
        }

        /// <summary>
        /// True if the named service is monitored and running.
        /// </summary>
        public bool CheckMonitoredService(string ServiceName)
        {
            // Names match without regard to case. An unmonitored name gives false without querying
            // the service.
            return Services.Exists(s => string.Equals(s, ServiceName, StringComparison.OrdinalIgnoreCase))
                && IsServiceRunning(ServiceName);
        }

        #endregion
        #region Protected and Private Methods

        /// <summary>
        /// A service that is missing or cannot be queried counts as not running.
        /// </summary>
        protected virtual bool IsServiceRunning(string serviceName)
        {
            try
            {
                using (ServiceController sc = new ServiceController(serviceName))
                {
                    return sc.Status == ServiceControllerStatus.Running;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected void CheckServices()
        {
            foreach (string service in Services)
            {
                // A service seen running again leaves the set, so its next stop is reported again.
                if (IsServiceRunning(service))
                {
                    StoppedServices.Remove(service);
                }
                else if (StoppedServices.Add(service))
                {
                    // Raised on a thread-pool thread of the timer, not on the thread that created
                    // the monitor.
                    MonitoredServiceStoppedEventHandler handler = MonitoredServiceStopped;
                    if (handler != null)
                        handler("Monitored service stopped: " + service);
                }
            }
        }

        private void Poll(object state)
        {
            CheckServices();
            Timer timer = PollTimer;
            if (timer != null)
                timer.Change((int)state, Timeout.Infinite);
        }

        private static List<string> FindMonitoredServices()
        {
            List<string> names = new List<string>();
            try
            {
                ServiceController[] installed = new DSServices().AllInstalledDSServices();
                if (installed != null)
                {
                    foreach (ServiceController sc in installed)
                        names.Add(sc.ServiceName);
                }
            }
            catch (Exception e)
            {
                // After a failure here, only SNMP is monitored, and only if it is installed.
                HealthMonitorLogger.Write("Error listing the monitored services: " + e.Message, MessageSeverity.Warning);
            }
            // A service is installed when its registry key holds an ImagePath.
            if (RegistryHelpers.GetServiceImagePath(SNMPServiceName) != null)
                names.Add(SNMPServiceName);
            return names;
        }

        #endregion
    }
}
