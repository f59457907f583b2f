/*
 * Manages the session with a DX8x00 recorder through one DX8100System instance that is kept for
 * the object's whole life. Open and Close run under a shared lock and drive a ConnectionStatus
 * state that raises ConnectionStatusChanged on every real change; the owning source, when set, is
 * used as the event sender. Settings and the source can be changed until the object is disposed,
 * and guarded members throw ObjectDisposedException afterwards. StartRecording and StopRecording
 * keep a list of guid-to-camera sessions so that a stop can find the cameras its start used.
 */
using System;
using System.Collections.Generic;
using DXSharp;
using System.Diagnostics;
using Integral.Archiving.Contracts;
using Integral.ErrorHandler;
using System.Runtime.InteropServices;
using ObraNia.Sources;
using System.Threading;
using DXSharp.DX8100;

namespace ObraNia.Sources
{
    /// <summary>
    /// Connection wrapper used by Dranetia8x00Source; it owns its DX8100System and closes it on
    /// Dispose.
    /// </summary>
    internal sealed class Dranetia8x00Connection
        : INetworkEndpoint, IDisposable
    {
        // Constants
        private const int Dranetia8x00_FastFrameRate = 30;
        /// <summary>
        /// With the fast rate above, these are the frames per second StartRecording picks from
        /// RecordSpeed: AlarmBoost and Fast use 30, Medium 10, Slow 5.
        /// </summary>
        private const int Dranetia8x00_MediumFrameRate = 10;
        private const int Dranetia8x00_SlowFrameRate = 5;
        private const int Dranetia8x00_AlarmBoostFrameRate = 30;

        // Backing Fields
        private string _address;
        private int _port;
        private string _username;
        private string _password;
        /// <summary>
        /// Owning source, handed to each camera built by GetCameras and used as the sender of
        /// ConnectionStatusChanged.
        /// </summary>
        private Dranetia8x00Source _source;

        internal int LastError
        {
            get
            {
                // Reads the error straight from the DX8100System each time; nothing is cached
                // here.
                return this.Connection.GetLastError();
            }
        }

        #region >>>> INITIALIZATION <<<<

        // Backing fields
        private ConnectionState _connectionStatus = ConnectionState.Uninitialized;
        /// <summary>
        /// One entry is added for each StartRecording whose result is 0 or more; StopRecording
        /// looks entries up by guid and removes them.
        /// </summary>
        private System.Collections.ArrayList mStartStopRecordingSessionData = new System.Collections.ArrayList();

        internal class StartStopRecordingSessionData
        {
            public System.Guid guid;
            public int[] cameras;
            public StartStopRecordingSessionData(System.Guid theGuid, int[] theCameras)
            {
                this.guid = theGuid;
                this.cameras = theCameras;
            }
        }
        /// <summary>
        /// Creates a new instance of <see cref="Dranetia8x00Connection"/>.
        /// </summary>
        internal Dranetia8x00Connection()
        {
            // The same DX8100System is reused for every Open and Close cycle; Close only
            // disconnects it.
            this.Connection = new DX8100System();
        }

        /// <summary>
        /// Creates a new instance of <see cref="Dranetia8x00Connection"/>.
        /// </summary>
        /// <param name="ipaddress">Address of the DX8x00</param>
        /// <param name="port">Server port number</param>
        internal Dranetia8x00Connection(string ipaddress, int port, string username, string password) : this()
        {
            this._address = ipaddress;
            this._port = port;
            this._username = username;
            this._password = password;
        }

        #endregion

        #region >>>> Properties <<<<
        /// <summary>
        /// Gets the DX8100 connection instance.
        /// </summary>
        internal DX8100System Connection
        {
            get;
            private set;
        }

        internal TimeSpan TimezoneOffset
        {
            get;
            private set;
        }
        #endregion


        #region INetworkEndpoint Members

        /// <summary>
        /// Like the other settings and Source, the new value is only pushed to the DX8100System on
        /// the next Open, and setting it throws once the object is disposed.
        /// </summary>
        public string IPAddress { get { return this._address; } set { this.ThrowExceptionIfNeccessary(); this._address = value; } }

        public int Port { get { return this._port; } set { this.ThrowExceptionIfNeccessary(); this._port = value; } }

        public string Username { get { return this._username; } set { this.ThrowExceptionIfNeccessary(); this._username = value; } }

        public string Password { get { return this._password; } set { this.ThrowExceptionIfNeccessary(); this._password = value; } }

        public bool IsConnected
        {
            // Only LoggedIn counts as connected; Connecting, Disconnecting and the initial
            // Uninitialized state all return false.
            get { return (this._connectionStatus == ConnectionState.LoggedIn); }
        }

        internal Dranetia8x00Source Source
        {
            get { return this._source; }
            set { this.ThrowExceptionIfNeccessary(); this._source = value; }
        }

        public void Open()
        {
            // SyncRoot is a Monitor lock, which the same thread can take again, so calling Close
            // inside this block does not deadlock.
            lock (this.SyncRoot)
            {
                this.ThrowExceptionIfNeccessary();

                try
                {

                    // Progress is reported from 0 up to 100, the final report coming only when no
                    // exception escaped.
                    this.OnConnectionProgressChanged(0);
                    // Closing first ends any previous session and detaches its handler, so every
                    // Open starts from Disconnected.
                    this.Close();

                    this.OnConnectionProgressChanged(Dranetia8x00_MediumFrameRate);
                    this.ConnectionStatus = ConnectionState.Connecting;
                    this.Connection.Username = this.Username;
                    this.Connection.Password = this.Password;
                    this.Connection.Hostname = this.IPAddress;
                    this.Connection.Port = (ushort)this.Port;

                    this.OnConnectionProgressChanged(50);

                    this.Connection.Connect();
                    // The result is decided by IsConnected right after Connect returns; a false
                    // value yields Disconnected without an exception.
                    if (this.Connection.IsConnected)
                    {
                        this.ConnectionStatus = ConnectionState.LoggedIn;

                        // Removing before adding keeps exactly one subscription however many times
                        // Open succeeds.
                        this.Connection.ConnectionStatusChanged -= this.Connection_ConnectionStatusChanged;
                        this.Connection.ConnectionStatusChanged += this.Connection_ConnectionStatusChanged;
                        // The offset is read once per successful login and is what
                        // GetRecorderLocalTimeBias later reports.
                        this.TimezoneOffset = this.Connection.GetTimezoneOffset();
                    }
                    else
                    {
                        this.ConnectionStatus = ConnectionState.Disconnected;
                    }

                    this.OnConnectionProgressChanged(100);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("Error connecting to dranetia box [{0}:{1}]: {2}",
                        this.IPAddress, this.Port, ex));

                    EventLogger.DefaultLogger.WriteEntry(ex, "Error connecting to DX8x00 ({0}:{1}).", this.IPAddress, this.Port);
                    // Failures are logged and not rethrown, so callers must check ConnectionStatus
                    // to learn whether Open worked.
                    this.Close();
                }
            }
        }

