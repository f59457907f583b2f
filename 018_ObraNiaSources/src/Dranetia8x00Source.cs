using System;
using System.Collections.Generic;
using System.Drawing;


namespace ObraNia.Sources
{
    [Serializable]
    internal sealed class Dranetia8x00Source : NetworkSource, IRecorder, ISearchableSource, IDataSource
    {
        #region privates

        private IDVRSystem _system;

        /// <summary>
        /// Provides way to connect to the Dranetia 8100 .NET API
        /// This is set to null when recorder is disconnected
        /// </summary>
        [NonSerialized]
        private Dranetia8x00Connection _connection;

        /// <summary>
        /// Streams shared by all operators
        /// Will be null if the source is disconnected from the recorder
        /// </summary>
        private StreamCollection _streams;

        #endregion privates

        #region initialization

        internal Dranetia8x00Source() { }

        /// <summary>
        /// Creates a new instancne of the Dranetia8x00 source
        /// </summary>
        /// <param name="name"></param>
        /// <param name="address"></param>
        /// <param name="port"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        internal Dranetia8x00Source(string name, string address, int port, string username, string password)
            : base(name, address, port, username, password)
        { }

        #endregion initialization

        /// <summary>
        /// get the logged in username
        /// </summary>
        [Obsolete("Login is obselete. Use Username instead")]
        public string Login
        {
            get
            {
                return this.Username;
            }
            set
            {
                this.Username = value;
            }
        }

        #region IRecorder Members

        public System.Collections.Generic.IList<SystemUser> ConnectedUsers
        {
            get
            {
                //// return null to use the default system
                //// user list from DVRSystem.
                return null;
            }
        }

        public byte[] EncryptedPassword
        {
            set
            {
                throw new NotSupportedException("Encrypted passwords are not supported");
            }
        }

