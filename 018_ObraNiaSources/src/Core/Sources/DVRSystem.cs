namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Base of the recorder systems: a system at one address that holds one or more recorders,
    /// with the login, user rights, configuration and the state of its connection.
    /// </summary>
    [Serializable]
    internal abstract class DVRSystem : IDVRSystem
    {
        private readonly object _syncLock = new object();
        private string _name;
        private string _ipAddress;
        private int _port;
        private string _username;
        private string _password;
        private readonly SystemType _systemType;
        [NonSerialized]
        private ConnectionState _connectionStatus = ConnectionState.Disconnected;
        [NonSerialized]
        private RecorderCollection _recorders;
        [NonSerialized]
        private UserRightCollection _userRights;
        [NonSerialized]
        private ConfigParamCollection _configParams;
        [NonSerialized]
        private List<RenderGroup> _groups;
        private bool _disposed;
        [NonSerialized]
        private int _activeCameraStreams;

        protected DVRSystem(string name, string address, int port, string username, string password, SystemType systemType)
        {
            _name = name;
            _ipAddress = address;
            _port = port;
            _username = username;
            _password = password;
            _systemType = systemType;
        }

        #region Work of the derived systems

        /// <summary>
        /// Reads the recorders of the system; the base has none.
        /// </summary>
        protected virtual RecorderCollection GetRecorders()
        {
            return new RecorderCollection();
        }

        /// <summary>
        /// Gets whether the logged-in user holds a right.
        /// </summary>
        internal abstract bool HasUserRight(UserRightList r);

        /// <summary>
        /// Renames a camera on its recorder.
        /// </summary>
        internal virtual void SetCameraName(ICamera camera, string name)
        {
            throw new NotSupportedException(string.Format("A {0} system cannot rename cameras.", _systemType));
        }

        /// <summary>
        /// Reads the user rights; the base gives every right the system grants through
        /// <see cref="HasUserRight"/>.
        /// </summary>
        protected virtual UserRightCollection GetUserRights()
        {
            UserRightCollection rights = new UserRightCollection();
            foreach (UserRightList right in Enum.GetValues(typeof(UserRightList)))
            {
                if (right == UserRightList.__UNKNOWN)
                    continue;
                rights.Add(new UserRight(DSSystem.GetUserRightString(right), HasUserRight(right), false));
            }
            return rights;
        }

        /// <summary>
        /// Connects; the base opens every recorder and is logged in once one of them is.
        /// </summary>
        protected virtual ConnectionState OnOpen()
        {
            ConnectionState state = ConnectionState.Disconnected;
            foreach (IRecorder recorder in Recorders)
            {
                try
                {
                    recorder.Open();
                }
                catch (Exception e)
                {
                    LastError = e.Message;
                }

                if (recorder.IsConnected)
                    state = ConnectionState.LoggedIn;
            }
            return state;
        }

        /// <summary>
        /// Disconnects; the base closes every recorder.
        /// </summary>
        protected virtual void OnClose()
        {
            RecorderCollection recorders = _recorders;
            if (recorders == null)
                return;

            foreach (IRecorder recorder in recorders)
                recorder.Close();
        }

        /// <summary>
        /// Gives the state of the system after a recorder's state changed; the base is logged in
        /// while any recorder is connected.
        /// </summary>
        protected virtual ConnectionState OnRecorderConnectionStatusChanged(IRecorder recorder)
        {
            foreach (IRecorder r in Recorders)
            {
                if (r.IsConnected)
                    return ConnectionState.LoggedIn;
            }
            return ConnectionState.Disconnected;
        }

        /// <summary>
        /// Called once the system is open, for systems whose analog outputs are kept apart from
        /// the recorders (the DigitalSENTRY database) to read them; the recorders of the other
        /// systems bring their own.
        /// </summary>
        protected virtual void SetAnalogAttributes()
        {
        }

        protected virtual void OnConnectionStatusChanged(EventArgs args)
        {
            EventHandler handler = ConnectionStatusChanged;
            if (handler != null)
                handler(this, args);
        }

        protected virtual void OnConnectionProgressChanged(ProgressChangedEventArgs args)
        {
            ProgressChangedEventHandler handler = ConnectionProgressChanged;
            if (handler != null)
                handler(this, args);
        }

        protected virtual void OnVideoStatusChanged(EventArgs args)
        {
            EventHandler handler = VideoStatusChanged;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Gets the object the system locks while it changes its recorders.
        /// </summary>
        protected object GetSyncLock()
        {
            return _syncLock;
        }

        /// <summary>
        /// Drops the recorders; they are read again when next asked for.
        /// </summary>
        protected void ClearRecorders()
        {
            lock (_syncLock)
            {
                if (_recorders == null)
                    return;
                foreach (IRecorder recorder in _recorders)
                    recorder.ConnectionStatusChanged -= Recorder_ConnectionStatusChanged;
                _recorders = null;
            }
        }

        #endregion

        #region IDVRSystem

        public string LastError { get; set; }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public SystemType SystemType
        {
            get { return _systemType; }
        }

        public string IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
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

        public bool UseWindowsAuth { get; set; }

        public bool IsConnected
        {
            get { return _connectionStatus == ConnectionState.Connected || _connectionStatus == ConnectionState.LoggedIn; }
        }

        /// <summary>
        /// Gets the state of the connection; a change raises <see cref="ConnectionStatusChanged"/>.
        /// </summary>
        public ConnectionState ConnectionStatus
        {
            get { return _connectionStatus; }
            protected set
            {
                if (_connectionStatus == value)
                    return;
                _connectionStatus = value;
                OnConnectionStatusChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the recorders, read on first use.
        /// </summary>
        public RecorderCollection Recorders
        {
            get
            {
                lock (_syncLock)
                {
                    if (_recorders == null)
                    {
                        _recorders = GetRecorders() ?? new RecorderCollection();
                        foreach (IRecorder recorder in _recorders)
                            recorder.ConnectionStatusChanged += Recorder_ConnectionStatusChanged;
                    }
                    return _recorders;
                }
            }
        }

        /// <summary>
        /// Gets the recorder at the system's own address, else the first one.
        /// </summary>
        public IRecorder LocalRecorder
        {
            get
            {
                RecorderCollection recorders = Recorders;
                IRecorder local = recorders.FindByIPAddress(_ipAddress);
                if (local == null && recorders.Count > 0)
                    local = recorders[0];
                return local;
            }
        }

        public virtual IDataSource DataSource
        {
            get { return LocalRecorder as IDataSource; }
        }

        public virtual IList<RenderGroup> Groups
        {
            get
            {
                if (_groups == null)
                    _groups = new List<RenderGroup>();
                return _groups;
            }
        }

        public UserRightCollection UserRights
        {
            get
            {
                if (_userRights == null)
                    _userRights = GetUserRights();
                return _userRights;
            }
        }

        public virtual ConfigParamCollection ConfigParams
        {
            get
            {
                if (_configParams == null)
                    _configParams = new ConfigParamCollection(this);
                return _configParams;
            }
        }

        /// <summary>
        /// Gets the blocks of recorded video of some cameras; a system that keeps no history throws.
        /// </summary>
        public virtual RecordedVideoBlock[] GetRecordedHistory(DateTime timeStart, DateTime timeEnd, CameraCollection cameras, int blkGranularitySecs = 0)
        {
            throw new NotSupportedException(string.Format("A {0} system keeps no recorded history.", _systemType));
        }

        public void Open()
        {
            Open(true);
        }

        public void Open(bool loadData)
        {
            if (_disposed)
                throw new ObjectDisposedException(_name);
            if (IsConnected)
                return;

            ConnectionStatus = ConnectionState.Connecting;
            ConnectionState state;
            try
            {
                state = OnOpen();
            }
            catch (Exception e)
            {
                LastError = e.Message;
                ConnectionStatus = ConnectionState.Disconnected;
                throw;
            }
            ConnectionStatus = state;

            if (loadData && IsConnected)
                SetAnalogAttributes();
        }

        public void Close()
        {
            if (_connectionStatus == ConnectionState.Disconnected)
                return;

            ConnectionStatus = ConnectionState.Disconnecting;
            try
            {
                OnClose();
            }
            finally
            {
                _userRights = null;
                ConnectionStatus = ConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Reads the recorders, rights and configuration again.
        /// </summary>
        public void Refresh()
        {
            ClearRecorders();
            _userRights = null;
            _configParams = null;
            foreach (IRecorder recorder in Recorders)
            {
                if (recorder.IsConnected)
                    recorder.Refresh();
            }
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            lock (_syncLock)
            {
                Close();
                ClearRecorders();
                _disposed = true;
            }
        }

        #region IRemoteSystem

        public bool RemoteModeEnabled { get; set; }

        public bool RestrictCameraStreams { get; set; }

        public int MaxCameraStreams { get; set; }

        public int ActiveCameraStreams
        {
            get { return _activeCameraStreams; }
        }

        public void IncrementStreamCount()
        {
            lock (_syncLock)
                _activeCameraStreams++;
        }

        public void DecrementStreamCount()
        {
            lock (_syncLock)
                _activeCameraStreams--;
        }

        #endregion

        [field: NonSerialized]
        public event EventHandler ConnectionStatusChanged;
        [field: NonSerialized]
        public event ProgressChangedEventHandler ConnectionProgressChanged;
        [field: NonSerialized]
        public event EventHandler VideoStatusChanged;

        #endregion

        private void Recorder_ConnectionStatusChanged(object sender, EventArgs e)
        {
            if (_connectionStatus == ConnectionState.Connecting || _connectionStatus == ConnectionState.Disconnecting)
                return;
            ConnectionStatus = OnRecorderConnectionStatusChanged(sender as IRecorder);
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
