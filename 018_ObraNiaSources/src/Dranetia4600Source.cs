/*
 * Exposes a Dranetia 4x00 recorder as a network source. A lazily built Dranetia4600Connection
 * carries the work: opening, closing, camera discovery, error decoding, PTZ commands and search
 * all go through the Connection property. Cameras call back into CreateProvider and
 * SendPtzCommand, which first check that the camera belongs to this instance. Status changes
 * raised by the connection are mirrored into the inherited ConnectionStatus. Recording, audio and
 * user-list members return fixed values or do nothing.
 */
using System;
using System.Drawing;
using Integral.Archiving.Contracts;
using System.Collections.Generic;
using Integral.ErrorHandler;
using DXSharp;
using DXSharp.DX4600;
using Integral.Rview;

namespace ObraNia.Sources
{
    /// <summary>
    /// Source for a Dranetia 4x00 recorder; the connection is created on first use and is not
    /// serialized, so a deserialized instance builds a fresh one.
    /// </summary>
    [Serializable]
    sealed class Dranetia4600Source :
        NetworkSource,
        IRecorder,
        ISearchableSource
    {
        // Backing Fields
        private IDVRSystem _system = null;
        /// <summary>
        /// Holds the streams last built by GetStreams; CloseCore detaches each stream from this
        /// source and drops the collection.
        /// </summary>
        private StreamCollection _streams = null;
        [NonSerialized] private Dranetia4600Connection _connection = null;

        internal Dranetia4600Source() : base() { }
        internal Dranetia4600Source(
            string name,
            string address,
            int port,
            string username,
            string password)
            : base(name, address, port, username, password) { }

        /// <summary>
        /// Username for logging into this source.
        /// </summary>
        [Obsolete("Login is obselete. Use Username instead")]
        public string Login { get { return this.Username; } set { this.Username = value; } }

        #region Supported ISource Methods
        /// <summary>
        /// Returns a collection of (presently) connected users.
        /// NOTE: Not supported by all recorders, returns null
        /// </summary>
        public System.Collections.Generic.IList<ObraNia.Sources.SystemUser> ConnectedUsers
        {
            get { return null; }
        }

        /// <summary>
        /// Sets the password value, through an encrypted password.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Encrypted passwords are not supported</exception>
        public byte[] EncryptedPassword
        {
            set { throw new NotSupportedException("Encrypted passwords are not supported"); }
        }
        #endregion

        #region IRecorder Members
        /// <summary>
        /// Gets the Recorder Time.
        /// </summary>
        public bool GetRecorderTime(RecorderTimeType timetype, out DateTime dtRecorder)
        {
            // Both branches read the clock of the machine running this code, not the recorder's,
            // and the method always reports success.
            if (timetype == RecorderTimeType.LocalTime)
            {
                dtRecorder = DateTime.Now;
            }
            else
            {
                dtRecorder = DateTime.UtcNow;
            }
            return true;
        }

        #endregion
        public TimeSpan RecorderLocalTimeBias
        {
            // The connection's bias is taken as whole minutes; for example, a bias of -300 gives a
            // TimeSpan of minus five hours.
            get { return new TimeSpan(0, 0, this.Connection.GetRecorderLocalTimeBias(), 0, 0); }
        }

        public IAudioChannel GetAudioChannel(int channelNumber)
        {
            return AudioChannels.FindByNumber(channelNumber);

        }

        public ICamera GetCamera(int cameraNumber)
        {
            return Cameras.FindByNumber(cameraNumber);
        }

        public int StartRecording(Guid guid, RecordCameraInfo CameraInfo)
        {
            return -1; 
        }

        public int StopRecording(Guid guid)
        {
            return -1; 
        }

        public void SendActivEyeFrameData(int cameraNumber, byte[] eyeFrameData)
        {
        }

        public void Update()
        { }
        #region Events
        public event EventHandler ConnectNoCredential;
        
        #endregion
        #region Methods
        public void InsertSampleExtraData(int CameraNum, Guid Handle, bool StartInsertion, int DisplayTime, SampleExtraDataType SampleExtraDataType, byte[] SampleExtraData)
        {
        }

        public IAudioAssociation GetAudioAssociation(int cameraNumber)
        {
            return null;
        }

        /// <summary>
        /// Sets the Audio Source Association for available camera numbers.
        /// </summary>
        /// <param name="cameraNumber">Number of camera to situate.</param>
        /// <param name="audioAssoc">Audio source used in association.</param>
        public void SetAudioAssociation(int cameraNumber, ObraNia.Sources.IAudioAssociation audioAssoc)
        {

        }

        #endregion


        #region IRecorder Members

        public int MaxSupportedCameras
        {
            get { return 16; }
        }

        public IDVRSystem DVRSystem
        {
            get { return this._system; }
            // Dranetia4600System.GetRecorders assigns this, linking the source back to its system;
            // OpenCore writes the decoded LastError into it.
            internal set { this._system = value; }
        }

        #endregion

        #region IEndPoint Members

        public string SystemAddress
        {
            get { return this.IPAddress; }
        }

        
        public string SystemLocation
        {
            get;
            set;
        }

        /// <summary>
        /// DVR System Type
        /// </summary>
        public ObraNia.Sources.SystemType DVRType
        {
            get
            {
                return ObraNia.Sources.SystemType.Dranetia4x00;
            }
        }

        /// <summary>
        /// Revision number of the system.
        /// </summary>
        public uint DVRVersion
        {
            get { return 0x8100; }
        }
        #endregion
        #region Triggers Events

        private void OnConnectNoCredential()
        {
            EventHandler handler = this.ConnectNoCredential;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Provides access to the connection.
        /// </summary>
        internal Dranetia4600Connection Connection
        {
            get
            {
                // The connection is created on first access, including after CloseCore or Dispose
                // has set the field to null, so reading this property never returns null.
                if (this._connection == null)
                {
                    this._connection = new Dranetia4600Connection();
                    this._connection.Source = this;

                    // Subscribing here keeps the base ConnectionStatus in step with the connection
                    // for its whole lifetime.
                    this._connection.ConnectionStatusChanged += new EventHandler(this.Connection_ConnectionStatusChanged);
                    // OnConnectionInformationChanged only copies settings once the field is set,
                    // so it must run after the assignment above to seed the new connection's
                    // address, port and credentials.
                    this.OnConnectionInformationChanged(Hostname, IPAddress, Port, Username, Password);
                }
                return this._connection;
            }
        }

        protected override ConnectionState OpenCore()
        {
            // LastError is read after Open so that it describes this attempt; the returned status
            // is whatever the connection reports once Open returns.
            this.Connection.Open();
            this.DVRSystem.LastError = this.LastError;

            return this.Connection.ConnectionStatus;
        }
        protected override void CloseCore()
        {
            if (this._connection != null)
            {
                // Dropping the field means the next Connection access builds and subscribes a
                // fresh connection rather than reusing this closed one.
                this._connection.Close();
                this._connection = null;
            }
            if (this._streams != null)
            {
                // Each stream is detached from this source before the collection is cleared, so
                // its Source no longer refers back here.
                foreach (IStream str in this._streams) { str.Source = null; }
                this._streams.Clear();
                this._streams = null;
            }
        }

        protected override StreamCollection GetStreams(StreamCollection oldStreams)
        {
            StreamCollection streams = new StreamCollection();

            // Reading Connection creates the connection if needed, so the null check that follows
            // never fails.
            Dranetia4600Connection con = this.Connection;
            if (con != null)
            {
                streams.AddRange(con.GetCameras());
            }
            // The fresh list from the connection is passed to MatchStreams together with the
            // previous collection, and its result is returned.
            return this.MatchStreams(streams, oldStreams);
        }

        /// <summary>
        /// The parameters are ignored and the current property values are copied instead; when no
        /// connection exists yet, nothing happens until the Connection getter creates one.
        /// </summary>
        protected override void OnConnectionInformationChanged(string hostname, string ipaddress, int port, string username, string password)
        {
            if(this._connection!=null)
            {
                this._connection.IPAddress = this.IPAddress;
                this._connection.Port = this.Port;
                this._connection.Username = this.Username;
                this._connection.Password = this.Password;
            }
        }

        private void Connection_ConnectionStatusChanged(object sender, EventArgs e)
        {
            Dranetia4600Connection connection = sender as Dranetia4600Connection;
            // Falls back to the current connection when the sender is not a Dranetia4600Connection,
            // for example when it is raised with another object as sender.
            if (connection == null) connection = this._connection;

            if (connection != null)
            {
                // Status is copied only; no reconnect or cleanup happens here.
                this.ConnectionStatus = connection.ConnectionStatus;
            }
        }



        #region ISearchableSource Members

        /// <summary>
        /// Each call builds a new search provider over the shared connection, creating the
        /// connection first if needed.
        /// </summary>
        public object CreateSearchProvider()
        {
            return new Dranetia4600SearchProvider(this.Connection);
        }

        #endregion

        #region IDataSource Members

        public DateTime CurrentUtcTime
        {
            get
            {
                DateTime serverTime;
                // Takes the UTC branch of GetRecorderTime, which is the local machine's UtcNow.
                this.GetRecorderTime(RecorderTimeType.UtcTime, out serverTime);
                return serverTime;
            }
        }
        public DataChannelTypeCollection DataChannelTypes
        {
            get
            {
                // Builds a new collection and a new channel type on every read, so callers do not
                // share instances.
                return new DataChannelTypeCollection(new IDataChannelType[] { CreateDataChannelType() });
            }
        }
        #endregion

        /// <summary>
        /// Describes a single recorder-notification data channel type, number 0, whose records
        /// carry 19 fields. The order of the list follows the Add calls below, and the field types
        /// are Number, DateTime or String; flags such as IsActive and Alarmed are typed String, not
        /// Boolean.
        /// </summary>
        private IDataChannelType CreateDataChannelType()
        {
            IList<IDataField> dataTypes = new List<IDataField>();
            DataField dataField = null;

            dataField = new DataField(this, "Camera Number", DataFieldType.Number);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Frame Count", DataFieldType.Number);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Start Time", DataFieldType.DateTime);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "End Time", DataFieldType.DateTime);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "IsActive", DataFieldType.String);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "DataSize", DataFieldType.Number);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Bias", DataFieldType.Number);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Alarmed", DataFieldType.String);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Event Type", DataFieldType.String);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Standard Bias", DataFieldType.Number);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Daylight Bias", DataFieldType.Number);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Daylight Savings Active", DataFieldType.String);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Event ID", DataFieldType.String);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Camera Name", DataFieldType.String);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Alarm Number", DataFieldType.Number);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Alarm Name", DataFieldType.String);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Video Scene Loss", DataFieldType.String);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Trigger", DataFieldType.Number);
            dataTypes.Add(dataField);

            dataField = new DataField(this, "Trigger Type", DataFieldType.String);
            dataTypes.Add(dataField);

            return new DataChannelType(this, 0, Properties.Resources.RecorderNotifications, true, true,
                Properties.Resources.RecorderNotifications,
                    dataTypes, null);

        }
        #region IDataSource Members

        public bool Equals(IDataSource other)
        {
            // Equality is delegated to the base object comparison, with no Dranetia-specific rule.
            return base.Equals((object)other);
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the managed path releases the connection; a finalizer-driven call leaves it
                // untouched.
                if (this._connection != null)
                {
                    // A new delegate for the same target and method compares equal, so this
                    // removes the subscription added in the Connection getter.
                    this._connection.ConnectionStatusChanged -= new EventHandler(this.Connection_ConnectionStatusChanged);
                    this._connection.Dispose();
                    this._connection = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Decoded description of the last connection error.
        /// </summary>
        internal string LastError
        {
            get
            {
                string error = string.Empty;
                // status and code start at 0 and are filled by the connection before decoding;
                // reading this property creates a connection if none exists.
                int status = 0;
                int code = 0;
                this.Connection.LastError(ref status, ref code);
                error = Dranetia4600ErrorCode.AuthDecode((Dranetia4600ErrorCode.NetStatus)status, code);
                return error;
            }
        }

        internal object CreateProvider(Dranetia4600Camera camera)
        {
            // The ownership check runs before the provider is built, so a camera from another
            // source throws ArgumentException rather than getting a provider bound to the wrong
            // connection.
            this.VerifyCamera(camera);
            Dranetia4600LiveProvider provider = new Dranetia4600LiveProvider(this, this.Connection.Connection, camera.DxChannel);
            // When the 4 bit of the connection's ServerType is set, the provider is told to force
            // video smoothing; for every other value the provider's default is kept.
            if (((int)this.Connection.ServerType & 4) != 0)
            {
                provider.ForceVideoSmoothing = true;
            }
            return provider;
        }

        internal object CreateProvider(Dranetia4600SeekableCamera camera)
        {
            if (camera == null) throw new ArgumentNullException("camera");
            // Seekable cameras are checked through their parent camera's source, because the
            // seekable object itself is not a Dranetia4600Camera.
            if (!object.ReferenceEquals(camera.Parent.Source, this))
                throw new ArgumentException("stream not owned by dranetia 4600 source.");

            // The search window comes from the seekable camera's TimeStart and TimeEnd, and
            // playback uses the parent camera's channel.
            return new Dranetia4600SearchSampleProvider(this, camera.Source, this.Connection.Connection, (camera.Parent as Dranetia4600Camera).DxChannel)
            {
                StartTime = camera.TimeStart,
                EndTime = camera.TimeEnd
            };
        }

        internal Image GetImage(Dranetia4600Camera camera, DateTime time)
        {
            this.VerifyCamera(camera);
            return null;
        }

        private void VerifyCamera(Dranetia4600Camera camera)
        {
            if (camera == null) throw new ArgumentNullException("camera");
            // Reference equality is required, so a different source with identical settings still
            // fails the check.
            if (!object.ReferenceEquals(camera.Source, this))
                throw new ArgumentException("stream not owned by dranetia 4600 source.");
        }

        internal int SendPtzCommand(Dranetia4600Camera camera, string ptzCommand, int nPreset)
        {
            this.VerifyCamera(camera);
            // The camera's Number identifies it to the connection, and the connection's integer
            // result is returned unchanged.
            return this.Connection.SendPTZCameraCommand(camera.Number, ptzCommand, nPreset);
        }
    }
}