        /// <summary>
        /// Returns client machine time rather than time read from the recorder, and always reports
        /// success.
        /// </summary>
        public bool GetRecorderTime(RecorderTimeType timetype, out DateTime dtRecorder)
        {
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

        public TimeSpan RecorderLocalTimeBias
        {
            get
            {
                // The bias is taken to be in minutes; for example a value of -300 gives a span of
                // minus five hours.
                return new TimeSpan(0, 0, this.Connection.GetRecorderLocalTimeBias(), 0, 0);
            }
        }

        public IAudioChannel GetAudioChannel(int channelNumber)
        {
            return this.AudioChannels.FindByNumber(channelNumber);
        }

        public ICamera GetCamera(int cameraNumber)
        {
            return this.Cameras.FindByNumber(cameraNumber);
        }

        /// <summary>
        /// The connection result is discarded and -1 is always returned.
        /// </summary>
        public int StartRecording(Guid guid, RecordCameraInfo CameraInfo)
        {
            this.Connection.StartRecording(guid, CameraInfo);
            return -1;
        }

        public int StopRecording(Guid guid)
        {
            this.Connection.StopRecording(guid);
            return -1;
        }

        /// <summary>
        /// 8x00 deos not support Multicam decoding
        /// </summary>
        /// <param name="cameraNumber"></param>
        /// <param name="eyeFrameData"></param>
        public void SendActivEyeFrameData(int cameraNumber, byte[] eyeFrameData)
        {
            //nothing to do here
        }

        /// <summary>
        /// Dranetia8x00 recorder has no way to audo update time
        /// </summary>
        public void Update()
        {
        }

        public event EventHandler ConnectNoCredential;



        /// <summary>
        /// Passes in SDE data and specifies parameters for the SDE
        /// </summary>
        /// <param name="CameraNum">Camera number where SDE will be added, NOTE: 1 based</param>
        /// <param name="Handle">UniqueID that identifies the SDE data; all samples that share 
        /// this UniqueID will use the same SDE data.
        /// To update the SDE data while the recorder is running, pass in the same UniqueID.
        /// To insert the SDE data when a key frame is inserted with ApplyKeyFrame, pass
        /// in StartInsertion = false, then call ApplyKeyFrame with the same UniqueID
        /// that was passed in here
        /// </param>
        /// <param name="StartInsertion">
        /// true - Start inserting this SDE data in the media sample(s) as soon as
        /// the Recorder receives them
        /// false - Do not insert it to media samples yet, but 'remember' it to set SDE for
        /// media samples when ApplyKeyFrame is called with the same UniqueID that was passed in
        /// </param>
        /// <param name="DisplayTime">Time in seconds that the SDE data should be displayed. 
        /// This parameter is needed in Live mode to allow the SDE data to 'fade out'
        /// (UnSet) after it is no longer needed, instead of staying in the displayed video
        /// until new SDE data is specified.
        /// Specifies how long the SDE data should display, in seconds.
        /// 0 - Display forever
        /// Number of seconds - .NET Framework sets a fadeout thread to automatically
        /// call UnsetSDE after the delay has passed
        /// </param>
        /// <param name="SampleExtraDataType">Type of SDE this object contains</param>
        /// <param name="SampleExtraData">Data that will be inserted by SDE in the video</param>
        public void InsertSampleExtraData(
            int CameraNum,
            Guid Handle,
            bool StartInsertion,
            int DisplayTime,
            SampleExtraDataType SampleExtraDataType,
            byte[] SampleExtraData
        )
        {
            //nothing to do here - this method is left here to ensure that this class successfully implments the IRecorder interface
        }

        /// <summary>
        /// In the vast majority of scenarios, users should not be associating audio channels.  Always return null 
        /// </summary>
        /// <param name="cameraNumber"></param>
        /// <returns></returns>
        public IAudioAssociation GetAudioAssociation(int cameraNumber)
        {
            return null;
        }

        public void SetAudioAssociation(int cameraNumber, IAudioAssociation audioAssoc)
        {

        }
        #endregion IRecorder Members

        #region ISource Members

        public int MaxSupportedCameras
        {
            get
            {
                // A fixed limit of 16 cameras per recorder.
                return 16;
            }
        }

        public IDVRSystem DVRSystem
        {
            get
            {
                return this._system;
            }
            internal set
            {
                this._system = value;
            }
        }

        public string SystemAddress { get { return this.IPAddress; } }
        public string SystemLocation { get; set; }

        public SystemType DVRType
        {
            get
            {
                return SystemType.Dranetia8x00;
            }
        }

        public uint DVRVersion
        {
            get
            {
                //hard-coded since 8x00 only supports 1 version
                return 0x8100;
            }
        }

        #endregion ISource Members

        #region internal public methods

        /// <summary>
        /// Returns the Dranetia8x00Connection associated with this instance
        /// Note: there is one shared connection per Dranetia8x00Source instance
        /// </summary>
        internal Dranetia8x00Connection Connection
        {
            // Creating the connection lazily also pushes the current address, port and credentials
            // into it, so the first caller gets a configured connection.
            get
            {
                //lazy load
                if (this._connection == null)
                {
                    this._connection = new Dranetia8x00Connection();
                    this._connection.Source = this;
                    // The handler is removed in Dispose; CloseCore drops the reference without
                    // removing it.
                    this._connection.ConnectionStatusChanged +=
                        this.Connection_ConnectionStatusChanged;

                    //fire an event to ensure that the connection is given info on
                    //how to connect.
                    this.OnConnectionInformationChanged(
                                            this.Hostname,
                                            this.IPAddress,
                                            this.Port,
                                            this.Username,
                                            this.Password);
                }

                return this._connection;
            }
        }

        /// <summary>
        /// The last error is copied to the system after Open, so it reflects the outcome of this
        /// attempt.
        /// </summary>
        protected override ConnectionState OpenCore()
        {
            this.Connection.Open();
            this.DVRSystem.LastError = LastError;
            return this.Connection.ConnectionStatus;
        }

        /// <summary>
        /// Releasing the connection makes the next access to Connection create a fresh one; stream
        /// sources are cleared so the streams no longer point at this closed source.
        /// </summary>
        protected override void CloseCore()
        {
            //Note: since the Dranetia8x00Connection is a shared between streams, we
            //need to be careful when closing it
            if (this._connection != null)
            {
                this._connection.Close();
                this._connection = null;
            }

            if (this._streams != null)
            {
                foreach (IStream stream in this._streams)
                    stream.Source = null;

                this._streams.Clear();
                this._streams = null;
            }


        }

        protected override void OnConnectionInformationChanged(
            string hostname, string ipaddress,
            int port, string username, string password)
        {
            // Only an existing connection is updated; a later lazy creation picks up the current
            // values itself.
            if (this._connection != null)
            {
                this._connection.IPAddress = this.IPAddress;
                this._connection.Port = this.Port;
                this._connection.Username = this.Username;
                this._connection.Password = this.Password;
            }
        }

        /// <summary>
        /// The data channel is added after the cameras with number 0, and existing streams are
        /// matched against the old ones so their instances are kept.
        /// </summary>
        protected override StreamCollection GetStreams(StreamCollection oldStreams)
        {
            StreamCollection streams = new StreamCollection();

            Dranetia8x00Connection connection = this.Connection;
            if (connection != null)
            {
                streams.AddRange(connection.GetCameras());
                // The Connection getter never returns null, so the data channel is always added.
                streams.Add(new Dranetia8x00DataChannel(this, Properties.Resources.RecorderNotifications, 0, this.DataChannelTypes[0]));
            }


            return this.MatchStreams(streams, oldStreams);
        }


        void Connection_ConnectionStatusChanged(object sender, EventArgs e)
        {
            // Falls back to the stored connection when the sender is not a Dranetia8x00Connection.
            Dranetia8x00Connection connection = sender as Dranetia8x00Connection;
            if (connection == null)
                connection = this._connection;

            if (connection != null)
            {
                this.ConnectionStatus = connection.ConnectionStatus;
            }
        }

        /// <summary>
        /// Creates a search provider for searching this recorder.
        /// </summary>
        /// <returns></returns>
        public object CreateSearchProvider()
        {
            return new Dranetia8x00SearchProvider(this.Connection);
        }

        /// <summary>
        /// Returns the current UTC for the recorder
        /// </summary>
        public DateTime CurrentUtcTime
        {
            get
            {
                DateTime dtTemp;
                this.GetRecorderTime(RecorderTimeType.UtcTime, out dtTemp);
                return dtTemp;
            }
        }
        /// <summary>
        /// A new collection and a new channel type are built on every access, so separate reads do
        /// not return the same instances.
        /// </summary>
        public DataChannelTypeCollection DataChannelTypes
        {
            get
            {
                return new DataChannelTypeCollection(new IDataChannelType[] { this.CreateDataChannelType() });
            }
        }

        /// <summary>
        /// The field order defines the data channel layout; consumers may depend on the position of
        /// each field.
        /// </summary>
        private IDataChannelType CreateDataChannelType()
        {
            //replicate 700 channel type

            System.Collections.Generic.IList<IDataField> fields = new System.Collections.Generic.List<IDataField>();
            DataField field = null;
            field = new DataField(this, "Camera Number", DataFieldType.Number);
            fields.Add(field);
            field = new DataField(this, "Frame Count", DataFieldType.Number);
            fields.Add(field);
            field = new DataField(this, "Start Time", DataFieldType.DateTime);
            fields.Add(field);
            field = new DataField(this, "End Time", DataFieldType.DateTime);
            fields.Add(field);
            field = new DataField(this, "IsActive", DataFieldType.String);
            fields.Add(field);
            field = new DataField(this, "DataSize", DataFieldType.Number);
            fields.Add(field);
            field = new DataField(this, "Bias", DataFieldType.Number);
            fields.Add(field);
            field = new DataField(this, "Alarmed", DataFieldType.String);
            fields.Add(field);
            field = new DataField(this, "Event Type", DataFieldType.String);
            fields.Add(field);
            field = new DataField(this, "Standard Bias", DataFieldType.Number);
            fields.Add(field);
            field = new DataField(this, "Daylight Bias", DataFieldType.Number);
            fields.Add(field);
            field = new DataField(this, "Daylight Savings Active", DataFieldType.String);
            fields.Add(field);
            field = new DataField(this, "Event ID", DataFieldType.String);
            fields.Add(field);
            field = new DataField(this, "Camera Name", DataFieldType.String);
            fields.Add(field);
            field = new DataField(this, "Alarm Number", DataFieldType.Number);
            fields.Add(field);
            field = new DataField(this, "Alarm Name", DataFieldType.String);
            fields.Add(field);
            field = new DataField(this, "Video Scene Loss", DataFieldType.String);
            fields.Add(field);
            field = new DataField(this, "Trigger", DataFieldType.Number);
            fields.Add(field);
            field = new DataField(this, "Trigger Type", DataFieldType.String);
            fields.Add(field);

            return new DataChannelType(this, 0, Properties.Resources.RecorderNotifications, true, true, ObraNia.Sources.Properties.Resources.RecorderNotifications, fields, null);
        }


        #endregion

        #region IDataSource Members

        public bool Equals(IDataSource other)
        {
            return base.Equals(other);
        }

        #endregion

        #region Dispose Logic

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._connection != null)
                {
                    this._connection.ConnectionStatusChanged -= this.Connection_ConnectionStatusChanged;
                    this._connection.Dispose();
                    this._connection = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion Dispose Logic


        #region internal public methods

        internal string LastError
        {
            get
            {
                string sErr = string.Empty;

                // Reading this property creates the connection if none exists.
                sErr = Dranetia8x00Error.Decode((Dranetia8x00Error.Code)Connection.LastError);

                return sErr;
            }
        }

        internal object CreateProvider(Dranetia8x00Camera camera)
        {
            this.VerifyCamera(camera);
            return new Dranetia8x00LiveProvider(this, Connection.Connection, camera.DxChannel);
        }

        internal object CreateProvider(Dranetia8x00SeekableCamera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            // Ownership is checked against the parent camera's source, because the seekable
            // camera's own Source is the search source.
            if (!object.ReferenceEquals(camera.Parent.Source, this))
            {
                throw new ArgumentException("stream not owned by dranetia 4600 source.");
            }

            return new Dranetia8x00SearchSampleProvider(this, camera.Source, this.Connection.Connection, (camera.Parent as Dranetia8x00Camera).DxChannel) { StartTime = camera.TimeStart, EndTime = camera.TimeEnd };
        }

        /// <summary>
        /// Checks the camera's ownership and always returns null.
        /// </summary>
        internal Image GetImage(Dranetia8x00Camera camera, DateTime time)
        {
            this.VerifyCamera(camera);
            return null;
        }

        /// <summary>
        /// Throws unless the camera is non-null and belongs to this exact source instance.
        /// </summary>
        private void VerifyCamera(Dranetia8x00Camera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            if (!object.ReferenceEquals(camera.Source, this))
            {
                throw new ArgumentException("stream not owned by dranetia 8x00 source.");
            }
        }

        #endregion internal public methods

        #region static region

        #region Callbacks

        /// <summary>
        /// This is called when we need to prompt the user for credentials
        /// </summary>
        private void OnConnectNoCredential()
        {
            EventHandler handler = this.ConnectNoCredential;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

        }
        #endregion

        /// <summary>
        /// The command is addressed to the camera by its number, and the result from the connection
        /// is returned unchanged.
        /// </summary>
        internal int SendPtzCommand(Dranetia8x00Camera camera, int actCtrlCode, int args)
        {
            this.VerifyCamera(camera);
            return this.Connection.SendPTZCameraCommand(camera.Number, actCtrlCode, args);
        }

        #endregion static region
    }
}
