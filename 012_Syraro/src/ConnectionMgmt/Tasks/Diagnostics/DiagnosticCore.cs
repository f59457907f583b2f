using System;
using System.Collections.Generic;
using System.Threading;
using Integral.Common.Persistence;

using Syraro.WebServices.VssUtility;
using Syraro.VssUtility;
using Syraro.Tasks;

namespace Syraro.ConnectionMgmt.Tasks.Diagnostics
{
    /// <summary>
    /// Exception for UDP PING failed
    /// </summary>

    internal class UdpPingFailedException : Exception
    {
        /// <summary>
        /// The message joins the specific failure text and the general connection failure text with
        /// ": ".
        /// </summary>
        public UdpPingFailedException()
            : base(string.Format("{0}: {1}", Syraro.Properties.Resources.Diagnostic_UdpPingFailed, Syraro.Properties.Resources.Diagnostics_UnableToConnect))
        {
        }

        public UdpPingFailedException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Exception for TCP PING failed
    /// </summary>
    internal class TcpPingFailedException : Exception
    {
        public TcpPingFailedException()
            : base(string.Format("{0}: {1}", Syraro.Properties.Resources.Diagnostic_TcpPingFailed, Syraro.Properties.Resources.Diagnostics_UnableToConnect))
        {
        }

        public TcpPingFailedException(string message)
            : base(message)
        {
        }

    }

    /// <summary>
    /// Exception for Proxy create failed
    /// </summary>
    internal class CreateProxyException : Exception
    {
        public CreateProxyException()
            : base(string.Format("{0}: {1}", Syraro.Properties.Resources.Diagnostic_ProxyFailed, Syraro.Properties.Resources.Diagnostics_UnableToConnect))
        {
        }

        public CreateProxyException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Exception for General Diagnostic failed
    /// </summary>
    internal class GeneralDiagnosticException : Exception
    {
        public GeneralDiagnosticException()
        {
        }

        public GeneralDiagnosticException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Data structure that holds diagnostic details
    /// </summary>
    public class DiagnosticInfo
    {

        /// <summary>
        /// Server status
        /// </summary>
        public enum ServerStatus
        {
            /// <summary>
            /// Only OK, UnableToLogin, Unreachable and UnableToChangeServiceState are set by
            /// RestartSystemService. Unknown is the starting value.
            /// </summary>
            OK,                     //Server connection established
            UnableToLogin,          //Login name and password not matching
            Unreachable,            //TCP/IP problem being unable to connect on port 17772
            UnableToChangeServiceState, //Unable to change service status/ start service
            Unknown
        }

        /// <summary>
        /// Service Name
        /// </summary>
        public enum ServiceName
        {
            /// <summary>
            /// Member names are sent as strings with ToString(), so renaming a member changes the
            /// service name the server receives.
            /// </summary>
            DSVideoServer,
            DSStorageService,
            Unknown
        }

        #region Private variables
        /// <summary>
        /// Variables used in class
        /// </summary>
        private int _port;
        private string _username;
        private string _password;
        private string _ipaddress;

        private ServerStatus _svrStatus;
        private QueryStatus _qryStatus;
        /// <summary>
        /// Holds the last service info read after a successful restart, one entry per service,
        /// overwritten on each success.
        /// </summary>
        private Dictionary<ServiceName, ServiceInfo> _diagServiceInfo;
        #endregion

        #region Public properties
        /// <summary>
        /// Port of the server
        /// </summary>
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        /// <summary>
        /// Username used to login to the server
        /// </summary>
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
            }
        }

        /// <summary>
        /// Password used to login to the server
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// IP Address of the server
        /// </summary>
        public string IPAddress
        {
            get
            {
                return _ipaddress;
            }
            set
            {
                _ipaddress = value;
            }
        }

        /// <summary>
        /// Current status of the server
        /// </summary>
        public ServerStatus SvrStatus
        {
            get
            {
                return _svrStatus;
            }
            set
            {
                _svrStatus = value;
            }
        }

        /// <summary>
        /// Query status of the current diagnosis
        /// </summary>
        public QueryStatus QryStatus
        {
            get
            {
                return _qryStatus;
            }
            set
            {
                _qryStatus = value;
            }
        }

        /// <summary>
        /// Diagnostic Service Info
        /// </summary>
        public Dictionary<ServiceName, ServiceInfo> DiagServiceInfo
        {
            get
            {
                return _diagServiceInfo;
            }
            set
            {
                _diagServiceInfo = value;
            }
        }
        #endregion

        /// <summary>
        /// DiagnosticInfo constructor
        /// </summary>
        public DiagnosticInfo()
        {
            IPAddress = System.String.Empty;
            Username = System.String.Empty;
            Password = System.String.Empty;
            // Default server port. It matches the port named in the Unreachable comment.
            Port = VssUtilityService.DEFAULT_PORT;
            DiagServiceInfo = new Dictionary<ServiceName, ServiceInfo>();
            SvrStatus = ServerStatus.Unknown;
            QryStatus = new QueryStatus();
        }

    }


