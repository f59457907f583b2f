namespace ObraNia.Sources
{
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// Base of the sources reached over the network (recorders, transaction hosts): the address
    /// and login, the connection state, and the streams read once connected.
    /// </summary>
    [Serializable]
    internal abstract class NetworkSource : Source, INetworkSource
    {
        private string _hostname;
        private string _ipAddress;
        private int _port;
        private string _username;
        private string _password;
        private bool _useWindowsAuth;
        [NonSerialized]
        private ConnectionState _connectionStatus = ConnectionState.Disconnected;
        [NonSerialized]
        private StreamCollection _streams;

        protected NetworkSource()
        {
        }

        protected NetworkSource(string name, string ipAddress, int port, string username, string password)
            : base(name)
        {
            _hostname = name;
            _ipAddress = ipAddress;
            _port = port;
            _username = username;
            _password = password;
        }

        #region Connection work of the derived sources

        /// <summary>
        /// Connects; returns the state reached.
        /// </summary>
        protected abstract ConnectionState OpenCore();

        /// <summary>
        /// Disconnects.
        /// </summary>
        protected abstract void CloseCore();

        /// <summary>
        /// Reads the streams; <paramref name="oldStreams"/> are the ones read before.
        /// </summary>
        protected abstract StreamCollection GetStreams(StreamCollection oldStreams);

        /// <summary>
        /// Called when the address or login changes, to hand the new values to the connection.
        /// </summary>
        protected virtual void OnConnectionInformationChanged(string hostname, string ipaddress, int port, string username, string password)
        {
            if (IsConnected)
            {
                Close();
                Open();
            }
        }

        #endregion

        #region Properties

        public override SourceType Type
        {
            get { return SourceType.Live; }
        }

        /// <summary>
        /// Gets or sets the host name the source was found under.
        /// </summary>
        public string Hostname
        {
            get { return string.IsNullOrEmpty(_hostname) ? _ipAddress : _hostname; }
            set
            {
                if (_hostname == value)
                    return;
                _hostname = value;
                OnConnectionInformationChanged(Hostname, _ipAddress, _port, _username, _password);
            }
        }

        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                if (_ipAddress == value)
                    return;
                _ipAddress = value;
                OnConnectionInformationChanged(Hostname, _ipAddress, _port, _username, _password);
            }
        }

        public int Port
        {
            get { return _port; }
            set
            {
                if (_port == value)
                    return;
                _port = value;
                OnConnectionInformationChanged(Hostname, _ipAddress, _port, _username, _password);
            }
        }

        public string Username
        {
            get { return _username; }
            set
            {
                if (_username == value)
                    return;
                _username = value;
                OnConnectionInformationChanged(Hostname, _ipAddress, _port, _username, _password);
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (_password == value)
                    return;
                _password = value;
                OnConnectionInformationChanged(Hostname, _ipAddress, _port, _username, _password);
            }
        }

        public bool UseWindowsAuth
        {
            get { return _useWindowsAuth; }
            set { _useWindowsAuth = value; }
        }

        /// <summary>
        /// Gets whether the source is on this computer.
        /// </summary>
        public bool IsLocal
        {
            get { return IsLocalAddress(_ipAddress) || IsLocalAddress(_hostname); }
        }

        public bool IsConnected
        {
            get { return _connectionStatus == ConnectionState.Connected || _connectionStatus == ConnectionState.LoggedIn; }
        }

        /// <summary>
        /// Gets the connection state; a change raises <see cref="ConnectionStatusChanged"/>.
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
        /// Gets the streams; read from the source once it is connected and kept until
        /// <see cref="Refresh"/> or a new connection.
        /// </summary>
        public override StreamCollection Streams
        {
            get
            {
                lock (this)
                {
                    if (_streams == null)
                    {
                        if (!IsConnected)
                            return new StreamCollection();
                        _streams = GetStreams(new StreamCollection());
                    }
                    return _streams;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gives a new player on each call: the live streams of a network source do not share a
        /// transport, so each plays on its own, and its player is freed with its render.
        /// </summary>
        public override IStreamPlayer GetDefaultStreamPlayer()
        {
            RaiseExceptionIfNecessary();
            return new StreamPlayer { FreeWhenUnrendered = true };
        }

        public void Open()
        {
            Open(true);
        }

        /// <summary>
        /// Connects; with <paramref name="loadData"/> the streams are read at once.
        /// </summary>
        public void Open(bool loadData)
        {
            RaiseExceptionIfNecessary();

            if (IsConnected)
                return;

            ConnectionStatus = ConnectionState.Connecting;
            ConnectionState state;
            try
            {
                state = OpenCore();
            }
            catch
            {
                ConnectionStatus = ConnectionState.Disconnected;
                throw;
            }
            ConnectionStatus = state;

            if (loadData && IsConnected)
                Refresh();
        }

        public void Close()
        {
            if (_connectionStatus == ConnectionState.Disconnected)
                return;

            ConnectionStatus = ConnectionState.Disconnecting;
            try
            {
                CloseCore();
            }
            finally
            {
                lock (this)
                    _streams = null;
                ConnectionStatus = ConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Reads the streams again, keeping the objects of those still there.
        /// </summary>
        public override void Refresh()
        {
            lock (this)
            {
                StreamCollection old = _streams ?? new StreamCollection();
                _streams = IsConnected ? GetStreams(old) : null;
            }
        }

        /// <summary>
        /// Pairs the streams read now with those read before: a stream of the same type and
        /// number keeps its old object (taking the new name); streams gone lose their source.
        /// </summary>
        protected StreamCollection MatchStreams(StreamCollection newStreams, StreamCollection oldStreams)
        {
            if (newStreams == null)
                throw new ArgumentNullException("newStreams");
            if (oldStreams == null || oldStreams.Count == 0)
                return newStreams;

            StreamCollection matched = new StreamCollection(newStreams.Count);
            StreamCollection unmatched = new StreamCollection(oldStreams);

            foreach (IStream stream in newStreams)
            {
                IStream old = unmatched.Find(item => item.Type == stream.Type && item.Number == stream.Number && item.GetType() == stream.GetType());
                if (old != null)
                {
                    old.Name = stream.Name;
                    old.Source = this;
                    unmatched.Remove(old);
                    matched.Add(old);
                }
                else
                {
                    matched.Add(stream);
                }
            }

            foreach (IStream gone in unmatched)
                gone.Source = null;

            return matched;
        }

        protected virtual void OnConnectionStatusChanged(EventArgs e)
        {
            EventHandler handler = ConnectionStatusChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnConnectionProgressChanged(ProgressChangedEventArgs e)
        {
            ProgressChangedEventHandler handler = ConnectionProgressChanged;
            if (handler != null)
                handler(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        [field: NonSerialized]
        public event EventHandler ConnectionStatusChanged;

        [field: NonSerialized]
        public event ProgressChangedEventHandler ConnectionProgressChanged;

        /// <summary>
        /// Gets whether an address or host name names this computer.
        /// </summary>
        internal static bool IsLocalAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
                return false;

            if (string.Equals(address, "localhost", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(address, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return true;

            System.Net.IPAddress ip;
            if (!System.Net.IPAddress.TryParse(address, out ip))
                return false;
            if (System.Net.IPAddress.IsLoopback(ip))
                return true;

            try
            {
                foreach (System.Net.IPAddress local in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (local.Equals(ip))
                        return true;
                }
            }
            catch (SocketException)
            {
            }
            return false;
        }

        #endregion
    }
}
