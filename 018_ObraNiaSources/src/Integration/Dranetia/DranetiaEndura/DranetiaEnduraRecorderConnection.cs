/*
 * Connects to an Endura system through its web services. It logs in via UserAndRole, loads the
 * DeviceRegistry, and collects the UDNs of the online network video recorders. Open resets the
 * status, reports progress 0, 10, 50, 75 and 100, and raises status events as the state changes.
 * GetCameras reads the registry's udnTable, and Search asks every collected recorder for recorded
 * tracks per camera; both rely on a prior Open that reached LoggedIn. The factory methods hand out
 * video and PTZ connections that share the same registry. SyncRoot serializes Open, Close and
 * GetCameras.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Dranetia.Endura;
using Dranetia.Endura.Services.DeviceRegistry;
using Dranetia.Endura.Services.UserAndRole;
using Dranetia.Endura.Stream;
using Dranetia.Endura.Services.VideoOutput;

#endregion

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    /// <summary>
    ///     Dranetia Endura.
    /// </summary>
    internal sealed class DranetiaEnduraRecorderConnection : INetworkEndpoint, IDisposable
    {
        #region Fields

        #region Constants

        #region QueryFlags enum

        /// <summary>
        /// Bit values that are ORed into UpnpDvcQuery.queryFlags; GetNvrUdns combines 1, 2 and 4
        /// into 7.
        /// </summary>
        private enum QueryFlags
        {
            QF_GET_DB_IDS = 1,
            QF_GET_TYPES = 2,
            QF_GET_STATES = 4,
            QF_ROOT_ONLY = 8,
            QF_ALL_ATTRS = 16,
            QF_ALL_SVC_INFO = 32,
            QF_GET_EXPIRE_TIMES = 64
        } ;

        #endregion

        #region State enum

        /// <summary>
        /// Ordinal values sent as upnpState; DM_US_ONLINE is 2 and limits the recorder query to
        /// online devices.
        /// </summary>
        private enum State
        {
            DM_US_NONE,
            DM_US_INIT_SYNC,
            DM_US_ONLINE,
            DM_US_OFFLINE,
            DM_US_OUT_OF_SYNC,
            DM_US_INVALID
        }

        #endregion

        /// <summary>
        /// Combined in Search as "&lt;camera
        /// udn&gt;/urn:dranetia-com:serviceId:VideoOutput-&lt;channel&gt;" to build the recorded track
        /// sourceURI.
        /// </summary>
        private const string VIDEO_OUTPUT_URN = "urn:dranetia-com:serviceId:VideoOutput";
        /// <summary>
        /// With the type name and postfix this forms
        /// "urn:schemas-dranetia-com:device:NetworkVideoRecorder:1", the device type filter for
        /// recorders.
        /// </summary>
        private const string DEVICE_URN_PREFIX = "urn:schemas-dranetia-com:device:";
        private const string DEVICE_URN_POSTFIX = ":1";

        private const string DEVICE_TYPE_NVR = "NetworkVideoRecorder";

        #endregion

        private string _address;
        private int _port;
        private string _username;
        private string _password;
        /// <summary>
        /// Replaced at the end of each Open attempt that gets past login. Close does not clear it.
        /// </summary>
        private List<string> _nvrUdns;

        private UserAndRole _userRole;
        private DeviceRegistry _sm;

        /// <summary>
        /// A positive value from user_login means the login succeeded.
        /// </summary>
        private int _loginId;

        /// <summary>
        /// Used as the sender of ConnectionStatusChanged when set.
        /// </summary>
        private DranetiaEnduraSource _source;

        private object SyncRoot = new object();

        #endregion

        #region Properties

        internal DranetiaEnduraSource Source
        {
            get { return _source; }
            set { _source = value; }
        }

        private List<string> NvrUdns
        {
            get { return _nvrUdns; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves address, port and credentials null or zero; they must be assigned through the
        /// properties before Open.
        /// </summary>
        internal DranetiaEnduraRecorderConnection()
        {}

        internal DranetiaEnduraRecorderConnection(string ipaddress, int port, string username, string password)
        {
            _address = ipaddress;
            _port = port;
            _username = username;
            _password = password;
        }

        #endregion

        #region INetworkEndpoint Members


        public string IPAddress
        {
            get { return _address; }
            set { _address = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool IsConnected
        {
            get { return (_connectionStatus == ConnectionState.LoggedIn); }
        }

        /// <summary>
        /// Runs under SyncRoot. Close runs first, so listeners see Disconnecting and Disconnected
        /// before Connecting. A failed login or any exception ends in Disconnected with the service
        /// objects set to null.
        /// </summary>
        public void Open()
        {
            lock (SyncRoot)
            {
                #region Flag Initialization

                OnConnectionProgressChanged(0);

                #endregion

                #region Flag Connnecting

                Close();
                OnConnectionProgressChanged(10);
                ConnectionStatus = ConnectionState.Connecting;

                #endregion

                #region Setting Up Services

                try
                {
                    _userRole = new UserAndRole(IPAddress);
                    _sm = new DeviceRegistry(IPAddress);

                    OnConnectionProgressChanged(50);
                    _loginId = _userRole.user_login(Username, Password);

                    if (_loginId > 0)
                    {
                        ConnectionStatus = ConnectionState.LoggedIn;
                        _sm.InitDevices();
                    }
                    else
                    {
                        // With _sm now null, the GetNvrUdns call below catches the resulting
                        // exception internally and stores an empty list.
                        ConnectionStatus = ConnectionState.Disconnected;
                        _userRole = null;
                        _sm = null;
                    }
                    OnConnectionProgressChanged(75);
                    _nvrUdns = GetNvrUdns();
                    OnConnectionProgressChanged(100);
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("Error connecting to dranetia box [{0}:{1}]: {2}", IPAddress, Port, exc));
                    Integral.ErrorHandler.EventLogger.DefaultLogger.WriteEntry(exc, "Error connecting to Endura system ({0}:{1}).", new object[] { IPAddress, Port });
                    ConnectionStatus = ConnectionState.Disconnected;
                    _userRole = null;
                    _sm = null;
                }

                #endregion
            }
        }

        /// <summary>
        /// preloadData is ignored.
        /// </summary>
        public void Open(bool preloadData)
        {
            Open();
        }


        /// <summary>
        /// Only moves the status through Disconnecting to Disconnected, raising an event for each
        /// actual change. The login id and service objects are kept.
        /// </summary>
        public void Close()
        {
            lock (SyncRoot)
            {
                ConnectionStatus = ConnectionState.Disconnecting;
                ConnectionStatus = ConnectionState.Disconnected;
            }
        }

        private ConnectionState _connectionStatus = ConnectionState.Uninitialized;

        /// <summary>
        /// The setter raises ConnectionStatusChanged only when the value really changes, so
        /// repeated Close calls raise no further events once Disconnected.
        /// </summary>
        public ConnectionState ConnectionStatus
        {
            get { return _connectionStatus; }
            private set
            {
                if (ConnectionStatus != value)
                {
                    _connectionStatus = value;
                    OnConnectionStatusChanged();
                }
            }
        }

        #region INetworkEndpoint Members


        public event EventHandler ConnectionStatusChanged;
        public event ProgressChangedEventHandler ConnectionProgressChanged;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe on another thread cannot null
        /// it between the check and the call. The sender is the owning Source when one is set,
        /// otherwise this connection.
        /// </summary>
        private void OnConnectionStatusChanged()
        {
            EventHandler h = ConnectionStatusChanged;
            if (h != null)
            {
                var source = Source;
                if (source != null)
                {
                    h(source, EventArgs.Empty);
                }
                else
                {
                    h(this, EventArgs.Empty);
                }
            }
        }

        private void OnConnectionProgressChanged(int progress)
        {
            ProgressChangedEventHandler h = ConnectionProgressChanged;
            if (h != null)
            {
                h(this, new ProgressChangedEventArgs(progress, null));
            }
        }

        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Interlocked.Exchange returns the previous flag, so only the first call, even among
        /// concurrent ones, goes on to Close; later calls return at once.
        /// </summary>
        public void Dispose()
        {
            int rcount = System.Threading.Interlocked.Exchange(ref _disposed, 1);
            if (rcount > 0) return;
            Close();
        }

        /// <summary>
        /// value for determining if object is already disposed
        /// </summary>
        private int _disposed = 0;

        /// <summary>
        /// property for determining if object is already disposed
        /// </summary>
        public bool IsDisposed
        {
            get { return this._disposed != 0; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Always returns a collection, sorted by name. It is empty when not logged in, and if
        /// reading the registry throws, the cameras added so far are kept.
        /// </summary>
        internal CameraCollection GetCameras()
        {
            CameraCollection cameras = null;

            lock (SyncRoot)
            {
                cameras = new CameraCollection();

                if (ConnectionStatus == ConnectionState.LoggedIn)
                {
                    try
                    {
                        foreach (System.Collections.DictionaryEntry element in _sm.udnTable)
                        {
                            // Only registry entries whose value is a Hashtable with type "Camera"
                            // are considered.
                            if (element.Value.GetType() == typeof(System.Collections.Hashtable))
                            {
                                System.Collections.Hashtable table = (System.Collections.Hashtable)element.Value;
                                if (table["type"].ToString() == "Camera")
                                {
                                    DranetiaEnduraPTZConnection ptzconn = null;
                                    string udn = element.Key as string;
                                    string camname = GetCameraName(udn);
                                    int camnumber = GetCameraNumber(udn);
                                    // A missing or non-numeric CameraNumber becomes 0 instead of
                                    // -1.
                                    if (camnumber == -1)
                                        camnumber = 0;
                                    if (table["CameraType"] != null)
                                    {
                                        string cameraType = table["CameraType"].ToString();
                                        // CameraType "1" or "2" gets a PTZ connection; other or
                                        // missing types leave ptzconn null.
                                        if (cameraType == "1" || cameraType == "2")
                                        {
                                            // camera is PTZ
                                            ptzconn = new DranetiaEnduraPTZConnection(udn, this._sm);
                                        }
                                    }
                                    // Entries whose key is not a string or that have no friendly
                                    // name are left out.
                                    if (udn != null && camname != null)
                                    {
                                        cameras.Add(new DranetiaEnduraCamera(Source, camname, camnumber, udn, ptzconn));
                                    }
                                }
                            }

                        }
                    }
                    catch(Exception)
                    {
                        System.Diagnostics.Trace.WriteLine(String.Format ("Failed to get camera information from [{0}]", IPAddress));
                    }
                }


                cameras.SortByName();
                foreach (DranetiaEnduraCamera c in cameras)
                {
                    System.Diagnostics.Trace.WriteLine(String.Format ("name = {0}; udn = {1}", c.Name, c.UDN));
                }

                return cameras;
            }
        }

        /// <summary>
        /// Pages through the registry's device list for online devices of the NetworkVideoRecorder
        /// type and collects their UDNs. Any exception ends the loop, and the UDNs gathered so far
        /// are returned.
        /// </summary>
        internal List<string> GetNvrUdns()
        {
            /**
             * Before hitting the device manager for a device list, optionally
             * specify 1 or more filters to limit the dvc's returned
             * 
             * and get a list of all NVRs.
             * 
             * **/
            UpnpDvcQuery dvcQuery = new UpnpDvcQuery();

            //the call will give us page 1 and a page response
            //containing another page request
            dvcQuery.queryFlags = (int)QueryFlags.QF_GET_DB_IDS |
                                  (int)QueryFlags.QF_GET_TYPES |
                                  (int)QueryFlags.QF_GET_STATES;
            dvcQuery.queryFlagsSpecified = true;

            //0 tells the service to start a new query
            dvcQuery.stateDeltaSeqNum = "0";

            dvcQuery.upnpStates = new UpnpStates();
            dvcQuery.upnpStates.upnpState = (int)State.DM_US_ONLINE;
            dvcQuery.upnpStates.upnpStateSpecified = true;

            //Query for network video recorders
            dvcQuery.dvcTypeQueryStrs = new DvcTypeQueryStrs();
            dvcQuery.dvcTypeQueryStrs.item = new DvcTypeItem();
            dvcQuery.dvcTypeQueryStrs.item.str = DEVICE_URN_PREFIX + DEVICE_TYPE_NVR + DEVICE_URN_POSTFIX;

            //next we retreive all pages
            List<string> nvrUdns = new List<string>();

            try
            {
                int queryId = 0;
                int next = 0;

                do
                {
                    Page page = new Page();

                    // next == 0 marks the first request, which goes through GetDevices. Later
                    // pages are fetched with the queryId and next values from the previous page's
                    // pageResp.
                    if (next == 0)
                    {
                        // Get all network video recorders
                        _sm.GetDevices(dvcQuery, "", ref page);
                    }
                    else
                    {
                        PageReq pageReq = new PageReq();

                        pageReq.queryId = queryId.ToString();
                        pageReq.next = next.ToString();

                        page = _sm.GetPage(pageReq);
                    }

                    //if get GetPage fails, get out of loop and just
                    //try again later
                    if (page == null)
                    {
                        break;
                    }

                    foreach (Item item in page.item)
                    {
                        nvrUdns.Add(item.udn);
                    }

                    //process page responce.
                    if (page.pageResp != null)
                    {
                        queryId = Int32.Parse(page.pageResp.queryId);
                        next = Int32.Parse(page.pageResp.next);
                    }
                    else
                    {
                        next = 0;
                    }
                }
                while (next > 0);
            }
            catch (Exception e)
            {
                DebugUtility.WriteLine(e.Message);
            }
            return nvrUdns;
        }

        /// <summary>
        /// For each camera, queries every recorder in NvrUdns with the same event, start and end
        /// filters and a camera-specific sourceURI. Only cameras with at least one matching track
        /// are returned. Any exception yields null rather than an empty list.
        /// </summary>
        internal List<DranetiaEnduraSeekableCamera> Search(CameraCollection cameras, DateTime start, DateTime end, string reasonRecorded)
        {
            System.Diagnostics.Trace.WriteLine("Entered DranetiaEnduraConnection.Search method");
            List<DranetiaEnduraSeekableCamera> context = new List<DranetiaEnduraSeekableCamera>();

            try
            {
                StreamQuery query = new StreamQuery();

                //optionally seek on events that match a certain event type
                query.eventURN = new SelectableString();
                query.eventURN.Value = reasonRecorded;

                //seek on all events from a start time
                query.startTime = new SelectableString();
                // Start and end times are formatted by DranetiaEnduraTime before being sent as
                // query strings.
                DranetiaEnduraTime dranetiaEnduraStartTime = new DranetiaEnduraTime(start);
                query.startTime.Value = dranetiaEnduraStartTime.ToString();

                //end before this time
                DranetiaEnduraTime pelcoenduraEndTime = new DranetiaEnduraTime(end);
                query.endTime = new SelectableString();
                query.endTime.Value = pelcoenduraEndTime.ToString();

                //seek on a track sourceURI
                foreach (DranetiaEnduraCamera camera in cameras)
                {
                    System.Diagnostics.Trace.WriteLine("Current Camera: " + camera.Name);

                    // The same query object is reused across cameras; only sourceURI is replaced
                    // on each iteration.
                    query.sourceURI = new SelectableString();
                    // Example: udn "uuid:abc" on channel 2 gives
                    // "uuid:abc/urn:dranetia-com:serviceId:VideoOutput-2".
                    query.sourceURI.Value = string.Format("{0}/{1}-{2}", camera.UDN, VIDEO_OUTPUT_URN, _sm.GetChannelNumber(camera.UDN));

                    List<DranetiaEnduraStreamParameters> streamparams = new List<DranetiaEnduraStreamParameters>();

                    foreach (string nvrUdn in NvrUdns)
                    {
                        // A separate video connection is built per recorder for each camera, all
                        // sharing the registry _sm.
                        DranetiaEnduraVideoConnection api = new DranetiaEnduraVideoConnection(nvrUdn, _sm);

                        DranetiaEnduraStreamParameters[] result = DranetiaEnduraStreamParameters.Convert(api.Search(query));

                        if (result != null && result.Length > 0)
                        {
                            streamparams.AddRange(result);
                        }
                    }

                    if (streamparams.Count > 0)
                    {
                        context.Add(new DranetiaEnduraSeekableCamera(camera, streamparams.ToArray()));
                    }
                }

                return context;
            }
            catch (Exception e)
            {
                DebugUtility.WriteLine(e);
                return null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Tries friendlyName, then SYS_UpnpFriendlyName, and returns null if neither attribute
        /// exists.
        /// </summary>
        private string GetCameraName(string udn)
        {
            string name = null;

            // Version 7.3.0 changed this attribute
            if ((name = GetAttribute(udn, "friendlyName")) != null)
                return name;

            // Versions prior to 7.3.0 used this attribute
            if ((name = GetAttribute(udn, "SYS_UpnpFriendlyName")) != null)
                return name;

            return null;
        }

        /// <summary>
        /// Returns -1 when the attribute is missing or not an integer; GetCameras maps that to 0.
        /// </summary>
        private int GetCameraNumber(string udn)
        {
            string value = GetAttribute(udn, "CameraNumber");
            if (value != null)
            {
                int number;
                if (Int32.TryParse(value, out number))
                {
                    return Convert.ToInt32(value);
                }
                else
                {
                    return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null when the UDN is unknown, its entry is not a Hashtable, the key is missing,
        /// or the value is not a string.
        /// </summary>
        private string GetAttribute(string udn, string key)
        {
            System.Collections.Hashtable udnTable = _sm.udnTable;

            if (udnTable.ContainsKey(udn))
            {
                if (udnTable[udn].GetType() == typeof(System.Collections.Hashtable))
                {
                    System.Collections.Hashtable table = udnTable[udn] as System.Collections.Hashtable;
                    if (table.ContainsKey(key))
                    {
                        return table[key] as string;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// These factories pass the shared registry _sm, which is null before a successful Open or
        /// after a failed one.
        /// </summary>
        public DranetiaEnduraVideoConnection CreateVideoConnection(string udn)
        {
            return new DranetiaEnduraVideoConnection(udn, _sm);
        }

        public DranetiaEnduraVideoConnection CreateVideoConnection(DranetiaEnduraStreamParameters param)
        {
            return new DranetiaEnduraVideoConnection(param.StreamParams, _sm);
        }

        public DranetiaEnduraPTZConnection CreatePTZConnection(string udn)
        {
            return new DranetiaEnduraPTZConnection(udn, _sm);
        }

        public DranetiaEnduraPTZConnection CreatePTZConnection(DranetiaEnduraStreamParameters param)
        {
            return new DranetiaEnduraPTZConnection(param.StreamParams, _sm);
        }

        /// <summary>
        /// This function will attach to the following params field
        /// in the param.streamSession {		
        /// transportURL		
        /// iFrameOnly			
        /// startTime			
        /// endTime			
        /// }
        /// </summary>
        /// <param name="param">input / output</param>
        public void InitStreamSession(ref StreamParameters param, string ip, int port, bool iFrameOnly, string startTime, string endTime, uint refreshInterval)
        {
            if (param.streamSession != null)
            {
                UriBuilder uri = new UriBuilder("rtp", ip, port);
                param.streamSession.transportURL = uri.ToString().TrimEnd(new char[] { '/' });
                param.streamSession.iFrameOnly = (iFrameOnly ? 1 : 0);
                param.streamSession.startTime = startTime;
                param.streamSession.endTime = endTime;
            }
        }

        #endregion
    }
}