    public class DiagnosticCore
    {
        /// <summary>
        /// The lock is static, so restarts from every DiagnosticCore instance run one at a time
        /// across the process.
        /// </summary>
        private static readonly object _queryLock = new object();

        /// <summary>
        /// Restart completed notification event
        /// </summary>
        public event CompletedHandler RestartCompleted = null;

        /// <summary>
        /// Restart Completed notification delegate
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="diagItem">Current DiagnosticItem</param>
        public delegate void CompletedHandler(object sender, DiagnosticItem diagItem);

        /// <summary>
        /// Restart specified service
        /// </summary>
        /// <param name="diagItem">Current DiagnosticItem</param>
        /// <param name="serviceName">Service to restart</param>
        public void RestartService(DiagnosticItem diagItem, DiagnosticInfo.ServiceName serviceName)
        {
            // Runs on a thread-pool thread, so RestartCompleted is raised off the UI thread.
            // Handlers must dispatch any UI work.
            ThreadPool.QueueUserWorkItem(obj => RestartSystemService(diagItem, serviceName));
        }

        /// <summary>
        /// Overridden connection with system settings disabled
        /// </summary>
        /// <param name="diagItem">Current diagnostic item</param>
        public void ConnectAnyway(DiagnosticItem diagItem)
        {
            // Marks the system to connect if it can authenticate, then connects it without redoing
            // the diagnostic checks.
            diagItem.DiagnosticInfo.QryStatus.System.ConnectionState = ObraNia.Sources.ConnectionState.ConnectIfAuthentic;
            List<IIntegralSystem> list = new List<IIntegralSystem>();
            list.Add(diagItem.DiagnosticInfo.QryStatus.System);

            ConnectSystemTask.ConnectSystems(App.IntegralApplication, list);
        }

        #region Private methods
        /// <summary>
        /// Notify restart completion
        /// </summary>
        /// <param name="diagItem">Current Diagnostic item</param>
        private void FireRestartCompleted(DiagnosticItem diagItem)
        {
            // Reads the event field twice. A subscriber removed between the check and the call
            // would cause a null call.
            if (RestartCompleted != null)
                RestartCompleted(this, diagItem);
        }

        /// <summary>
        /// Restart Service
        /// </summary>
        /// <param name="diagItem">Current diagnostic item</param>
        /// <param name="serviceName">Service to re-start</param>
        private void RestartSystemService(DiagnosticItem diagItem, DiagnosticInfo.ServiceName serviceName)
        {
            lock (_queryLock)
            {
                // A null item still raises completion, so waiting listeners are released. Handlers
                // must accept a null item.
                if (diagItem == null)
                {
                    FireRestartCompleted(diagItem);
                    return;
                }

                DiagnosticInfo diagInfo = diagItem.DiagnosticInfo;

                //Create the Vss service proxy
                using (VssUtilityService vss = new VssUtilityService(diagInfo.IPAddress, diagInfo.Port))
                {
                    // Always uses the first endpoint. The result of this call is overwritten by
                    // Ping, so a failed proxy shows up as Unreachable.
                    bool bResult = vss.CreateProxy(vss.Endpoints[0], vss.EndpointConfigNames[0]);

                    //Ping the web service first
                    bResult = vss.Ping();
                    // Checks run in order (ping, login, start service), and the first failure
                    // decides the recorded status.
                    if (bResult)
                    {
                        bResult = vss.Login(diagInfo.Username, diagInfo.Password);

                        if (bResult)
                        {
                            // Asks for the Running state. Whether a service already running is
                            // restarted depends on the server.
                            bResult = vss.SetServiceStatus(serviceName.ToString(), ServiceStatus.Running);

                            if (bResult)
                            {
                                //Server OK
                                diagInfo.SvrStatus = DiagnosticInfo.ServerStatus.OK;
                                // Info is read only after a successful state change. After a
                                // failure, the previous entry for the service, if any, is left as
                                // it was.
                                ServiceInfo serviceInfo = vss.GetServiceInfo(serviceName.ToString());
                                if (diagInfo.DiagServiceInfo.ContainsKey(serviceName))
                                    diagInfo.DiagServiceInfo[serviceName] = serviceInfo;
                                else
                                    diagInfo.DiagServiceInfo.Add(serviceName, serviceInfo);
                            }
                            else
                            {
                                //Unable to change service state
                                diagInfo.SvrStatus = DiagnosticInfo.ServerStatus.UnableToChangeServiceState;
                            }
                        }
                        else
                        {
                            //Unable to login
                            diagInfo.SvrStatus = DiagnosticInfo.ServerStatus.UnableToLogin;
                        }
                    }
                    else
                    {
                        //Unreachable
                        diagInfo.SvrStatus = DiagnosticInfo.ServerStatus.Unreachable;
                    }

                    // Raised inside the using block and inside the lock, so handlers that block
                    // here delay the next restart.
                    FireRestartCompleted(diagItem);
                }
            }
        }
        #endregion

    }
}
