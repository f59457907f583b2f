using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

using System.IO;
using System.Threading;

using dsServers;
using dalteVia;
using DSEntities.Models;

using Integral.Rview;
using RViewInvoke = Integral.Rview.RViewInvoke;

using Integral.Common.Utility;
using Integral.Common.SystemInfo;
using Integral.ErrorHandler;

using ObraNia.Sources.Integration.MultiStream;

namespace ObraNia.Sources
{

    /// <summary>
    /// Fields marked [NonSerialized] are left out when an instance is serialized, so a restored
    /// instance has no session until OnOpen runs again.
    /// </summary>
    [Serializable]
    internal class DSSystem : DVRSystem
    {
        /// <summary>
        /// Shared by every instance. The static constructor fills it from the registry once, and
        /// OnOpen hands it to each new dsSystem.
        /// </summary>
        public static dsServers.dsEnvironment Environment = new dsServers.dsEnvironment();

        [NonSerialized]
        dsServers.dsSystem _dsServersSystem = null;

        /// <summary>
        /// Timing of the status poll: StartCameraStatusTimer passes the first value as the delay
        /// before the first UpdateCameraStatus call and the second as the period between calls.
        /// </summary>
        const int CAMERA_CHECK_START_DELAY = 1000; // ms
        const int CAMERA_CHECK_INTERVAL = 1000;    // ms

        /// <summary>
        /// One-shot renewal timer, created by OnOpen only under Windows authentication.
        /// ProcessTimerTick re-arms it each time it fires, and OnClose disposes it.
        /// </summary>
        Timer _refreshTokenTimer = null;
        Timer _cameraStatusTimer = null;
        /// <summary>
        /// Re-entry guard. A timer callback that starts while the previous poll is still running
        /// returns at once instead of polling in parallel.
        /// </summary>
        bool _inCameraStatusCheck = false;
        /// <summary>
        /// Set true only by its initializer in this class. The first poll after construction
        /// therefore checks every camera, and every later poll runs a partial scan.
        /// </summary>
        bool _fullCameraStatusCheck = true;
        /// <summary>
        /// Position marker for partial scans; -1 means start from the first camera.
        /// UpdateCameraStatus explains how it advances.
        /// </summary>
        int _lastCameraChecked = -1;

        static DSSystem()
        {
            // Runs once per application domain before DSSystem is first used, so all sessions
            // share one environment read from the registry.
            Environment.PopulateEnvironment_Registry();
        }

        /// <summary>
        /// The address is passed to the base as both the system name and its address, and the
        /// system type is fixed.
        /// </summary>
        internal DSSystem(string address, int port, string username, string password) 
            : base(address, address, port, username, password, SystemType.DigitalSENTRY)
        {
        }

        /// <summary>
        /// Stopping first means at most one status timer exists, even when LoggedIn is reported
        /// twice in a row.
        /// </summary>
        void StartCameraStatusTimer()
        {
            StopCameraStatusTimer();
            // The callback receives null as its state argument and ignores it.
            _cameraStatusTimer = new Timer(UpdateCameraStatus, null, CAMERA_CHECK_START_DELAY, CAMERA_CHECK_INTERVAL);
        }

        /// <summary>
        /// Disposes and clears the timer. Does nothing when no timer exists.
        /// </summary>
        void StopCameraStatusTimer()
        {
            if (_cameraStatusTimer != null)
            {
                _cameraStatusTimer.Dispose();
                _cameraStatusTimer = null;
            }
        }