        public void Open(bool preloadData)
        {
            // preloadData is ignored; this behaves exactly like Open().
            this.Open();
        }

        private void Connection_ConnectionStatusChanged(object sender, EventArgs e)
        {
            // The driver's IsConnected flag alone decides between LoggedIn and Disconnected.
            if (this.Connection.IsConnected)
            {
                this.ConnectionStatus = ConnectionState.LoggedIn;
            }
            else
            {
                this.ConnectionStatus = ConnectionState.Disconnected;
            }
        }

        public void Close()
        {
            lock (this.SyncRoot)
            {
                // The state passes through Disconnecting and, in the finally block, ends at
                // Disconnected even when Disconnect throws; each change raises
                // ConnectionStatusChanged.
                this.ConnectionStatus = ConnectionState.Disconnecting;
                try
                {
                    this.Connection.ConnectionStatusChanged -= this.Connection_ConnectionStatusChanged;
                    this.Connection.Disconnect();

                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("Error disconnecting from dranetia box [{0}:{1}]: {2}",
                        this.IPAddress, this.Port, ex));
                }
                finally
                {

                    this.ConnectionStatus = ConnectionState.Disconnected;
                }
            }
        }

        public ConnectionState ConnectionStatus
        {
            get { return this._connectionStatus; }

            private set
            {
                // Setting the current value again raises nothing, so handlers see only real
                // transitions.
                if (this.ConnectionStatus != value)
                {
                    this._connectionStatus = value;
                    this.OnConnectionStatusChanged();
                }

            }
        }

        public event EventHandler ConnectionStatusChanged;
        private void OnConnectionStatusChanged()
        {
            EventHandler handler = this.ConnectionStatusChanged;
            if (handler != null)
            {
                Dranetia8x00Source source = this.Source;
                if (source != null)
                {
                    // The sender is the owning source when there is one, so handlers can treat the
                    // sender as a Dranetia8x00Source.
                    handler(source, EventArgs.Empty);
                }
                else
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public event System.ComponentModel.ProgressChangedEventHandler ConnectionProgressChanged;
        private void OnConnectionProgressChanged(int progress)
        {
            System.ComponentModel.ProgressChangedEventHandler handler = this.ConnectionProgressChanged;
            // Progress arguments carry no user state, only the percentage.
            if (handler != null) handler(this, new System.ComponentModel.ProgressChangedEventArgs(progress, null));
        }

        private void ConnectionHelper_OnConnectionStatusChanged(int bConnected)
        {
            if (bConnected == 0)
            {
                this.ConnectionStatus = ConnectionState.Disconnected;
            }
            else
            {
                this.ConnectionStatus = ConnectionState.LoggedIn;
            }
        }

        /// <summary>
        /// Releases all resources used by the current instance of this class.
        /// </summary>
        public void Dispose()
        {
            // Interlocked.Exchange lets only the first caller, on any thread, go on to Close;
            // every later call returns at once.
            int old = Interlocked.Exchange(ref this._disposed, 1);
            if (old > 0) return; //Already disposed

            this.Close();
        }

        private int _disposed = 0;
        /// <summary>
        /// Determines whether or not this instance has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return (this._disposed > 0); }
        }

        #endregion

        #region >>>> Synchronized Protocol Commands <<<<

        internal CameraCollection GetCameras()
        {
            CameraCollection cameras = null;

            lock (this.SyncRoot)
            {
                this.ThrowExceptionIfNeccessary();

                cameras = new CameraCollection();
                try
                {
                    // Disabled channels are skipped; every other channel becomes a camera numbered
                    // and named as the driver reports it, with PTZ set from IsPtz.
                    System.Collections.Generic.IList<DXSharp.IChannel> channels = this.Connection.GetChannels();
                    foreach (DXSharp.IChannel channel in channels)
                    {
                        if (!channel.IsDisabled)
                        {
                            cameras.Add(new Dranetia8x00Camera(this.Source, channel, channel.Name, channel.ChannelNumber, channel.IsPtz));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are traced and swallowed, so the result is never null but may be
                    // empty or hold only the channels read before the failure.
                    Trace.TraceError("An error occurred in Dranetia8x00Connection.GetCameras: {0}", ex.ToString());
                }
            }

            return cameras;
        }


        internal class StartStopInfo
        {
            public int[] Cams { get; set;}
            public System.TimeSpan Duration { get; set; }
            public System.Threading.EventWaitHandle Event { get; set; }
            public Guid guid { get; set; }
        };


        internal IDictionary<Guid, StartStopInfo> _StartStopRecordings = new Dictionary<Guid, StartStopInfo>();

        internal int StartStopRecording(
            Guid guid,
            bool bStart,
            TimeSpan Duration,
            int[] Cams,
            int nFps)
        {
            return 0;
        }
        internal void StartStopRecordingDurationThread(object param)
        {
        }



        internal int StartRecording(Guid guid, RecordCameraInfo CameraInfo)
        {
            int retval = 0;
            CameraCollection CamArray = (CameraInfo.Cameras);
            int nFps = 0;
            int[] bitOn;
            try
            {
                // Camera numbers are copied in collection order; cameras 2 and 5 give [2, 5]. A
                // null collection throws inside the try and the method returns -1.
                bitOn = new int[CamArray.Count];

                int i = 0;
                foreach (ICamera cam in CamArray)
                {
                    bitOn[i] = cam.Number;
                    ++i;
                }
            }
            catch (Exception)
            {
                return -1;
            }

            // A speed matching none of these branches leaves nFps at 0.
            if (CameraInfo.Speed == RecordSpeed.AlarmBoost)
            {
                nFps = Dranetia8x00_FastFrameRate;
            }
            else if (CameraInfo.Speed == RecordSpeed.Fast)
            {
                nFps = Dranetia8x00_FastFrameRate;
            }
            else if (CameraInfo.Speed == RecordSpeed.Medium)
            {
                nFps = Dranetia8x00_MediumFrameRate;
            }
            else if (CameraInfo.Speed == RecordSpeed.Slow)
            {
                nFps = Dranetia8x00_SlowFrameRate;
            }

            try
            {
                retval = StartStopRecording(guid, true, CameraInfo.Duration, bitOn, nFps);
                if (retval >= 0)
                {
                    // The session is stored only for a result of 0 or more, so a failed start
                    // leaves nothing for StopRecording to find.
                    mStartStopRecordingSessionData.Add(new StartStopRecordingSessionData(guid, bitOn));
                }
            }
            catch (Exception)
            {
            }

            return retval;
        }

        internal int StopRecording(Guid guid)
        {
            int retval = -1;
            try
            {
                //find cameras of connection
                StartStopRecordingSessionData SessionData = null;
                // Only the first session with a matching guid is used; with no match the method
                // returns -1 without calling the recorder.
                foreach (StartStopRecordingSessionData currSessionData in mStartStopRecordingSessionData)
                {
                    if (currSessionData.guid == guid)
                    {
                        SessionData = currSessionData;
                        break;
                    }
                }
                if (SessionData != null)
                {
                    retval = StartStopRecording(guid, false, TimeSpan.Zero, SessionData.cameras, 0);
                    // The entry is removed only after the stop call returns, so an exception from
                    // that call leaves the session in the list.
                    mStartStopRecordingSessionData.Remove(SessionData);
                }
            }
            catch (Exception)
            {
            }

            return retval;
        }

        internal int GetRecorderLocalTimeBias()
        {
            int result = -1;

            try
            {
                // The cast truncates toward zero, so an offset of -5:30 gives -330 and 90.5
                // minutes gives 90; before any successful login the offset is zero and the result
                // is 0.
                result = (int)TimezoneOffset.TotalMinutes;
            }
            catch (Exception)
            {
                Trace.WriteLine(String.Format("Failed to GetRecorderLocalTimeBias from [{0}]", this.IPAddress));
                result = 0;
            }

            return result;
        }

        internal int SendPTZCameraCommand(int cameraNumber, int actCtrlCode, int args)
        {
            return -1;
        }

        #endregion
        /// <summary>
        /// Serializes Open, Close and GetCameras against one another.
        /// </summary>
        private object SyncRoot = new object();
        private void ThrowExceptionIfNeccessary()
        {
            // The address is used as the object name in the exception, which may be null if never
            // set.
            if (this.IsDisposed) throw new ObjectDisposedException(this.IPAddress);
        }

    }
}
