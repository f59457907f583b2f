using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.IdentityModel;
using System.IdentityModel.Tokens;
using System.Security.Cryptography.X509Certificates;
using System.IdentityModel.Selectors;
using Syraro.VssUtility;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Syraro.WebServices.VssUtility
{
    /// <summary>
    /// Base for service proxies. Subclasses supply the endpoints and the proxy lifetime, while
    /// SvcVersion gates calls through VersionCheck.
    /// </summary>
    public abstract class WebServiceBase : IDisposable
    {
        /// <summary>Creates a proxy with the given remote endpoint address and configuration name.</summary>
        /// <param name="endpoint">Address of the remote endpoint to send requests to.</param>
        /// <param name="endpointConfigName">Configuration settings name of a remote endpoint.</param>
        /// <returns>True if a connection to the proxty's remote endpoint can be successfully made (ie Login()) is
        /// successful; False otherwise.</returns>
        public abstract bool CreateProxy(string endpoint, string endpointConfigName);

        /// <summary>Closes the proxy and releases all proxy managed resources.</summary>
        public abstract void CloseProxy();

        public abstract string[] Endpoints { get; }

        public abstract string[] EndpointConfigNames { get; }

        protected string Host { get; set; }

        protected int Port { get; set; }

        public System.Version SvcVersion { get; protected set;}

        public abstract void Dispose();

        /// <summary>
        /// False when SvcVersion is null. Otherwise true only when SvcVersion is at or above the
        /// given version.
        /// </summary>
        protected bool VersionCheck(System.Version version)
        {
            bool isValid = true;
            isValid = (isValid && (this.SvcVersion != null));
            isValid = (isValid && (this.SvcVersion >= version));

            return isValid;
        }

    }

    /// <summary>A WCF interface providing an API between the TourManager client and the VSS Service.</summary>
    public class VssUtilityService : WebServiceBase
    {
        public const string BASE_VERSION = "7.1.90.0";
        public const int DEFAULT_PORT = 17772;
        private const string USER_NAME = "admin";
        private const string PASSWORD = "<PASSWORD>";
        private const string DNS_IDENTITY = "VssUtility";

        /// <summary>Creates a proxy representation of the interface.</summary>
        /// <param name="host">Host of a VssUtil (WCF service) instnace.</param>
        /// <param name="port">Port of a VssUtil (WCF service) instnace.</param>
        public VssUtilityService(string host, int port)
        {
            this.Host = host;
            this.Port = port;
            // SvcVersion starts at the base version, so the version gates apply even before a
            // proxy reports its own version.
            this.SvcVersion = new System.Version( VssUtilityService.BASE_VERSION );
        }

        public string SvcVersionString()
        {
            string verStr = string.Empty;
            verStr = string.Format("{0}.{1}.{2}", this.SvcVersion.Major, this.SvcVersion.Minor, this.SvcVersion.Build);

            // Display nothing for the version if the version is the minimum version.
            if (this.SvcVersion.ToString() == BASE_VERSION) verStr = string.Empty;

            return verStr;
        }

        private VssUtilityClient _proxy = null;
        private string _uuid = string.Empty;

        #region WebServiceBase methods

        public override string[] Endpoints
        {
            get
            {
                // A single endpoint built from Host and Port, paired with the single configuration
                // name in EndpointConfigNames.
                string[] endpoints = new string[]
                {
                    string.Format("http://{0}:{1}/VssUtil/VssUtility", this.Host, this.Port)
                };

                return endpoints;
            }
        }

        public override string[] EndpointConfigNames
        {
            get
            {
                string[] endpointConfigNames = new string[]
                {
                    "WSHttpBinding_IVssUtility"
                };

               return endpointConfigNames;
            }
        }

        #endregion

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseProxy();
            }
        }

        #region IVssUtility methods and misc

        /// <summary> Determines whether proxy's state is valid.</summary>
        private bool ProxyIsValid()
        {
            // Valid means a proxy exists and Login has stored a non-empty session id.
            bool isValid = true;
            isValid = (isValid && (_proxy != null));
            isValid = (isValid && (_uuid != string.Empty));
            return isValid;
        }

        /// <summary>Determines proxy's state is valid and that proxy's remote endpoint is supplying an interface
        /// version equal to or greater that the given version.</summary>
        /// <param name="minimumVersion">Minimum version of the remote endpoint's interface to call a method.</param>
        private bool ProxyIsValid(Version minimumVersion)
        {
            bool isValid = ProxyIsValid();
            isValid = (isValid && (VersionCheck(minimumVersion)));
            return isValid;
        }

        /// <summary>Ping the VssUtility service with an unauthenticated call.</summary>
        /// <param name="timeout">How long to wait for a reponse.</param>
        /// <returns>True if a response is received in time; False if no response. (note) A proxy connection need
        /// not exist for this method to be successfully invoked.</returns>
        public bool IsAlive(TimeSpan timeout)
        {
            
            try
            {
                
                // A plain UDP datagram exchange on the same host and port, independent of the WCF
                // proxy. Only SocketException is absorbed.
                using (UdpClient udpClient = new UdpClient(this.Host, this.Port))
                {
                    // Set the receive time-out, the time to wait for the service to respond.
                    udpClient.Client.ReceiveTimeout = (int)timeout.TotalMilliseconds;

                    // Convert the message.
                    byte[] outBound = Encoding.UTF8.GetBytes("PING");

                    // Send the ping message a few times for good measure.
                    udpClient.Send(outBound, outBound.Length);
                    // Three copies of the datagram are sent, but only one reply is read.
                    udpClient.Send(outBound, outBound.Length);
                    udpClient.Send(outBound, outBound.Length);

                    // Receive the reply.
                    IPEndPoint remoteIP = null;
                    // Blocks for up to the receive timeout, and a timeout raises SocketException,
                    // which yields false. A ReceiveTimeout of zero means no limit, so
                    // TimeSpan.Zero waits indefinitely.
                    byte[] inBound = udpClient.Receive(ref remoteIP);

                    // Any reply other than the exact ASCII text REPLY also yields false.
                    if (Encoding.ASCII.GetString(inBound) == "REPLY") return true;
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
            }

            return false;
        }
        
        /// <summary>Creates a proxy with the given remote endpoint address and configuration name.</summary>
        /// <param name="endpoint">Address of the remote endpoint to send requests to.</param>
        /// <param name="endpointConfigName">Configuration settings name of a remote endpoint.</param>
        /// <returns>True if a connection to the proxty's remote endpoint can be successfully made (ie Login()) is
        /// successful; False otherwise.</returns>
        public override bool CreateProxy(string endpoint, string endpointConfigName)
        {
            return CreateProxy(endpoint, endpointConfigName, true);
        }

        private bool CreateProxy(string endpoint, string endpointConfigName, bool tryGetVersion)
        {
            bool isCompatible = true;
            try
            {
                // Close the existing proxy?
                if (this.ProxyIsValid()) this.CloseProxy();

                // Create a proxy object and open a channel to the remote enpoint.
                EndpointIdentity identity = EndpointIdentity.CreateDnsIdentity(DNS_IDENTITY);
                // WCF rejects the channel unless the service's identity matches the expected DNS
                // identity.
                EndpointAddress address = new EndpointAddress(new Uri(endpoint), identity, new AddressHeader[]{ } );
                _proxy = new VssUtilityClient(endpointConfigName, address);

                // Set the client credentials
                _proxy.ClientCredentials.UserName.UserName = USER_NAME;
                _proxy.ClientCredentials.UserName.Password = PASSWORD;

                // Make the connection.
                _proxy.Open();

                // Verify that the remote interface version is compatible with the proxy interface version.
                try
                {
                    // If fetching the version fails, the proxy is rebuilt once with tryGetVersion
                    // false. SvcVersion then keeps its previous value (initially BASE_VERSION),
                    // and the result reflects only whether the channel opened.
                    if (tryGetVersion) this.SvcVersion = _proxy.GetVersion();
                }
                catch (System.Exception)
                {
                    isCompatible = this.CreateProxy(endpoint, endpointConfigName, false);
                }

            }
            catch (System.Exception)
            {
                // Any failure while creating or opening the channel returns false.
                isCompatible = false;
            }

            return isCompatible;
        }

        /// <summary> Closes the proxy's channel and releases the proxy's managed resources.</summary>
        /// <remarks> This method can absorb exceptions.</remarks>
        public override void CloseProxy()
        {
            try
            {
                if (_proxy != null)
                {
                    _proxy.Close();
                    _proxy = null;
                }
            }
            catch (System.Exception)
            {
            }

            // The session id is cleared even when closing the channel throws, so ProxyIsValid is
            // false afterwards.
            _uuid = string.Empty;
        }

        /// <summary>Log into the VSS Utility service.</summary>
        /// <param name="username">Username to use in authenication to VSS Utility service.</param>
        /// <param name="password">User's password to use in authentication to VSS Utility service.</param>
        /// <returns>True if login is successful; False otherwise.</returns>
        public bool Login(string username, string password)
        {
            // Returns false without calling the service when a session already exists. Any
            // exception, including one from a missing proxy, also yields false.
            if (this.ProxyIsValid()) return false;

            bool isSuccess = false;

            Credentials credentials = new Credentials();
            credentials.EncryptedPassword = Dranetia.DSReports.Crypto.Encrypt(password, Dranetia.DSReports.Crypto.PASSWORD);
            credentials.Username = username;

            try
            {
                string uuid = _proxy.Login(credentials);
                // An empty id from the service means the login was refused.
                if (uuid != string.Empty)
                {
                    _uuid = uuid;
                    isSuccess = true;
                }
            }
            catch (System.Exception)
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>Ping the VSS Utility service.</summary>
        /// <returns>True if this machine is upr and running; False if there is a problem.</returns>
        public bool Ping()
        {
            bool isSuccess = true;

            try
            {
                // Needs no session, and any failure, including having no proxy, returns false.
                isSuccess = _proxy.Ping();
            }
            catch (System.Exception)
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary> Given a series of Windows cmd commands, execute them (in the given order) on the
        /// remote computer and return the process handles of the executed commands.</summary>
        /// <param name="batch">A string of Windows commands (written in Windows syntax), each delimited
        /// by a carriage return.</param>
        /// <returns></returns>
        public ProcessInfo ExecuteBatch(string batch)
        {
            if (!this.ProxyIsValid()) return null;

            try
            {
                return _proxy.ExecuteBatch(_uuid, batch);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>Executes an SQL statement on the SQL database accessible through the local computer.</summary>
        /// <param name="sql">The SQL statement that need to execute.</param>
        /// <returns>Depends on the type of SQL statement executed (ie. a DELETE statement), returning the number
        /// of effected rows from SQL execution.</returns>
        public int ExecuteSql(string sql)
        {
            // int.MinValue signals either no session or a failed call, which keeps it apart from
            // any row count the service returns.
            if (!this.ProxyIsValid()) return int.MinValue;

            try
            {
                return _proxy.ExecuteSql(_uuid, sql);
            }
            catch ( System.Exception )
            {
                return int.MinValue;
            }
        }

        public ServiceInfo GetServiceInfo(string serviceName)
        {
            // Needs a proxy but no session or version check. Exceptions from the call reach the
            // caller.
            if (_proxy == null) return null;
            return _proxy.GetServiceInfo(serviceName);
        }

        public bool SetServiceStatus(string serviceName, ServiceStatus desiredStatus)
        {
            if (!this.ProxyIsValid()) return false;

            try
            {
                return _proxy.SetServiceStatus(_uuid, serviceName, desiredStatus);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary> Queries the VSS Recording Service if the DMS server is configured to communicate
        /// and function with Enterprise-VXG encoders and resources.</summary>
        /// <returns>True if the VSS Recording Service has a DMS server; False otherwise.</returns>
        public bool IsEnterpriseDms()
        {
            if (!this.VersionCheck(new Version("7.2.6"))) return false;

            bool isInfoReceived = true;
            isInfoReceived = (isInfoReceived && (_proxy.IsEnterpriseDms()));

            return isInfoReceived;
        }

        public Computer[] GetNetworkVaus()
        {
            // The same 7.2.6 gate applies; null means the service version is below it.
            if (!this.VersionCheck(new Version("7.2.6"))) return null;

            return _proxy.GetNetworkVaus();
        }

        #endregion

    }

    public class VssUtilX509Validator : X509CertificateValidator
    {
        private const string CERT_NAME = "CN=VssUtility";

        /// <summary>
        /// Only the subject name is checked, and it must equal CERT_NAME exactly. A null
        /// certificate throws ArgumentNullException.
        /// </summary>
        public override void Validate(X509Certificate2 certificate)
        {
            // Ensure that the certificate was specified
            if (certificate == null)
                throw new ArgumentNullException("certificate");

            // Check the subject of the certificate against our well-known subject name.
            if (certificate.SubjectName.Name != CERT_NAME)
                throw new SecurityTokenValidationException("Certificated was not issued by trusted issuer");
        }
    }
}