        /// <summary>
        /// Upper bound on cameras checked in one partial poll. Only cameras whose source is an
        /// RViewSource count, because the decrement comes after that check.
        /// </summary>
        const int MAX_CAMERAS_PER_CHECK = 4;
        /// <summary>
        /// Timer callback, run on a thread-pool thread, that refreshes each camera's HasVideo from
        /// its recorder connection. When at least one flag flipped, it sends a single
        /// status-changed notification. An error on one camera is logged and the loop moves on; an
        /// error while enumerating recorders is logged and ends the pass.
        /// </summary>
        void UpdateCameraStatus(object data)
        {
            if (_inCameraStatusCheck)
                return;

            _inCameraStatusCheck = true;
            // Holds the args of the last camera whose state flipped. If several cameras change in
            // one pass, only that last camera is reported.
            VideoStatusEventArgs statusArgs = null;
            bool changed = false;
            
            // Rises only when a camera is skipped, so it counts skipped cameras rather than
            // indexing every camera.
            int curCamNum = 0;
            int camsToDo = MAX_CAMERAS_PER_CHECK;
            try
            {
                //reduce intervals between status checks
                foreach(ICamera cam in Recorders.SelectMany(dvr => dvr.Cameras))
                {
                    try
                    {
                        // Trace with ten cameras after the full pass. A tick with marker -1 checks
                        // cameras 0 to 3 and stores 0. The next tick skips camera 0, checks 1 to 4
                        // and stores 1. A pass that ends before four checks resets the marker to
                        // -1.
                        if (!_fullCameraStatusCheck && curCamNum <= _lastCameraChecked)
                        {
                            curCamNum++;
                            continue;
                        }

                        bool wasOnVideo = cam.HasVideo;

                        var recorder = cam.Source as RViewSource;
                        // Cameras from other source types are skipped without counting toward the
                        // per-poll limit.
                        if (recorder == null) 
                            continue;
                        
                        int cameraID = cam.Number;
                        // A multi-stream camera is queried by the combined id built from its
                        // number and its first stream id, not by its plain number.
                        if (cam.IsMultiStream)
                        {
                            int msid = cam.MultiStreamIds[0];
                            cameraID = MultiStreamSampleProviderBase.ToCombinedId(cam.Number, msid);
                        }
                        // The new state is written before the comparison, so the camera already
                        // shows its new HasVideo when the notification is sent.
                        cam.HasVideo = recorder.RecorderConnection.IsCameraOnline(cameraID);
                        
                        bool status = (cam.HasVideo != wasOnVideo);
                        if (status)
                        {
                            changed = true;
                            statusArgs = new VideoStatusEventArgs(cam);
                        }
                        // The per-poll limit applies only to partial passes. The first, full pass
                        // walks every camera.
                        if (!_fullCameraStatusCheck)
                        {
                            camsToDo--;
                            if (camsToDo <= 0)
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        Integral.ErrorHandler.EventLogger.DefaultLogger.WriteEntry(e, "Error during video status check.", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
                // After any completed pass, later polls are partial. A pass that stopped on the
                // limit records where it stopped; one that ran out of cameras starts over on the
                // next tick.
                _fullCameraStatusCheck = false;
                if (camsToDo <= 0)
                    _lastCameraChecked = curCamNum;
                else
                    _lastCameraChecked = -1;
            }
            catch (Exception e)
            {
                Integral.ErrorHandler.EventLogger.DefaultLogger.WriteEntry(e, "Error during video status check when getting recorders or cameras.", System.Diagnostics.EventLogEntryType.Warning);
            }

            // Sent at most once per pass, after the loop has finished, using the args of the last
            // flipped camera.
            if (changed)
            {
                OnVideoStatusChanged(statusArgs);
            }

            // Cleared last, so a callback arriving while the notification handlers run still
            // returns early.
            _inCameraStatusCheck = false;
        }

        /// <summary>
        /// Ties the status poll to the login state. LoggedIn starts or restarts it, the four
        /// disconnect-like states stop it, and any other state leaves it as it is.
        /// </summary>
        protected override void OnConnectionStatusChanged(EventArgs args)
        {
            // stop status timer when not logged in
            if (this.ConnectionStatus == ConnectionState.LoggedIn)
            {
                StartCameraStatusTimer();
            }
            else if (this.ConnectionStatus == ConnectionState.Disconnecting || this.ConnectionStatus == ConnectionState.Disconnected || this.ConnectionStatus == ConnectionState.Uninitialized || this.ConnectionStatus == ConnectionState.Unreachable)
            {
                StopCameraStatusTimer();
            }
            // The base handling runs only after the timer has been started or stopped.
            base.OnConnectionStatusChanged(args);
        }

        /// <summary>
        /// Called whenever we need to refresh expired logon token.
        /// </summary>
        void ProcessTimerTick(object obj)
        {
            // Copies the field to a local first, so OnClose setting the field to null during this
            // tick doesn't affect the calls below.
            dsServers.dsSystem system = _dsServersSystem;
            if (system == null)
                return;

            // Renews credentials on the session and copies the possibly new user name and password
            // into this system. GetRecorders and SetAnalogAttributes later pass these on to
            // recorders and SQL connections.
            system.UpdatePasswordIfNecessary();
            this.Username = system.GetUserName;
            this.Password = system.Password;


            // The renewal delay is expiration minus current server time. Example: an expiration of
            // 12:30:00 and a server time of 12:00:00 give 30 minutes, so the timer fires again in
            // 30 minutes. The -1 ms period keeps the timer one-shot, so each tick schedules the
            // next.
            DateTime expirationDateTime = DateTime.Parse(system.ExpirationTime);
            DateTime serverTimeGmt = DateTime.Parse(system.ServerTimeGMT);
            TimeSpan nextRenewal = expirationDateTime.Subtract(serverTimeGmt);
            if (expirationDateTime >= serverTimeGmt)
            {
                _refreshTokenTimer.Change(nextRenewal, new TimeSpan(0, 0, 0, 0, -1));
            }
            else
            {
                // An expiration already in the past would give a negative delay, which
                // Timer.Change rejects. In that case the tick retries after five seconds.
                _refreshTokenTimer.Change(new TimeSpan(0, 0, 5), new TimeSpan(0, 0, 0, 0, -1));
            }
        }

        /// <summary>
        /// Opens the session with up to four attempts, one second apart after a failure, all under
        /// lock(this) so no other member sees a half-built session. Returns LoggedIn only if the
        /// session reports IsConnected. On any other result the session is ended, unless the last
        /// error looked like a network or login failure, and then cleared.
        /// </summary>
        protected override ConnectionState OnOpen()
        {
            // OnConnectionStatusChanged starts the poll again once the status becomes LoggedIn.
            StopCameraStatusTimer();

            int attempts = 4;
            ConnectionState status = ConnectionState.Disconnected;
            bool shouldLogout = true;

            lock (this)
            {
                for (int i = 0; i < attempts; i++)
                {
                    // Reset on every attempt, so the values left after the loop describe only the
                    // last attempt.
                    status = ConnectionState.Disconnected;
                    shouldLogout = true;

                    try
                    {
                        OnConnectionProgressChanged(new System.ComponentModel.ProgressChangedEventArgs(10, null));

                        // With explicit credentials, the user name and password go to the session.
                        // Under Windows authentication they are left out and read back from the
                        // session after StartSession.
                        if (!UseWindowsAuth)
                        {
                            _dsServersSystem = new dsServers.dsSystem(Environment,
                                                                     Name,
                                                                     0,
                                                                     IPAddress,
                                                                     Username,
                                                                     Password);
                        }
                        else
                        {
                            _dsServersSystem = new dsServers.dsSystem(Environment,
                                                                     Name,
                                                                     0,
                                                                     IPAddress);
                        }

                        // Also locks the new session object, the same object GetDataSource locks.
                        lock (_dsServersSystem)
                        {
                            // StartSession runs inside the try, so a login or network error it
                            // throws lands in the retry catch below.
                            _dsServersSystem.StartSession(true);
                            if (UseWindowsAuth)
                            {
                                // Under Windows authentication the session supplies the
                                // credentials and a token expiry. The renewal timer is scheduled
                                // for expiry minus server time; for example, a token expiring
                                // eight hours after the server's current time is renewed eight
                                // hours from now.
                                this.Username = _dsServersSystem.GetUserName;
                                this.Password = _dsServersSystem.Password;
                                DateTime expirationDateTime = DateTime.Parse(_dsServersSystem.ExpirationTime);
                                DateTime serverTimeGmt = DateTime.Parse(_dsServersSystem.ServerTimeGMT);
                                TimeSpan nextRenewal = expirationDateTime.Subtract(serverTimeGmt);
                                try
                                {
                                    // Timer's constructor throws when the delay is negative (other
                                    // than exactly -1 ms), which an already-expired token
                                    // produces. The catch then schedules the first renewal 24
                                    // hours out.
                                    _refreshTokenTimer = new Timer(new TimerCallback(this.ProcessTimerTick), null, nextRenewal, new TimeSpan(0, 0, 0, 0, -1));
                                }
                                catch (Exception refreshEx)
                                {
                                    _refreshTokenTimer = new Timer(new TimerCallback(this.ProcessTimerTick), null, new TimeSpan(24, 0, 0), new TimeSpan(0, 0, 0, 0, -1));
                                    ErrorDebug.ShowException(refreshEx);
                                }
                            }

                            if (_dsServersSystem.IsConnected)
                            {
                                status = ConnectionState.LoggedIn;
                            }
                            else
                            {
                                status = ConnectionState.Disconnected;
                            }
                        }

                        // Any attempt that finishes without an exception leaves the loop, even one
                        // whose session is not connected. Only exceptions cause another attempt.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // A case-insensitive text match on the exception message. For these two
                        // kinds of failure, EndSession is skipped during the cleanup below.
                        // Example: a message beginning "Login failed for user" sets shouldLogout
                        // to false.
                        if (ex.Message.ToLower().Contains("network-related") || ex.Message.ToLower().Contains("login failed"))
                            shouldLogout = false;
                        
                        // LastError keeps only the most recent attempt's message.
                        LastError = ex.Message;
                        System.Diagnostics.Trace.WriteLine("IntegralSystem exception: " + ex.Message);
                        ErrorDebug.ShowException(ex);
                        status = ConnectionState.Disconnected;

                        // retry the connection
                        Thread.Sleep(1000);
                    }
                }
                 
                // Cleanup after the last attempt. A session that never logged in is ended if
                // shouldLogout allows, then dropped; an EndSession failure only sets LastError.
                if (status != ConnectionState.LoggedIn && _dsServersSystem != null)
                {
                    try
                    {
                        if (shouldLogout)
                            _dsServersSystem.EndSession(true);
                    }
                    catch (Exception endSessionEx)
                    {
                        LastError = endSessionEx.Message;
                    }

                    _dsServersSystem = null;
                }
            }

            return status;
        }

        /// <summary>
        /// Tears down in a fixed order: marks the data source for rebuild, closes its network
        /// endpoint, disposes the renewal timer, then ends a connected session and clears it. Runs
        /// under lock(this) so it can't interleave with OnOpen or the members that read the
        /// session.
        /// </summary>
        protected override void OnClose()
        {
            lock (this)
            {

                // The next connected read of DataSource goes through GetDataSource again instead
                // of returning the endpoint closed below.
                _dataSourceDirty = true;

                if (_dataSource != null)
                {
                    // Only data sources that are network endpoints are closed. Others are just
                    // marked dirty.
                    INetworkEndpoint endpoint = _dataSource as INetworkEndpoint;
                    if (endpoint != null)
                        endpoint.Close();
                }

                if (_refreshTokenTimer != null)
                {
                    _refreshTokenTimer.Dispose();
                }

                // Ends the session only while it reports connected. The reference is cleared
                // either way, so later members treat the system as logged out.
                if (_dsServersSystem != null)
                {
                    if (_dsServersSystem.IsConnected)
                    {
                        _dsServersSystem.EndSession(true);
                    }
                    _dsServersSystem = null;
                }
            }
        }

        #region  TestRViewPort

        /// <summary>
        /// Probes a recorder by opening an RView connection to ip and port and closing it straight
        /// away. Returns true only when the open returns RET_SUCCESS.
        /// </summary>
        protected bool TestRViewPort(string ip, int port)
        {
            int connID = 0;
            RViewInvoke.RetValue result = RViewInvoke.RV_CreateConnectionEx(ref connID,
                                                                 ip,
                                                                 0,
                                                                 port);
            if (result == RViewInvoke.RetValue.RET_SUCCESS)
            {
                RViewInvoke.RV_CloseConnection(connID);
                return true;
            }

            return false;
        }

        /// <summary>
        /// TCP reachability probe with a timeout in seconds. BeginConnect's callback records
        /// whether the client connected and then closes it. The caller waits up to timeout seconds
        /// and returns the flag as it stands at that moment, so a connect that completes after the
        /// wait counts as false. Exceptions set LastError, close the client and return false.
        /// </summary>
        protected bool TestPort(string ip, int port, int timeout)
        {
            System.Net.Sockets.TcpClient tcClient = null;

            try
            {
                bool connected = false;
                    
                var pingCallback = new AsyncCallback(
                        delegate(IAsyncResult result)
                        {
                            // AsyncState is the same client passed to BeginConnect, so the
                            // callback closes the probe connection itself.
                            System.Net.Sockets.TcpClient anotherTcpClient = (System.Net.Sockets.TcpClient)result.AsyncState;
                            if (anotherTcpClient != null)
                            {
                                connected = anotherTcpClient.Connected;

                                if (anotherTcpClient.Client != null && anotherTcpClient.Client.Connected)
                                {
                                    anotherTcpClient.Client.Disconnect(true);
                                }

                                anotherTcpClient.Close();
                            }
                        }
                    );

                tcClient = new System.Net.Sockets.TcpClient();
                IAsyncResult timeHolder = tcClient.BeginConnect(ip, port, pingCallback, tcClient);
                // Example: GetRecorders passes 5, so the wait lasts at most five seconds. The
                // wait's own return value is ignored; the flag decides the result.
                timeHolder.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeout), false);

                return connected;
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;

                if (tcClient != null)
                {
                    if (tcClient.Client != null && tcClient.Client.Connected)
                    {
                        tcClient.Client.Disconnect(true);
                    }

                    tcClient.Close();
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Builds one recorder per computer in the session. SourceFactory reuses any existing
        /// RViewSource endpoint for the same address and port, and each recorder is tagged with its
        /// name, location and this system. Without a session it falls back to the base
        /// implementation.
        /// </summary>
        protected override RecorderCollection GetRecorders()
        {
            IRecorder recorder = null;

            lock (this)
            {
                if (_dsServersSystem != null)
                {
                    RecorderCollection recorders = new RecorderCollection();

                    foreach (dsServers.dsComputer computer in _dsServersSystem.Computers)
                    {
                        // when there's a single computer that's also local and that can't be
                        // pinged via TCP, we use the IP address we know instead ...
                        // this covers the NAT scenario that is valid in a single NIC server as well

                        bool isLocal = false;

                        System.Net.IPAddress ipaddress = null;
                        // Only literal IP addresses can be tested for loopback; a host name leaves
                        // isLocal false at this point.
                        if (System.Net.IPAddress.TryParse(computer.TCPIPAddress, out ipaddress))
                        {
                            isLocal = System.Net.IPAddress.IsLoopback(ipaddress);
                        }

                        // The TCP probe runs only when there is a single computer and it is not
                        // loopback. It can block for up to five seconds while lock(this) is held.
                        // Example: one computer at an address this client cannot reach fails the
                        // probe and is treated as local.
                        if (_dsServersSystem.Computers.Count == 1 && !isLocal && !TestPort(computer.TCPIPAddress, computer.PortNumber, 5))
                        {
                            isLocal = true;
                        }

                        // Rewrites TCPIPAddress on the session's own computer object. Later
                        // address comparisons in GetRenderGroups, MaxSupportedCameras and
                        // GetComputer therefore see this system's address instead of the stored
                        // one.
                        if (isLocal)
                            computer.TCPIPAddress = this.IPAddress;

                        // Recorders receive this system's current credentials, which
                        // ProcessTimerTick may have replaced under Windows authentication.
                        recorder = (IRecorder) SourceFactory.Instance.FindOrCreateEndpoint<RViewSource>(
                                        computer.TCPIPAddress,
                                        computer.PortNumber,
                                        this.Username,
                                        this.Password);

                        recorder.SystemLocation = computer.Location;

                        // The cast matches the RViewSource type argument given to
                        // FindOrCreateEndpoint.
                        var source = recorder as RViewSource;
                        source.Name = computer.ComputerName;
                        source.DVRSystem = this;
                        recorders.Add(recorder);
                    }
                    return recorders;
                }
            }

            return base.GetRecorders();
        }



        /// <summary>
        /// Decides the system state after a recorder's connection changes. When the local recorder
        /// has dropped, it first tries to restart the session and reports Disconnected if that
        /// fails or throws. Otherwise the system takes the base status if any recorder is
        /// connected, and Disconnected if none is.
        /// </summary>
        protected override ConnectionState OnRecorderConnectionStatusChanged(IRecorder recorder)
        {
            // if the system itself is connected its OK
            if (object.ReferenceEquals(recorder, this.LocalRecorder) && recorder != null && !recorder.IsConnected)
            {
                lock (this)
                {
                    try
                    {
                        if (_dsServersSystem != null)
                        {
                            if (!_dsServersSystem.IsConnected)
                            {
                                _dsServersSystem.StartSession(true);
                            }

                            if (!_dsServersSystem.IsConnected)
                            {
                                return ConnectionState.Disconnected;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LastError = ex.Message;
                        System.Diagnostics.Trace.WriteLine("  OnRecorderConnectionStatusChanged failed: " + ex.Message);
                        return ConnectionState.Disconnected;
                    }
                }
            }

            // Example: three recorders with one connected give base.ConnectionStatus; with none
            // connected the result is Disconnected whatever the base status is.
            ConnectionState state = ConnectionState.Disconnected;
            foreach (IRecorder r in this.Recorders)
            {
                if (r.IsConnected)
                {
                    state = base.ConnectionStatus;
                    break;
                }
            }

            return state;
        }

        /// <summary>
        /// Rebuilds each recorder's analog output list from two direct SQL queries against the
        /// system's database. A query failure sets LastError and leaves every recorder's list
        /// untouched. A computer without a matching recorder is traced and skipped.
        /// </summary>
        protected override void SetAnalogAttributes()
        {
            // Despite the names, _dtAnalogOutputs receives the video input device rows from
            // sp_GetVideoInputDevice, and _dtVideoInputs receives the AnalogOutputs rows. The call
            // further down passes them in that crossed order, which lines up with
            // GetAnalogOutputs' parameters.
            DataTable _dtAnalogOutputs = new DataTable();
            DataTable _dtVideoInputs = new DataTable();

            try
            {
                using (clsMyConnection conn = new clsMyConnection())
                {
                    // initialize the connection object so we hit the right server
                    conn.UserName = this.Username;
                    conn.Password = this.Password;
                    conn.ServerIP = this.IPAddress;
                    if (UseWindowsAuth)
                    {
                        conn.UseTrustedConnection = true;
                    }
                    using (SqlCommand cmd = conn.CreateSqlCommand())
                    {
                        using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
                        {
                            // CommandType and CommandText can be set after the adapter wraps the
                            // command, because the adapter reads the command only when Fill runs.
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.CommandText = "sp_GetVideoInputDevice";
                            adp.Fill(_dtAnalogOutputs);
                        }
                    }

                    using (SqlCommand cmd = conn.CreateSqlCommand())
                    {
                        using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
                        {
                            cmd.CommandType = CommandType.Text;
                            // Ordered by device, then output number. GetAnalogOutputs sorts again
                            // by output number alone.
                            cmd.CommandText = @"
                            SELECT OutputConfig, VideoInputDeviceId, AnalogOutputNumber
                            FROM AnalogOutputs
                            ORDER BY VideoInputDeviceId, AnalogOutputNumber ASC";
                            adp.Fill(_dtVideoInputs);
                        }
                    }
                } // close using(clsMyConnection...
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                ErrorDebug.ShowException(ex);
                return;
            }

            // Reached only after both queries succeeded. Each computer's recorder is found by
            // ComputerId.
            foreach (dsServers.dsComputer comp in _dsServersSystem.Computers)
            {
                int computerId = comp.ComputerId;
                RViewSource recorder = GetRViewSourceByComputerId(computerId);
                if (recorder == null)
                {
                    System.Diagnostics.Trace.TraceInformation("Unable to find computer with ID {0} (Name: {1}). May not be connected.", computerId, comp.ComputerName);
                    continue;
                }

                // The list is cleared before it is refilled, so running this again replaces
                // outputs rather than appending them.
                recorder.AnalogOutputsInternal.Clear();
                recorder.AnalogOutputsInternal.AddRange(GetAnalogOutputs(_dtVideoInputs, computerId, _dtAnalogOutputs));
            }
        }

        /// <summary>
        /// Lazily yields one AnalogOutput per usable output. For each capture-enabled video input
        /// device of the given computer, in device-number order, it emits the device's
        /// AnalogOutputs rows whose OutputConfig is non-negative and not 5. Each output is numbered
        /// one-based and tagged with the device number as its board.
        /// </summary>
        static IEnumerable<IAnalogOutput> GetAnalogOutputs(DataTable analogTable, int computerId, DataTable vidTable)
        {
            // Built once with ToArray, so the query for each device filters this array instead of
            // re-sorting the table.
            var analogRows = analogTable.Rows.Cast<DataRow>().OrderBy(row => row["AnalogOutputNumber"]).Select(row => new {
                    Row = row,
                    VideoInputDeviceId = Convert.ToInt32(row["VideoInputDeviceId"])
                }).ToArray();

            foreach (var videoInputDeviceRow in vidTable.Rows.Cast<DataRow>().Where(row => Convert.ToInt32(row["ComputerId"]) == computerId && Convert.ToBoolean(row["UsedForCapture"])).OrderBy(row => row["VideoInputDeviceNumber"]))
            {
                int vidId = Convert.ToInt32(videoInputDeviceRow["VideoInputDeviceId"]);
                int vidNum = Convert.ToInt32(videoInputDeviceRow["VideoInputDeviceNumber"]);
                // Example: device number 2 with id 7, and AnalogOutputs rows (7, output 0, config
                // 1), (7, output 1, config 5) and (7, output 2, config -1). Only the first row
                // qualifies, yielding BoardNumber 2 and OutputNumber 1.
                var matching = from row in analogRows
                               where row.VideoInputDeviceId == vidId
                               let outputConfig = Convert.ToInt32(row.Row["OutputConfig"])
                               where outputConfig >= 0 && outputConfig != 5
                               select Convert.ToInt32(row.Row["AnalogOutputNumber"]) + 1;
                foreach (int outputNumber in matching)
                {
                    yield return new AnalogOutput()
                        {
                            BoardNumber = vidNum,
                            OutputNumber = outputNumber
                        };
                }
            }
        }

        /// <summary>
        /// Linear search of Recorders for the first source whose ComputerId equals id; null when
        /// none does. The foreach casts each recorder to RViewSource.
        /// </summary>
        private RViewSource GetRViewSourceByComputerId(int id)
        {
            foreach (RViewSource source in Recorders)
            {
                if (source.ComputerId == id)
                {
                    return source;
                }
            }

            return null;
        }

        #region VideoImage Changes | Ipcamera player Setup
        private bool IsLocalIPAddress(string IPAddress)
        {
            NetworkProperties networkATTRIBS = SystemInformationManager.NetworkInfo;

            bool localIPAddress = false;

            foreach (NetworkAdapter adapter in networkATTRIBS.Adapters)
            {
                if (IPAddress.Contains(adapter.IPAddress))
                {
                    localIPAddress = true;
                    break;
                }
            } // close foreach (NetworkAdapter adapter in networkATTRIBS.Adapters) 

            return localIPAddress;

        } // close private bool IsLocalIPAddress(string IPAddress)

        /// <summary>
        /// True only for a local address whose machine reports the video service running through
        /// DSServices. A non-local address returns false without querying services.
        /// </summary>
        private bool VideoServerRunningLocally(string IPAddress)
        {
            if (!IsLocalIPAddress(IPAddress))
            {
                return false;
            }

            DSServices svc = new DSServices();
            if (svc.DSServiceRunning(DSServices.DSServiceName.VideoService))
            {
                return true;
            }

            return false;

        } // close private bool VideoServerRunningLocally(string IPAddress)

        /// <summary>
        /// Returns false in one case only: the address is local and the local video service is not
        /// running. Non-local addresses always give true.
        /// </summary>
        private bool OKToCallRVIEW(string CameraIPAddress)
        {
            bool value = true;

            //2009.02.25: Don't call RVIEW if it's a local request and if the vidserver service is not running
            if (IsLocalIPAddress(CameraIPAddress))
            {
                //if server attempt to run remotely
                if (!VideoServerRunningLocally(CameraIPAddress))
                {
                    value = false;
                }
            }

            return value;
        } // close private bool OKToCallRVIEW(string CameraIPAddress)
        #endregion

        /// <summary>
        /// Starts true so the first connected read of DataSource builds the source. GetDataSource
        /// clears it and OnClose sets it again.
        /// </summary>
        [NonSerialized]
        private bool _dataSourceDirty = true;
        [NonSerialized]
        private IDataSource _dataSource = null;

        /// <summary>
        /// While connected, returns the cached transactional data source, rebuilding it through
        /// GetDataSource when it is marked dirty. While disconnected, defers to the base.
        /// </summary>
        public override IDataSource DataSource
        {
            get
            {
                if (this.IsConnected)
                {
                    if (_dataSourceDirty)
                    {
                        IDataSource newDataSource = GetDataSource(_dataSource);
                        // When the rebuild yields a different object, the old endpoint is removed
                        // from SourceFactory before being replaced.
                        if (_dataSource is INetworkEndpoint && !object.ReferenceEquals(newDataSource, _dataSource))
                            SourceFactory.Instance.RemoveEndpoint(_dataSource as INetworkEndpoint);
                        _dataSource = newDataSource;
                    }

                    return _dataSource;
                }
                else
                {
                    return base.DataSource;
                }
            }
        }

        /// <summary>
        /// Locates the data source named by the session's configuration parameters. It starts from
        /// this system's address and a default port, lets parameters under ParentKey "datasource"
        /// with SubKey "ipaddress" or "port" override them (compared case-insensitively), and asks
        /// SystemFactory for an ITransactionalDataSource there. If that finds nothing, it retries
        /// at this system's own address. Returns null without a session, on an empty address, or on
        /// any exception.
        /// </summary>
        private IDataSource GetDataSource(IDataSource oldDataSource)
        {
            // Cleared before the lookup, so even a null or failed result is kept until OnClose
            // marks the source dirty again.
            _dataSourceDirty = false;
            
            IDataSource retSource = null;
            if (_dsServersSystem != null)
            {
                try
                {
                    string IPAddress = this.IPAddress;
                    string port = "18776";
                    

                    // Restarting the session and reading its parameters both happen under the
                    // session object's lock, the same lock OnOpen takes.
                    lock (_dsServersSystem)
                    {
                        if (!_dsServersSystem.IsConnected)
                        {
                            _dsServersSystem.StartSession(true);
                        }

                        if (_dsServersSystem.IsConnected && _dsServersSystem.ConfigurationParameters.Count > 0)
                        {
                            foreach (dsConfigParm configVal in _dsServersSystem.ConfigurationParameters)
                            {
                                if (configVal.ParentKey.ToLower() == "datasource")
                                {
                                    if (configVal.SubKey.ToLower() == "ipaddress")
                                    {
                                        IPAddress = configVal.Value;
                                    }

                                    if (configVal.SubKey.ToLower() == "port")
                                    {
                                        port = configVal.Value;
                                    }
                                }     // if (configVal.ParentKey.ToLower() == "datasource")
                            }         // foreach (dsConfigParm configVal in _dsServersSystem.ConfigurationParameters)
                        }             // if (_dsServersSystem.IsConnected)

                    }   // close lock(_dsServersSystem)

                    // A parameter that sets the address to an empty string turns the data source
                    // off: the method returns null.
                    if (IPAddress == "") { return null; }

                    if (IPAddress.ToLower() == "localhost" || IPAddress == "127.0.0.1")
                    {
                        IPAddress = this.IPAddress;
                    }

                    // A non-numeric port makes Convert.ToInt32 throw. The catch below records the
                    // message in LastError and the method returns null.
                    retSource = SystemFactory.FindSystem<ITransactionalDataSource>(IPAddress, Convert.ToInt32(port));

                    //if it's still null try the recorder ip address itself
                    if (retSource == null && IPAddress != this.IPAddress)
                    {
                        retSource = SystemFactory.FindSystem<ITransactionalDataSource>(this.IPAddress, Convert.ToInt32(port));
                    }
                }
                catch (Exception ex)
                {
                    
                    LastError = ex.Message;
                    
                }
            }

            return retSource;
        }

        /// <summary>
        /// Cache of camera groups, filled on the first connected read of Groups and not cleared
        /// anywhere in this class.
        /// </summary>
        private IList <RenderGroup> _groups = null;

        public override IList <RenderGroup> Groups
        {
            get
            {
                if (this.IsConnected)
                { return _groups ?? (_groups = GetRenderGroups()); }
                else { return base.Groups; }              
            }
        }

        /// <summary>
        /// Converts each session camera group into a RenderGroup. It first adds one item per
        /// resolvable camera, paired with the camera's associated audio channel, then one item per
        /// group audio channel not already paired, then picks a grid layout sized to the item
        /// count. Cameras or channels whose recorder or stream can't be found are dropped.
        /// </summary>
        private IList<RenderGroup> GetRenderGroups()
        {
            lock (this)
            {
                List<RenderGroup> renderGroups = new List<RenderGroup>();

                if (_dsServersSystem != null)
                {
                    
                    foreach (dsCameraGroup group in _dsServersSystem.CameraGroups)
                    {
                        RenderGroup renderGroup = new RenderGroup();

                        renderGroup.Name = group.GroupName;
                        //Make a list of audio channels
                        List <dsAudioChannelInGroup> audioChannelInGroupList = new List<dsAudioChannelInGroup>();
                        //Add all the channels to the list
                        foreach (dsAudioChannelInGroup audioConfig in group.AudioChannels())
                        {
                            // Null entries and duplicates, as judged by Contains, are dropped.
                            if (audioConfig != null && !audioChannelInGroupList.Contains(audioConfig))
                            {
                                audioChannelInGroupList.Add(audioConfig);
                            }
                        }

                        // Running item key. Items are numbered 0, 1, 2 and so on, in the order
                        // cameras and then standalone audio channels are added.
                        int count = 0;
                        

                        //Here are the Video Streams
                        foreach (dsZoneCameraData zoneCamera in group.MyCamerasWithIP())
                        {
                            //some of the Camera Devices are not registered - skip them
                            dsServers.dsComputer comp = _dsServersSystem.Computers.GetComputerByName(zoneCamera.ComputerName);
                            // Looks up the recorder by the computer's address, which GetRecorders
                            // may have replaced with this system's address. When no computer has
                            // that name, the zone's ComputerName itself is tried as an address.
                            IRecorder rec = this.Recorders.FindByIPAddress(comp != null ? comp.TCPIPAddress : zoneCamera.ComputerName);
                            if (rec != null)
                            {
                                // Cameras are matched by zero-based input number on that recorder.
                                IStream cam = rec.Cameras.FindByNumber(zoneCamera.InputNumberZeroBased);
                                IAudioChannel audioSource = null;
                                if (cam is ICamera)
                                {
                                    ICamera camera = cam as ICamera;
                                    audioSource = camera.AssociatedAudioChannel;

                                    #region remove Audio Channel in Group because Camera is associated with audio
                                    if (audioSource != null)
                                    {
                                        // A group audio channel with the camera's own channel
                                        // number and server address is removed, so it isn't added
                                        // a second time as a standalone item. The break right
                                        // after Remove ends the loop before the enumerator is used
                                        // again.
                                        foreach (dsAudioChannelInGroup audioConfig in audioChannelInGroupList)
                                        {
                                            if (audioConfig.ChannelNumber == audioSource.Number && audioConfig.AudioServerIP == ((INetworkEndpoint)audioSource.Source).IPAddress)
                                            {
                                                audioChannelInGroupList.Remove(audioConfig);
                                                break;
                                            }
                                        }
                                    }
                                    #endregion
                                } // close if (cam is ICamera)


                                // A stream found by number that isn't an ICamera is still added,
                                // just without audio pairing.
                                if (cam != null)
                                {
                                    StreamCollection streams = new StreamCollection();
                                    streams.Add(cam);
                                    if(audioSource != null)
                                        streams.Add(audioSource);
                                    renderGroup.Items.Add(count, new RenderGroupItem(streams, null));
                                    count++;
                                }
                            }
                        } // close foreach (dsZoneCameraData zoneCamera in group.MyCamerasWithIP())


                        //Hear are the Audio Streams ( no video stream associated ).
                        foreach (dsAudioChannelInGroup audioSource in audioChannelInGroupList)
                        {
                            // Standalone channels are resolved by the audio server's address
                            // first, then by channel number.
                            IRecorder rec = this.Recorders.FindByIPAddress(audioSource.AudioServerIP);
                            if (rec != null)
                            {
                                //find the audio source by id
                                IAudioChannel audioChannel = rec.AudioChannels.FindByNumber(audioSource.ChannelNumber);
                                if (audioChannel != null)
                                {
                                    renderGroup.Items.Add(count, new RenderGroupItem((IStream)audioChannel, null));
                                    count++;
                                }
                            }
                        }

                        //set the layout
                        if (renderGroup.Items.Count == 1)
                            renderGroup.Layout = LayoutFormat._1x1;
                        else if (renderGroup.Items.Count <= 4)
                            renderGroup.Layout = LayoutFormat._2x2;
                        else if (renderGroup.Items.Count <= 9)
                            renderGroup.Layout = LayoutFormat._3x3;
                        else if (renderGroup.Items.Count <= 16)
                            renderGroup.Layout = LayoutFormat._4x4;
                        else if (renderGroup.Items.Count <= 25)
                            renderGroup.Layout = LayoutFormat._5x5;
                        else
                            renderGroup.Layout = LayoutFormat._6x6;

                        // Layout now holds the smallest square grid that fits the items: 1 item
                        // gives 1x1, 2 to 4 give 2x2, 5 to 9 give 3x3, and more than 25 give 6x6.
                        // An empty group gets 2x2, since 0 is not 1 but is at most 4.
                        renderGroups.Add(renderGroup);

                        
                    }
                } // close if (_dsServersSystem != null)

                
                return renderGroups;
            }
        }

        /// <summary>
        /// Builds the user's rights from the session's database role memberships. Each role whose
        /// member name equals this user (case-insensitive, current culture) becomes a right named
        /// after the role, created with two true flags. Restarts the session if needed; on an
        /// error, LastError is set and whatever was collected so far is returned.
        /// </summary>
        protected override UserRightCollection GetUserRights()
        {
            UserRightCollection userRights;
           
            lock (this)
            {
                userRights = new UserRightCollection();

                try
                {
                    if (_dsServersSystem != null)
                    {
                        if (!_dsServersSystem.IsConnected)
                        {
                            _dsServersSystem.StartSession(true);
                        }

                        if (_dsServersSystem.IsConnected)
                        {
                            foreach (dsUserRightDBRole userRight in _dsServersSystem.MemberDbRoles)
                            {
                                if (userRight.MemberName.Equals(this.Username, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // HasUserRight looks rights up by the display strings from
                                    // GetUserRightString, so role names must match those strings,
                                    // for example "PTZ User".
                                    userRights.Add(new UserRight(userRight.DbRole, true, true));
                                }
                            }
                        }
                    }
                } catch (Exception ex)
                {
                    LastError = ex.Message;
                }
            }
            return userRights;
        }

        /// <summary>
        /// Cached like _groups: built on the first connected read and never cleared in this class.
        /// AddConfigParam and UpdateConfigParam don't touch this cache.
        /// </summary>
        private ConfigParamCollection _configParams = null;
        public override ConfigParamCollection ConfigParams 
        {

            get
            {
                if (this.IsConnected)
                {
                    return _configParams ?? (_configParams = GetConfigParams());
                }
                else 
                { return base.ConfigParams; }
            }       
        }

        /// <summary>
        /// Refreshes the session's parameter list from the server with GetData, then copies each
        /// dsConfigParm row into a ConfigParam bound to this system; rows of other types are
        /// skipped. Without a session the collection is empty.
        /// </summary>
        private ConfigParamCollection GetConfigParams()
        {
            ConfigParamCollection configParams;

            lock (this)
            {
                configParams = new ConfigParamCollection(this);

                if (_dsServersSystem != null)
                {
                    _dsServersSystem.ConfigurationParameters.GetData();
                    foreach (object aRow in _dsServersSystem.ConfigurationParameters)
                    {
                        if (aRow is dsConfigParm)
                        {
                            dsConfigParm param = aRow as dsConfigParm;
                            configParams.Add(new ConfigParam(param.ParentKey,
                                                            param.SubKey,
                                                            param.Value,
                                                            param.Hidden,
                                                            param.Description,
                                                            param.UserUpdate,
                                                            param.UserDelete));
                        } // if (aRow is dsConfigParm)
                    }     // foreach (object aRow in _dsServersSystem.ConfigurationParameters)
                }
            }

            return configParams;
        }

        /// <summary>
        /// Forwards to the session's parameter list. Without a session it does nothing and reports
        /// nothing.
        /// </summary>
        internal void AddConfigParam(string parentKey, string subKey, string value, bool hidden, string description, bool userUpdate, bool userDelete)
        {
            lock (this)
            {
                if (_dsServersSystem != null)
                {
                    _dsServersSystem.ConfigurationParameters.AddParamater(parentKey, subKey, value, hidden, description, userUpdate, userDelete);
                }
            }
        }

        /// <summary>
        /// Same pattern as AddConfigParam: updates the value for parentKey and subKey through the
        /// session, or does nothing without one.
        /// </summary>
        internal void UpdateConfigParam(string parentKey, string subKey, string value)
        {
            lock (this)
            {
                if (_dsServersSystem != null)
                {
                    _dsServersSystem.ConfigurationParameters.UpdateParamater(parentKey, subKey, value);
                }
            }
        }


        #region Recorded Video Playback

        /// <summary>
        /// Asks the session for archived video between two times for up to 16 cameras, identified
        /// by name. Databases that pass the check against 2.0.0 get all 16 slots; older ones get
        /// the first nine through the fixed-argument call. Each archive becomes a
        /// RecordedVideoBlock over the full camera collection, and without a session the result is
        /// an empty array.
        /// </summary>
        public override RecordedVideoBlock[] GetRecordedHistory(DateTime timeStart, DateTime timeEnd, CameraCollection cameras, int blkGranularitySecs = 0)
        {
            List<RecordedVideoBlock> blocks = new List<RecordedVideoBlock>();
            dsVideoArchives results = null;

            // Both times use the yyyy-MM-dd HH:mm:ss pattern with a 24-hour clock, independent of
            // the client's culture.
            var startTime = timeStart.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            var endTime = timeEnd.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);

            if (cameras.Count > 16)
                throw new ArgumentOutOfRangeException("DigitalSENTRY supports a max of 16 cameras in this call");

            // Names keep the collection's order. With three cameras, the list becomes three names
            // followed by thirteen empty strings below.
            List<string> cams = new List<string>();
            foreach (ICamera cam in cameras)
            {
                cams.Add(cam.Name);
            }

            // pad the array so it has 16 elements for DS 2007
            while (cams.Count < 16)
            {
                cams.Add("");
            }

            lock (this)
            {
                if (_dsServersSystem != null)
                {
                    string minVersion = "2.0.0";
                    // The minimum version is passed by reference to the session's database info,
                    // which answers the check.
                    if (DatabaseVersionCheck(minVersion))
                    {
                        results = _dsServersSystem.GetVideoFiles2(startTime, endTime, cams.ToArray());
                    }
                    else
                    {
                        if (cameras.Count > 9)
                            throw new ArgumentOutOfRangeException("DigitalSENTRY versions earlier than 2.0 support a max of 8 cameras in this call");

                        // pad the array so it has 9 elements for DS pre-2.0
                        while(cams.Count < 9)
                        {
                            cams.Add("");
                        }
                        // cams was already padded to 16 entries, so the loop above adds nothing.
                        // The first nine entries are passed one per argument.
                        results = _dsServersSystem.GetVideoFiles(startTime, endTime, cams[0], cams[1], cams[2], cams[3], cams[4], cams[5], cams[6], cams[7], cams[8]);
                    }
                    
                    // results stays null only when there is no session, and that path never
                    // reaches this loop.
                    foreach (dsVideoArchive result in results)
                    {
                        blocks.Add(new RecordedVideoBlock(result, cameras));
                    }
                }
            }

            return blocks.ToArray();
        }

        /// <summary>
        /// Splits an archive block into runs of continuous frames per camera when it holds too few
        /// images. Each camera is expected to contribute its frame rate × 60 × 15 frames minus five
        /// seconds' worth, and the sum is cut to 85%. If the block falls short, each camera's
        /// archive is searched and its sample times are scanned for gaps of at least gapInSeconds.
        /// </summary>
        private RecordedVideoBlock[] GetRecordedBlockGaps(RecordedVideoBlock block, int gapInSeconds)
        {
            List<RecordedVideoBlock> gapsAndOverlaps = new List<RecordedVideoBlock>();

            // calculate the expected number of frames in the block first so we can determine if there are gaps
            int expectedImages = 0;
            foreach (ICamera camera in block.Cameras)
            {
                ICameraDetails details = camera as ICameraDetails;
                int fr = details.FrameRate;

                // using actual framerate will give us a number that is really high and the gaps detector may not catch it
                // since the hard drive is way slower than the cameras or the CPU can handle. Instead, go with the slower
                // 15fps and call a possible gap whenever there are at least 5 seconds worth of missing frames for a cam.
                int imageCheck = (fr * 60) * 15;    // real total for 15 mins
                // Example: one camera at 15 fps expects 15×60×15 = 13500, minus 75 gives 13425.
                // Two such cameras sum to 26850, and 85% truncates to 22822, the threshold
                // TotalImageCount is compared with.
                imageCheck -= fr * 5;               // minus 5 sec
                expectedImages += imageCheck;
            }

            // instead, we're shooting for 85% of the expected images
            expectedImages = (int)(expectedImages * 0.85);

            // A block at or above the threshold returns an empty array without any search.
            if (block.TotalImageCount < expectedImages)
            {
                // Example: 20000 images received against 22822 expected traces 100 − 2000000/22822
                // = 100 − 87 = 13% missing.
                System.Diagnostics.Trace.WriteLine("Expected: " + expectedImages + "\tReceived: " + block.TotalImageCount + "\t(" + (100 - ((block.TotalImageCount * 100) / expectedImages)) + "% missing)");


                foreach (ICamera camera in block.Cameras)
                {

                    using (Search archiveSearch = new Search())
                    {
                        archiveSearch.TimeStart = block.TimeStart;
                        archiveSearch.TimeEnd = block.TimeEnd;
                        archiveSearch.InputStreams.Add(camera);
                        archiveSearch.PerformSearch();

                        // Only the first output stream of each camera's search is examined.
                        var videoStream = (Stream)archiveSearch.OutputStreams.FirstOrDefault();
                        if (videoStream != null)
                        {
                            IntegralBaseSampleProvider.IIntegralSampleProvider2 uncompressed = null;
                            try
                            {
                                // The provider must expose IIntegralSampleProvider2 so per-sample
                                // times can be read. The finally disposes it whether or not
                                // reading succeeds.
                                uncompressed = videoStream.CreateProvider(null) as IntegralBaseSampleProvider.IIntegralSampleProvider2;
                                Array t, v;
                                // t holds sample times as FILETIME values in a long array,
                                // converted with FromFileTimeUtc.
                                uncompressed.GetSampleDetails(out t, out v);
                                if (t.Length > 0)
                                {
                                    long[] imageTimes = t as long[];

                                    DateTime blockStart = DateTime.FromFileTimeUtc(imageTimes[0]);

                                    for (int i = 0; i < t.Length - 1; i++)
                                    {
                                        DateTime imageTime = DateTime.FromFileTimeUtc(imageTimes[i]);
                                        DateTime imageTimeNext = DateTime.FromFileTimeUtc(imageTimes[i + 1]);
                                        TimeSpan diff = imageTimeNext - imageTime;
                                        // Each gap closes a run at the frame before the gap, and
                                        // the final pair always closes the current run. Example:
                                        // samples at 0, 1, 2, 10 and 11 s with gapInSeconds 5 give
                                        // a run from 0 to 2 s at i = 2 and a run from 10 to 10 s
                                        // at i = 3.
                                        if (diff.TotalSeconds >= gapInSeconds || i == t.Length - 2)
                                        {
                                            RecordedVideoBlock block2 = new RecordedVideoBlock() { };
                                            block2.Cameras.Add(camera);
                                            block2.TimeStart = blockStart;
                                            block2.TimeEnd = imageTime;
                                            blockStart = imageTimeNext;
                                            gapsAndOverlaps.Add(block2);
                                        }
                                    } // for (int i = 0; i < t.Length - 1; i++)
                                }
                            }
                            finally
                            {
                                IDisposable disposableProvider = uncompressed as IDisposable;
                                if (disposableProvider != null)
                                {
                                    disposableProvider.Dispose();
                                }
                            }
                        }

                    } // using (Search archiveSearch = new Search()) (for each camera in the block)
                }

            } // if (block.TotalImageCount < expectedImages)


            return gapsAndOverlaps.ToArray();

        }

        #endregion

        /// <summary>
        /// Delegates to the session's database info, so it needs an open session.
        /// </summary>
        internal bool DatabaseVersionCheck(string version)
        {
            return _dsServersSystem.DatabaseInfo.DatabaseVersionCheck(ref version);
        }

        /// <summary>
        /// Maps a role's display name to UserRightList, the inverse of GetUserRightString for every
        /// listed case. An unlisted name first breaks into an attached debugger, is then tried as
        /// an exact, case-sensitive enum member name, and otherwise maps to __UNKNOWN.
        /// </summary>
        internal static UserRightList GetUserRightList(string Name)
        {
            switch (Name)
            {
                case "Alarm Activity":
                    {
                        return UserRightList.AlarmActivity;
                    }
                case "Alarm Clearer":
                    {
                        return UserRightList.AlarmClearer;
                    }
                case "Analog Output User":
                    {
                        return UserRightList.AnalogOutputUser;
                    }
                case "Application Exit":
                    {
                        return UserRightList.ApplicationExit;
                    }
                case "Audio Monitor":
                    {
                        return UserRightList.AudioMonitor;
                    }
                case "Change Colors":
                    {
                        return UserRightList.ChangeColors;
                    }
                case "Change Password":
                    {
                        return UserRightList.ChangePassword;
                    }

                case "Configuration Manager":
                    {
                        return UserRightList.ConfigManager;
                    }
                case "Configuration Viewer":
                    {
                        return UserRightList.ConfigViewer;
                    }
                case "Critical Messages":
                    {
                        return UserRightList.CriticalMessage;
                    }
                case "Database Admin":
                    {
                        return UserRightList.DatabaseAdmin;
                    }
                case "Delete Computer":
                    {
                        return UserRightList.DeleteComputer;
                    }
                case "Disable System Messages":
                    {
                        return UserRightList.DisableErrorMonitor;
                    }
                case "Disable Event Monitor":
                    {
                        return UserRightList.DisableEventMonitor;
                    }
                case "Error Viewer":
                    {
                        return UserRightList.ErrorViewer;
                    }
                case "Event Viewer":
                    {
                        return UserRightList.EventViewer;
                    }
                case "Export User":
                    {
                        return UserRightList.ExportUser;
                    }
                case "Informational Messages":
                    {
                        return UserRightList.InformationalMessage;
                    }
                case "Live Video":
                    {
                        return UserRightList.LiveVideo;
                    }
                case "Manual Record":
                    {
                        return UserRightList.ManualRecord;
                    }
                case "No Configuration":
                    {
                        return UserRightList.NoConfig;
                    }
                case "Print User":
                    {
                        return UserRightList.PrintUser;
                    }
                case "PTZ User":
                    {
                        return UserRightList.PTZUser;
                    }
                case "Recorded Video Viewer":
                    {
                        return UserRightList.RecordedVideoViewer;
                    }
                case "Reports in Client":
                    {
                        return UserRightList.ReportsInClient;
                    }
                case "User Administrator":
                    {
                        return UserRightList.UserAdmin;
                    }
                case "Warning Messages":
                    {
                        return UserRightList.WarningMessage;
                    }
                case "Zone Administrator":
                    {
                        return UserRightList.ZoneAdmin;
                    }
                case "Unknown":
                    {
                        return UserRightList.__UNKNOWN;
                    }
                case "PTZ Admin":
                    {
                        return UserRightList.PTZAdmin;
                    }
                default:
                    {
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Trace.TraceWarning("You forgot to add the string conversion for {0} you idiot.", Name);
                            System.Diagnostics.Debugger.Break();
                        }

                        // are they the same ???
                        if (Enum.IsDefined(typeof(UserRightList), Name))
                        {
                            // Example: "ConfigManager" isn't a case label but is a member name, so
                            // it parses to ConfigManager. "configmanager" fails IsDefined and ends
                            // as __UNKNOWN.
                            return (UserRightList)Enum.Parse(typeof(UserRightList), Name);
                        }

                        break;
                    }
            }
            return UserRightList.__UNKNOWN;
        }

        /// <summary>
        /// Gives the display string used as the right's name in UserRightCollection. A member
        /// without a case breaks into an attached debugger and falls back to ToString, which
        /// returns the member name or, for an undefined value, its number.
        /// </summary>
        internal static string GetUserRightString(UserRightList r)
        {
            switch (r)
            {
                case UserRightList.AlarmActivity:
                    {
                        return "Alarm Activity";
                    }
                case UserRightList.AlarmClearer:
                    {
                        return "Alarm Clearer";
                    }
                case UserRightList.AnalogOutputUser:
                    {
                        return "Analog Output User";
                    }
                case UserRightList.ApplicationExit:
                    {
                        return "Application Exit";
                    }
                case UserRightList.AudioMonitor:
                    {
                        return "Audio Monitor";
                    }
                case UserRightList.ChangeColors:
                    {
                        return "Change Colors";
                    }
                case UserRightList.ChangePassword:
                    {
                        return "Change Password";
                    }
                case UserRightList.ConfigManager:
                    {
                        return "Configuration Manager";
                    }
                case UserRightList.ConfigViewer:
                    {
                        return "Configuration Viewer";
                    }
                case UserRightList.CriticalMessage:
                    {
                        return "Critical Messages";
                    }
                case UserRightList.DatabaseAdmin:
                    {
                        return "Database Admin";
                    }
                case UserRightList.DeleteComputer:
                    {
                        return "Delete Computer";
                    }
                case UserRightList.DisableErrorMonitor:
                    {
                        return "Disable System Messages";
                    }
                case UserRightList.DisableEventMonitor:
                    {
                        return "Disable Event Monitor";
                    }
                case UserRightList.ErrorViewer:
                    {
                        return "Error Viewer";
                    }
                case UserRightList.EventViewer:
                    {
                        return "Event Viewer";
                    }
                case UserRightList.ExportUser:
                    {
                        return "Export User";
                    }
                case UserRightList.InformationalMessage:
                    {
                        return "Informational Messages";
                    }
                case UserRightList.LiveVideo:
                    {
                        return "Live Video";
                    }
                case UserRightList.ManualRecord:
                    {
                        return "Manual Record";
                    }
                case UserRightList.NoConfig:
                    {
                        return "No Configuration";
                    }
                case UserRightList.PrintUser:
                    {
                        return "Print User";
                    }
                case UserRightList.PTZUser:
                    {
                        return "PTZ User";
                    }
                case UserRightList.RecordedVideoViewer:
                    {
                        return "Recorded Video Viewer";
                    }
                case UserRightList.ReportsInClient:
                    {
                        return "Reports in Client";
                    }
                case UserRightList.UserAdmin:
                    {
                        return "User Administrator";
                    }
                case UserRightList.WarningMessage:
                    {
                        return "Warning Messages";
                    }
                case UserRightList.ZoneAdmin:
                    {
                        return "Zone Administrator";
                    }
                case UserRightList.__UNKNOWN:
                    {
                        return "Unknown";
                    }
                case UserRightList.PTZAdmin:
                    {
                        return "PTZ Admin";
                    }
                default:
                    {
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Trace.TraceWarning("You forgot to add the string conversion for {0} you idiot.", r);
                            System.Diagnostics.Debugger.Break();
                        }

                        break;
                    }
            }
            return r.ToString();
        }


        /// <summary>
        /// Looks the right up by its display string. A null or empty collection, or a missing
        /// right, gives false.
        /// </summary>
        internal override bool HasUserRight(UserRightList r)
        {
            UserRightCollection rightcoll = this.UserRights;
            if (rightcoll != null && rightcoll.Count > 0)
            {
                string rightStr = GetUserRightString(r);
                if (rightcoll.Exists(rightStr))
                {
                    return rightcoll.FindByName(rightStr).Enabled;
                }
            }

            return false; // matches default returned by UserRights indexer
        }

        #region OSD Functions

        /// <summary>
        /// Writes a camera's overlay settings to the server. Each descriptor becomes one
        /// dsCameraOSDSettingsNew row, with colors as ARGB integers, three visibility flags, and a
        /// null font name stored as the text "null". Nothing is sent when the camera id can't be
        /// resolved or the session can't be reconnected; exceptions go to LastError and the trace.
        /// </summary>
        internal void SaveCameraOSDSettings(RViewCamera camera, VideoOSDSettings settings)
        {
            lock (this)
            {
                try
                {
                    int cameraId = GetCameraId(camera);
                    // GetCameraId returns -1 without a session, so a positive id also means
                    // _dsServersSystem was set when the id was resolved.
                    if (cameraId > 0)
                    {
                        dsCameraOSDSettings dsSettings = new dsCameraOSDSettings();
                        foreach (VideoOverlayDescriptor overlay in settings)
                        {
                            dsCameraOSDSettingsNew newSetting = new dsCameraOSDSettingsNew();
                            newSetting.CameraId = cameraId;
                            newSetting.VideoOverlayItem = (int)overlay.Item;
                            newSetting.PositionX = overlay.Position.X;
                            newSetting.PositionY = overlay.Position.Y;
                            newSetting.PositionFormat = overlay.PositionFormat;
                            // Colors and Visible index 0, 1 and 2 as text, background and shadow,
                            // the same order GetCameraOSDSettings reads them back in.
                            newSetting.ColorText = overlay.Colors[0].ToArgb();
                            newSetting.ColorBackground = overlay.Colors[1].ToArgb();
                            newSetting.ColorShadow = overlay.Colors[2].ToArgb();
                            if (overlay.FontName == null)
                                newSetting.FontName = "null";
                            else
                                newSetting.FontName = overlay.FontName;
                            newSetting.FontHeight = overlay.FontHeight;
                            newSetting.SetVisible(overlay.Visible[0], overlay.Visible[1], overlay.Visible[2]);
                            newSetting.Enabled = overlay.Enabled;
                            dsSettings.AddNewOSDSettings(newSetting);
                        }
                        if (!_dsServersSystem.IsConnected)
                        {
                            _dsServersSystem.StartSession(true);
                        }
                        if (_dsServersSystem.IsConnected)
                        { _dsServersSystem.SaveCameraOSDSettings(dsSettings, "127.0.0.1"); }

                    }
                }
                catch (Exception ex)
                {
                    LastError = ex.Message;
                    System.Diagnostics.Trace.WriteLine("SaveCameraOSDSettings exception: " + ex.Message.ToString());
                }
            }

        }

        /// <summary>
        /// Reads a camera's overlay settings. Returns an empty collection for a null camera, an
        /// unresolved id, a failed fetch, or a result not loaded from the database. With the newer
        /// stored procedure, each row becomes a descriptor keyed by its item; otherwise three fixed
        /// overlays (local date, local time, camera name) are built from the older per-field
        /// values.
        /// </summary>
        internal VideoOSDSettings GetCameraOSDSettings(RViewCamera camera)
        {
            lock (this)
            {
                VideoOSDSettings settings = new VideoOSDSettings();

                if (camera == null) { return settings; }

                try
                {
                    int cameraId = GetCameraId(camera);
                    if (cameraId <= 0) { return settings; }

                    if (_dsServersSystem != null)
                    {
                        if (!_dsServersSystem.IsConnected)
                        {
                            _dsServersSystem.StartSession(true);
                        }

                        if (_dsServersSystem.IsConnected)
                        {
                            dsCameraOSDSettings newSettings = null;

                            try
                            {
                                // The inner catch returns the still-empty settings straight away.
                                newSettings = _dsServersSystem.GetCameraOSDSettings(cameraId);
                            }
                            catch (Exception ex)
                            {
                                LastError = ex.Message;
                                System.Diagnostics.Trace.WriteLine("  dsServers.dsCameraOSDSettings failed: " + ex.Message);
                                return settings;
                            }

                            //if the user connected to a new version of DS the new settings will be returned
                            if (newSettings.DataSetFromDatabase)
                            { // stored procedures existed in database
                                if (newSettings.sp_GetCameraOSDSettingsExists)
                                { // this stored procedures existed in database
                                    foreach (dsCameraOSDSettingsNew newSetting in newSettings)
                                    {
                                        VideoOverlayItems item = (VideoOverlayItems) newSetting.VideoOverlayItem;
                                        VideoOverlayDescriptor overlay = new VideoOverlayDescriptor(item);
                                        int newPosX = newSetting.PositionX;
                                        int newPosY = newSetting.PositionY;
                                        overlay.Position = new Point(newPosX, newPosY);
                                        overlay.PositionFormat = newSetting.PositionFormat;
                                        overlay.Colors[0] = Color.FromArgb(newSetting.ColorText);
                                        overlay.Colors[1] = Color.FromArgb(newSetting.ColorBackground);
                                        overlay.Colors[2] = Color.FromArgb(newSetting.ColorShadow);
                                        overlay.FontName = newSetting.FontName;
                                        overlay.FontHeight = newSetting.FontHeight;
                                        overlay.Visible[0] = newSetting.VisibleText;
                                        overlay.Visible[1] = newSetting.VisibleBackground;
                                        overlay.Visible[2] = newSetting.VisibleShadow;
                                        overlay.Enabled = newSetting.Enabled;
                                        // A later row for the same item replaces an earlier one.
                                        settings[item] = overlay;
                                    }
                                }
                                else
                                {// this stored procedures not existed in database
                                    VideoOverlayDescriptor dateOverlay = new VideoOverlayDescriptor(VideoOverlayItems.FrameDateLocal);
                                    VideoOverlayDescriptor timeOverlay = new VideoOverlayDescriptor(VideoOverlayItems.FrameTimeLocal);
                                    VideoOverlayDescriptor textOverlay = new VideoOverlayDescriptor(VideoOverlayItems.CameraName);                                
                                    dateOverlay.Enabled = true;
                                    dateOverlay.Position = new Point(37, 0);
                                    timeOverlay.Enabled = true;
                                    timeOverlay.Position = new Point(70, 0);
                                    textOverlay.Enabled = true;
                                    textOverlay.Position = new Point(0, 0);
                                    // Older X values are scaled by 100/27 with integer division,
                                    // and Y values are kept as they are; non-positive values
                                    // become 0. Example: TimeDisplayX 54 gives 200, TimeDisplayX
                                    // 10 gives 37 (1000/27 = 37.03), and TimeDisplayY 12 stays 12.
                                    int intX = 0;
                                    int intY = 0;


                                    //add the time and date settings translating them to an [X,Y] point
                                    if (newSettings.TimeDisplayX > 0)
                                        intX = (newSettings.TimeDisplayX * 100) / 27;
                                    else
                                        intX = 0;

                                    if (newSettings.TimeDisplayY > 0)
                                        intY = (newSettings.TimeDisplayY * 100) / 100;
                                    else
                                        intY = 0;

                                    
                                    //add the time and date settings translating them to an [X,Y] point
                                    timeOverlay.Position = new Point(intX, intY);
                                    timeOverlay.Enabled = newSettings.TimeDisplayOn;

                                    //add the time and date settings translating them to an [X,Y] point
                                    if (newSettings.DateDisplayX > 0)
                                        intX = (newSettings.DateDisplayX * 100) / 27;
                                    else
                                        intX = 0;

                                    if (newSettings.DateDisplayY > 0)
                                        intY = (newSettings.DateDisplayY * 100) / 100;
                                    else
                                        intY = 0;

                                    dateOverlay.Position = new Point(intX, intY);
                                    dateOverlay.Enabled = newSettings.DateDisplayOn;


                                    //add the time and date settings translating them to an [X,Y] point
                                    if (newSettings.TextDisplayX > 0)
                                        intX = (newSettings.TextDisplayX * 100) / 27;
                                    else
                                        intX = 0;

                                    if (newSettings.TextDisplayY > 0)
                                        intY = (newSettings.TextDisplayY * 100) / 100;
                                    else
                                        intY = 0;

                                    //settings to an [X,Y] point
                                    textOverlay.Position = new Point(intX, intY);
                                    textOverlay.Enabled = newSettings.TextDisplayOn;


                                    // The three overlays replace whatever entries the collection
                                    // held for these items.
                                    settings[VideoOverlayItems.FrameDateLocal] = dateOverlay;
                                    settings[VideoOverlayItems.FrameTimeLocal] = timeOverlay;
                                    settings[VideoOverlayItems.CameraName] = textOverlay;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LastError = ex.Message;
                    System.Diagnostics.Trace.WriteLine("  GetCameraOSDSettings failed: " + ex.Message);
                }
                return settings;
            }
        }       

        #endregion

        /// <summary>
        /// Returns the camera capacity of the recorder's computer as the sum of MaxVideoInputs over
        /// its capture-enabled devices. Without a session or computer list it defers to the
        /// recorder's own value; a recorder whose address matches no computer gets 0. Example:
        /// capture devices of 16 and 8 inputs plus a non-capture device of 4 give 24.
        /// </summary>
        internal int MaxSupportedCameras(RViewSource recorder)
        {
            int maxCameras = 0;

            lock (this)
            {
                if (_dsServersSystem == null || _dsServersSystem.Computers == null)
                    return recorder.RviewMaxSupportedCameras;

                foreach (dsServers.dsComputer computer in _dsServersSystem.Computers)
                {
                    // Matched by address. GetRecorders may have replaced the stored address with
                    // this system's address, which is also the address such a recorder was created
                    // with.
                    if (computer.TCPIPAddress == recorder.IPAddress)
                    {
                        foreach (dsServers.dsVideoInputDevice vidInputDevice in computer.VideoInputDevices)
                        {
                            if (vidInputDevice.UsedForCapture)
                            {
                                maxCameras += vidInputDevice.MaxVideoInputs;
                            }
                        }
                        break;
                    }
                }
            }

            return maxCameras;           
        }

        /// <summary>
        /// Builds the recorder's camera list in two passes: analog cameras from ActiveCameras, then
        /// active IP cameras after RefreshIPCameras. A camera belongs to the recorder when its
        /// computer address equals the recorder's address, and every camera belongs when the
        /// recorder's address is empty. PTZ data is set only for users holding a PTZ right, and a
        /// PTZ failure is logged without dropping the camera.
        /// </summary>
        internal CameraCollection GetCameras(RViewSource pVideoRecorder)
        {
            CameraCollection cameras = new CameraCollection();

            lock (this)
            {
                if (_dsServersSystem == null)
                    return cameras;

                if (_dsServersSystem.ActiveCameras.Count > 0)
                {
                    foreach (dsActiveCamera aCamera in _dsServersSystem.ActiveCameras)
                    {
                        bool isValidCamera = false;

                        // SHOULD WE Create Cameras with no Recorder IP Address?
                        // PROBABLY NOT, JUST ONES THAT MATCH THE RECORDER
                        if (pVideoRecorder.IPAddress == "")
                        {
                            isValidCamera = true;
                        }

                        if (aCamera.TCPIPAddress == pVideoRecorder.IPAddress)
                        {
                            isValidCamera = true;
                        }

                        if (isValidCamera)
                        {
                            RViewCamera newCamera = new RViewCamera(pVideoRecorder,
                                                                        aCamera.CameraName,
                                                                        (int)aCamera.InputNumOnVAU_ZeroBased);

                            PopulateAnalogCameraInfo(ref newCamera, aCamera);

                            try
                            {
                                //set ptz capabilities
                                if (HasUserRight(UserRightList.PTZAdmin) || HasUserRight(UserRightList.PTZUser))
                                {
                                    if (aCamera.PTZCamera)
                                    {
                                        // The third argument tells the camera whether the user
                                        // also holds PTZAdmin.
                                        newCamera.SetPTZData(true, aCamera.PTZType.MaxPresets, HasUserRight(UserRightList.PTZAdmin));
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                LastError = ex.Message;
                                System.Diagnostics.Trace.WriteLine("Setting PTZ data exception: " + ex.Message);
                            }

                            cameras.Add(newCamera);
                        }
                    } // foreach (dsActiveCamera aCamera in dsIntegralSystem.ActiveCameras)
                }     // if (dsIntegralSystem.ActiveCameras.Count > 0)

                // The IP camera list is refreshed from the server on every call, while analog
                // cameras come from the session's existing list.
                _dsServersSystem.RefreshIPCameras();

                if (_dsServersSystem.IPCameras.Count > 0)
                {
                    // may not be in the database yet
                    var multistream = pVideoRecorder.RecorderConnection.MultiStreamCameras;
                    bool hasMultistream = multistream.Any(df => df.Mode == MultiStreamMode.MultiStreaming);
                    foreach (dsIPCamera aCamera in _dsServersSystem.IPCameras)
                    {
                        bool isValidCamera = false;

                        // SHOULD WE Create Cameras with no Recorder IP Address?
                        // PROBABLY NOT, JUST ONES THAT MATCH THE RECORDER
                        if (pVideoRecorder.IPAddress == "")
                        {
                            isValidCamera = true;
                        }

                        if (aCamera.VAUIPAddress == pVideoRecorder.IPAddress)
                        {
                            isValidCamera = true;
                        }

                        // only bring in camera if its active
                        if (isValidCamera && aCamera.Active == true)
                        {
                            // local... display cameras in the client where IP cameras are created
                            int concurrentStreams = 1;
                            if (hasMultistream)
                            {
                                // Multi-stream entries are matched by one-based input number. The
                                // stream count stays 1 when the recorder has no multi-streaming
                                // camera or no entry for this one. Example: an entry with three
                                // streams in use gives concurrentStreams 3.
                                var comboStream = multistream.FirstOrDefault(df => df.CameraId == aCamera.InputNumOnVAU_OneBased);
                                if (comboStream != null)
                                {
                                    concurrentStreams = comboStream.StreamsInUse.Count;
                                }
                            }
                            RViewCamera ipCamera = new RViewCamera(pVideoRecorder,
                                                                        aCamera.CameraName,
                                                                        (int)aCamera.InputNumOnVAU_ZeroBased,
                                                                        (int)aCamera.InputNumOnVAU_ZeroBased,
                                                                        concurrentStreams);
                            ipCamera.IsIpCamera = true;
                            PopulateIPCameraInfo(ref ipCamera, aCamera);

                            try
                            {
                                //set ptz capabilities
                                if (HasUserRight(UserRightList.PTZAdmin) || HasUserRight(UserRightList.PTZUser))
                                {
                                    if (aCamera.PTZCamera)
                                    {
                                        // Without a known PTZ type, the preset count falls back to
                                        // 128.
                                        if (aCamera.PTZTypeObject != null)
                                        {
                                            ipCamera.SetPTZData(true, aCamera.PTZTypeObject.MaxPresets, HasUserRight(UserRightList.PTZAdmin));
                                        }
                                        else
                                        {
                                            // some PTZ capabilities exist but we don't know what type it is yet
                                            ipCamera.SetPTZData(true, 128, HasUserRight(UserRightList.PTZAdmin));
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                LastError = ex.Message;
                                System.Diagnostics.Trace.WriteLine("Setting IP PTZ data exception: " + ex.Message);
                            }

                            cameras.Add(ipCamera);
                        }
                    }
                } // if (dsIntegralSystem.IPCameras.Count > 0)
             }
             return cameras;
        }

        /// <summary>
        /// Copies ids, names and fast-storage details from the analog camera; a null argument
        /// leaves the camera unchanged. FrameRate is FastStorageRate divided by 60 in integer
        /// arithmetic, so 900 gives 15 and 59 gives 0. Manufacturer and address are set to empty
        /// strings.
        /// </summary>
        static private void PopulateAnalogCameraInfo(ref RViewCamera pRViewCamera, dsActiveCamera pAnalogCamera)
        {
            if (pRViewCamera == null || pAnalogCamera == null) return;
    		
            pRViewCamera.CameraID   = pAnalogCamera.CameraID;  
            pRViewCamera.CameraName = pAnalogCamera.CameraName;  
            pRViewCamera.Description = pAnalogCamera.Description;
            pRViewCamera.CameraType = "Analog";
            
            #region Details
            
            dsCameraInput pInputs = pAnalogCamera.Details;
        	
            pRViewCamera.Compression = pInputs.CompressionTypeDescription;
            int frameRate = pInputs.FastStorageRate / 60;
            pRViewCamera.FrameRate = frameRate;
            pRViewCamera.Height = pInputs.ResolutionFastHeight;
            pRViewCamera.Width = pInputs.ResolutionFastWidth;
            pRViewCamera.Manufacturer = string.Empty;
            pRViewCamera.IPAddress = string.Empty;
            pRViewCamera.Quality = pInputs.ImageQualityFast;

            #endregion

        }

        /// <summary>
        /// IP counterpart of the analog copy. FrameRate is the stored value divided by 60 the same
        /// way, so 1800 gives 30, and the manufacturer, address, in-camera motion flag and stream
        /// number come from the IP camera record.
        /// </summary>
        static private void PopulateIPCameraInfo(ref RViewCamera pRViewCamera, dsIPCamera pIPCamera)
        {
            if (pRViewCamera == null || pIPCamera == null) return;

            pRViewCamera.CameraID   = pIPCamera.CameraID;
            pRViewCamera.CameraName = pIPCamera.CameraName;
            pRViewCamera.CameraType = "IP";
            pRViewCamera.Description = pIPCamera.Description;

            pRViewCamera.Compression = pIPCamera.CompressionTypeObject.Description;
            pRViewCamera.FrameRate = pIPCamera.FrameRate / 60;
            pRViewCamera.Height = pIPCamera.Height;
            pRViewCamera.Width = pIPCamera.Width;
            pRViewCamera.Manufacturer = pIPCamera.IPCameraTypeDescription;
            pRViewCamera.Quality = pIPCamera.Quality;
            pRViewCamera.IPAddress = pIPCamera.IPAddress;
            pRViewCamera.InCameraMotionEnabled = pIPCamera.MotionDetectionDoneByIPCamera;
            pRViewCamera.StreamNumber = pIPCamera.StreamNumber;
        }

        /// <summary>
        /// Renames a camera on the server. Requires the ConfigManager right, or throws
        /// UnauthorizedAccessException. The trimmed name must be non-empty and use only ASCII
        /// letters, digits, space and the characters _ - . ( ), or ArgumentOutOfRangeException is
        /// thrown. Without a session it does nothing.
        /// </summary>
        internal override void SetCameraName(ICamera camera, string name)
        {
            lock (this)
            {
                if (_dsServersSystem != null)
                {
                    if (_dsServersSystem.UserRights.ConfigManager)
                    {
                        bool cameraSaved = false;
                        if (name == null)
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                        string cameraName = name.Trim();

                        if (cameraName.Length == 0)
                        {
                            throw new ArgumentOutOfRangeException();
                        }

                        string myValidChars = "qwertyuiopasdfghjklzxcvbnm";
                        myValidChars = myValidChars + myValidChars.ToUpper();
                        myValidChars = myValidChars + " _-1234567890.()";

                        // Example: "Lobby (East)" passes; "Dock#2" throws at the '#'.
                        for (int i = 0; i <= cameraName.Length - 1; i++)
                        {
                            if (!myValidChars.Contains(cameraName.Substring(i, 1)))
                            {
                                throw new ArgumentOutOfRangeException();
                            }
                        }

                        // The camera is found by its current name, first among IP cameras and
                        // otherwise among analog active cameras. Only the analog path sets
                        // camera.Name here; both paths then pass the change on to the RViewSource.
                        if (_dsServersSystem.IPCameras.Count > 0 && _dsServersSystem.IPCameras.CameraNameExists(camera.Name))
                        {
                            dsServers.dsIPCamera iPCamera = _dsServersSystem.IPCameras.GetIPCameraByCameraName(camera.Name);

                            //Only update the local changes to see this change in the client 
                            if (iPCamera != null)
                            {
                                iPCamera.CameraName = cameraName;
                                _dsServersSystem.IPCameras.SaveIPCamera(iPCamera.CameraID);
                                cameraSaved = true;
                            }
                        }
                        else
                        {
                            dsServers.dsActiveCamera activeCamera = (dsServers.dsActiveCamera)_dsServersSystem.ActiveCameras.get_CameraByCameraName(camera.Name);

                            if (activeCamera != null)
                            {
                                dsServers.dsCameraInput dsCamInput = activeCamera.Details;
                                if (dsCamInput != null)
                                {
                                    dsCamInput.CameraName = cameraName;

                                    activeCamera.SaveData(false, dsServers.dsCameraPage.PageAll);
                                    cameraSaved = true;
                                    camera.Name = cameraName;
                                }
                            }
                        }

                        if (cameraSaved)
                        {
                            // we need to update the source, if that causes another update to the db we won't get an infinite loop due to 
                            // code in RViewSource.SetCameraName that does nothing in the case of no name change
                            RViewSource source = (RViewSource)camera.Source;
                            source.SetCameraName((RViewCamera)camera, name);
                        }
                    }
                    else
                    {
                        throw new UnauthorizedAccessException();
                    }
                }
            }

        }

        /// <summary>
        /// Describes the capture hardware behind a camera: the category comes from the analog
        /// device name and the compression from the compression type id. An active IP camera with
        /// the same id overrides both, with name "IPCamera" and category None. An unresolved id
        /// gives Unknown for both and an empty name.
        /// </summary>
        internal CaptureHardware GetCaptureHardware(RViewCamera camera)
        {            
            int cameraId = GetCameraId(camera);
            CaptureHardwareCompression compType = CaptureHardwareCompression.Unknown;
            CaptureHardwareCategory category = CaptureHardwareCategory.Unknown;
            string name = "";
            Regex xpressReg = new Regex("xpress*", RegexOptions.IgnoreCase);
            Regex xpresstxReg = new Regex("xpresstx*", RegexOptions.IgnoreCase);
            Regex mpReg = new Regex("MP*", RegexOptions.IgnoreCase);
            Regex ecpReg = new Regex("ECP*", RegexOptions.IgnoreCase);
            if (cameraId > 0)
            {
                foreach (dsActiveCamera activeCam in _dsServersSystem.ActiveCameras)
                {
                    if (activeCam.CameraID == cameraId)
                    {
                        dsCameraInput dscam = activeCam.Details;
                        name = (string)dscam.VideoInputDeviceName;
                        // The XPressTX test runs before XPress because any name the longer pattern
                        // matches also matches the shorter one, so this order decides which
                        // category wins.
                        if (xpresstxReg.Match(name).Success)
                        {
                            category = CaptureHardwareCategory.XPressTX;
                        }
                        else if (xpressReg.Match(name).Success)
                        {
                            category = CaptureHardwareCategory.XPress;
                        }
                        else if (mpReg.Match(name).Success)
                        {
                            category = CaptureHardwareCategory.MP;
                        }
                        else if (ecpReg.Match(name).Success)
                        {
                            category = CaptureHardwareCategory.ECP;
                        }
                        else
                        {
                            category = CaptureHardwareCategory.Unknown;
                        }
                        // Only the four listed compression ids map to a known type; anything else
                        // is Unknown.
                        switch ((int)dscam.CompressionTypeID)
                        {
                            case (int)dsCompressionTypeEnum.DS_COMPTYPE_WAVELET:
                                compType = CaptureHardwareCompression.Wavelet;
                                break;
                            case (int)dsCompressionTypeEnum.DS_COMPTYPE_IVEX:
                                compType = CaptureHardwareCompression.iVEX;
                                break;
                            case (int)dsCompressionTypeEnum.DS_COMPTYPE_MJPEG:
                                compType = CaptureHardwareCompression.MJPEG;
                                break;
                            case (int)dsCompressionTypeEnum.DS_COMPTYPE_MPEG4:
                                compType = CaptureHardwareCompression.MPEG4;
                                break;
                            default:
                                compType = CaptureHardwareCompression.Unknown;
                                break;
                        }
                        break;
                    } // close if (activeCam.CameraID == cameraId)
                }     // close foreach (dsActiveCamera activeCam in _dsServersSystem.ActiveCameras)

                foreach (dsServers.dsIPCamera ipCam in _dsServersSystem.IPCameras)
                {
                    //For now till' we can address the right one we're just assuming it's IP
                    if (ipCam.CameraID == cameraId && ipCam.Active)
                    {
                        name = "IPCamera";
                        category = CaptureHardwareCategory.None;
                        switch ((int)ipCam.CompressionTypeId)
                        {
                            case (int)dsCompressionTypeEnum.DS_COMPTYPE_WAVELET:
                                compType = CaptureHardwareCompression.Wavelet;
                                break;
                            case (int)dsCompressionTypeEnum.DS_COMPTYPE_IVEX:
                                compType = CaptureHardwareCompression.iVEX;
                                break;
                            case (int)dsCompressionTypeEnum.DS_COMPTYPE_MJPEG:
                                compType = CaptureHardwareCompression.MJPEG;
                                break;
                            case (int)dsCompressionTypeEnum.DS_COMPTYPE_MPEG4:
                                compType = CaptureHardwareCompression.MPEG4;
                                break;
                            default:
                                compType = CaptureHardwareCompression.Unknown;
                                break;
                        }
                        break;
                    }
                }
            } // close if (cameraId > 0)
            return new CaptureHardware(compType, category, name);
        }


        #region Common DS Connection Methods

        /// <summary>
        /// generate the proper connection string
        /// </summary>
        internal static string BuildConnectionString(string address, string username, string password)
        {
            // Builds a SQL-authentication connection string to the fixed database catalog with a
            // 20-second connect timeout. PersistSecurityInfo false keeps the password out of
            // ConnectionString once the connection is open, and IntegratedSecurity false makes the
            // given user name and password the ones used.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

            builder.DataSource = address;
            builder.UserID = username;
            builder.Password = password;
            // dbmssocn selects the TCP/IP sockets network library.
            builder.NetworkLibrary = "dbmssocn";
            builder.InitialCatalog = "DigitalSENTRY";
            builder.ConnectTimeout = 20;
            builder.PersistSecurityInfo = false;
            builder.IntegratedSecurity = false;

            return builder.ConnectionString;
        }

        #endregion

        /// <summary>
        /// Matches the camera by zero-based input number, first on its computer's analog cameras
        /// and then on that computer's IP cameras. Returns -1 when nothing matches.
        /// </summary>
        private int GetCameraId(RViewCamera camera)
        {
            if (camera == null)
                return -1;
            
            lock (this)
            {
                if (_dsServersSystem != null)
                {
                    dsComputer computer = GetComputer(camera.Source);
                    if (computer != null)
                    {
                        foreach (dsActiveCamera activeCam in computer.ActiveCameras)
                        {
                            if (activeCam.InputNumOnVAU_ZeroBased == camera.Number)
                            {
                                return activeCam.CameraID;
                            }
                        }
                        // IP cameras are searched system-wide, so the computer's address must also
                        // match. Analog cameras are already limited to this computer.
                        foreach (dsIPCamera ipCam in _dsServersSystem.IPCameras)
                        {
                            if (ipCam.InputNumOnVAU_ZeroBased == camera.Number && ipCam.VAUIPAddress == computer.TCPIPAddress)
                            {
                                return ipCam.CameraID;
                            }
                        }
                    }
                }
            } // close lock (this)

            return -1;
        }


        /// <summary>
        /// Finds the session computer for a source, first by its ComputerId (0 is treated as
        /// unknown) and then by comparing the source's address with each computer's TCPIPAddress.
        /// Returns null without a session or when neither matches.
        /// </summary>
        private dsComputer GetComputer(ISource source)
        {
            lock (this)
            {
                if (_dsServersSystem != null)
                {
                    dsComputer computer = null;
                    ISystemRecorder sysRecorder = source as ISystemRecorder;
                    if (sysRecorder != null && sysRecorder.ComputerId != 0)
                    {
                        foreach (dsComputer comp in _dsServersSystem.Computers)
                        {
                            if (sysRecorder.ComputerId == comp.ComputerId)
                            {
                                computer = comp;
                                break;
                            }
                        }
                    }
                    
                    if (computer == null)
                    {
                        // we need another way to find the system ... we don't know it and we can't find it by name
                        INetworkSource netSource = source as INetworkSource;
                        foreach (dsComputer comp in _dsServersSystem.Computers)
                        {
                            if (netSource != null && netSource.IPAddress == comp.TCPIPAddress)
                            {
                                computer = comp;
                                break;
                            }
                        }
                    }
                    
                    
                    return computer;
                }
            } // close lock (this)

            return null;
        }
    }
}
