using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using DSGraphSupport;
using Dranetia.Endura;
using Dranetia.Endura.Stream;
using Integral;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    [Serializable]
    internal sealed class DranetiaEnduraSource : NetworkSource, IRecorder, ISearchableSource
    {
        #region Members =================================================================================================

        private IDVRSystem _system;

        /// <summary>The collection of streams that the dranetia source manages.</summary>
        private StreamCollection _streams;

        /// <summary>The connection to the Dranetia Endura recorder. </summary>
        [NonSerialized]
        private DranetiaEnduraRecorderConnection _connection;
        #endregion ======================================================================================================

        #region Properties ==============================================================================================

        /// <summary>Gets the dranetia recorder connection.</summary>
        private DranetiaEnduraRecorderConnection Connection
        {
            get
            {
                // The connection is created lazily. It is also rebuilt after CloseCore clears it.
                if (_connection == null)
                {
                    _connection = new DranetiaEnduraRecorderConnection();
                    _connection.Source = this;
                    // This must run after _connection is assigned. The handler copies address,
                    // port and credentials only when _connection is non-null.
                    this.OnConnectionInformationChanged(Hostname, IPAddress, Port, Username, Password);
                }
                return _connection;
            }
        }
        #endregion ======================================================================================================

        #region Ctors ===================================================================================================
        internal DranetiaEnduraSource()
        {
        }

        internal DranetiaEnduraSource(string name, string address, int port, string username, string password)
            : base(name, address, port, username, password)
        {
        }
        #endregion ======================================================================================================

        #region IRecorder Properties ====================================================================================

        [Obsolete("Login is obselete. Use Username instead")]
        public string Login { get { return this.Username; } set { this.Username = value; } }

        /// <summary>
        /// Gets the IP addresses of all users connected to the recorder excluding the source login.
        /// </summary>
        /// <value>A collection of connected users.</value>
        public IList<SystemUser> ConnectedUsers
        {
            // This always returns null, so callers must handle a missing list.
            get { return null; }
        }

        /// <summary>
        /// Gets or sets the encrypted password.
        /// </summary>
        /// <value>The encrypted password.</value>
        public byte[] EncryptedPassword
        {
            set
            {
                throw new NotSupportedException("Encrypted passwords are not supported");
            }
        }

        /// <summary>
        /// Gets the recorder time.
        /// </summary>
        /// <param name="timetype">The <see cref="RecorderTimeType"/>, must be either <see cref="RecorderTimeType.LocalTime"/> or <see cref="RecorderTimeType.UtcTime"/>.</param>
        /// <param name="dtRecorder">The result of recorder's current date and time.</param>
        /// <returns>
        ///     <c>true</c> if the recorder's local time was retrieved succesfully, 
        ///     <c>false</c> otherwise.
        /// </returns>
        public bool GetRecorderTime(RecorderTimeType timetype, out DateTime dtRecorder)
        {
            if (timetype == RecorderTimeType.LocalTime)
            {
                // The local machine clock is returned, not the recorder's, and the call always
                // reports success.
                dtRecorder = DateTime.Now;
            }
            else
            {
                dtRecorder = DateTime.UtcNow;
            }
            return true;
        }

        /// <summary>
        /// Gets the local time bias of the current recorder.
        /// </summary>
        /// <value>The local time bias.</value>
        public TimeSpan RecorderLocalTimeBias
        {
            get
            {
                // This is always a zero bias, consistent with GetRecorderTime reading the local
                // clock.
                return new TimeSpan(0, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Gets the audio channel specified by channelNumber.
        /// </summary>
        /// <param name="channelNumber">The number of the audio channel to get.</param>
        /// <returns>An audio channel with a number mataching <paramref name="channelNumber"/></returns>
        public IAudioChannel GetAudioChannel(int channelNumber)
        {
            return this.AudioChannels.FindByNumber(channelNumber); //channelNumber is 1-based
        }

        /// <summary>
        /// Gets the camera specified by cameraNumber.
        /// </summary>
        /// <param name="cameraNumber">The number of the camera to get.</param>
        /// <returns>An camera with a number mataching <paramref name="cameraNumber"/></returns>
        public ICamera GetCamera(int cameraNumber)
        {
            return this.Cameras.FindByNumber(cameraNumber); //cameraNumber is 1-based
        }

        /// <summary>
        /// Informs the recorder to start recording the specified camera.
        /// </summary>
        /// <param name="guid">A unique identifier to identify the client this record request</param>
        /// <param name="CameraInfo">The informations for the record session.</param>
        /// <returns>Status code of the command. 0 = success.</returns>
        public int StartRecording(Guid guid, RecordCameraInfo CameraInfo)
        {
            // This always returns -1, a non-success status per the return contract.
            return -1;
        }

        /// <summary>
        /// Informs the recorder to the stop the recording session with given unique identifier.
        /// </summary>
        /// <param name="guid">The unique client identifier used when the specified record session was started</param>
        /// <returns>Status code of the command. 0 = success.</returns>
        public int StopRecording(Guid guid)
        {
            return -1;
        }

        /// <summary>
        /// Sends the ActivE frame data to the recorder.
        /// </summary>
        /// <param name="cameraNumber">1 based camera number (not UDN)</param>
        /// <param name="eyeFrameData">The eye frame data.</param>
        public void SendActivEyeFrameData(int cameraNumber, byte[] eyeFrameData)
        {
        }

        /// <summary>
        /// Updates the camera signal status, drives the motion detection process.   
        /// </summary>
        /// <remarks>This should be called about twice per second.</remarks>
        public void Update()
        {
        }

        /// <summary>
        /// This occurs when the <see cref="EncryptedPassword"/> property needs to be set and the client has the AES key by which to decrypt it.
        /// </summary>
        public event EventHandler ConnectNoCredential;

        /// <summary>
        /// Inserts the Sample Extra Data in to the current frame. This function can only be called within the scope of a Frame Buffer Assign event.
        /// </summary>
        /// <param name="CameraNum">Camera number for source of the current frame.</param>
        /// <param name="Handle">Unique client identifier for this view.</param>
        /// <param name="StartInsertion">False means end of existing data insertion.</param>
        /// <param name="DisplayTime">Display time (ms) to overlay extra sample data on workstation.</param>
        /// <param name="SampleExtraDataType">Media Extra Data Type (Used to discriminate ActivE and DVA sample extra data in the GViewerCtrl control.</param>
        /// <param name="SampleExtraData">Sample Extra Data + ($FF 00 as terminating bytes) of length (SampleExtraData.Length + 2) bytes to insert into the bitstream.</param>
        public void InsertSampleExtraData(Int32 CameraNum, Guid Handle, Boolean StartInsertion, Int32 DisplayTime, SampleExtraDataType SampleExtraDataType, Byte[] SampleExtraData)
        {
        }

        /// <summary>
        /// Gets the audio association.
        /// </summary>
        /// <param name="cameraNumber">The camera number.</param>
        /// <returns><see cref="IAudioAssociation"/> if the recorder supports the <see cref="DVRCapabilityIndex.RealtimeAudioAssociation"/> capability, otherwise null.</returns>
        public IAudioAssociation GetAudioAssociation(int cameraNumber)
        {
            return null;
        }

        /// <summary>
        /// Sets or updates the audio association.
        /// </summary>
        /// <param name="cameraNumber">The camera number.</param>
        /// <param name="audioAssoc">The audio association.</param>
        public void SetAudioAssociation(int cameraNumber, IAudioAssociation audioAssoc)
        {
        }
        #endregion ======================================================================================================

        #region IRecorder Events ========================================================================================

        #endregion ======================================================================================================

        /// <summary>
        /// Gets the maximum supported cameras.
        /// </summary>
        /// <value>The maximum supported cameras.</value>
        public int MaxSupportedCameras { get { return 32; } }

        public IDVRSystem DVRSystem
        {
            get { return _system; }
            internal set { _system = value; }
        }

        public string SystemAddress
        {
            get { return IPAddress; }
        }

        public string SystemLocation
        {
            get;
            set;
        }

        public SystemType DVRType
        {
            get { return SystemType.DranetiaEndura; }
        }

        public UInt32 DVRVersion
        {
            get
            {
                // This is a fixed version number reported for every recorder.
                return 3802u;
            }
        }

        #region Private Methods =========================================================================================

        #region Event Notification ==================================================================================
        private void OnConnectNoCredential()
        {
            // The handler is copied first, so an unsubscribe between the check and the call cannot
            // cause a null invoke.
            var h = ConnectNoCredential;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }
        #endregion ==================================================================================================
        #endregion ======================================================================================================

        #region NetworkEndpoint Overrides ===============================================================================

        /// <summary>Performs the implementation specific open operation.</summary>
        /// <returns>Returns the status of the connectivity.<see cref="ConnectionState">See details</see></returns>
        protected override ConnectionState OpenCore()
        {
            // In this class, the Endura connection manages the logon process.
            // NOTE that the connection already handles discovery and connectivity.
            this.Connection.Open();
            // Opening goes through the Connection property, which creates the connection if
            // needed. The state reported is the connection's own.
            return this.Connection.ConnectionStatus;
        }

        /// <summary>Performs the implementation specific close operation.</summary>
        protected override void CloseCore()
        {
            if (_connection != null)
            {
                _connection.Close();
                // Nulling the field makes the next Connection access build a fresh connection with
                // current settings.
                _connection = null;
            }

            if (_streams != null)
            {
                // Streams are detached from this source before the collection is dropped, so no
                // stream keeps a reference back to it.
                foreach (IStream stream in _streams)
                {
                    // note we can't share streams across network end points
                    stream.Source = null;
                }
                _streams.Clear();
                _streams = null;
            }
        }

        /// <summary>Gets a collection of streams available on the source.</summary>
        /// <param name="oldStreams">
        /// An collection containing previously known streams. This should be used to quickly synchronize this collection
        /// with the known streams. For instance, if the stream is an <see cref="ICamera"/>, and the old collection
        /// already contains the camera, then the camera should not be recreated because it will result in the loss of
        /// state data associcated with it. You can use <see cref="C:MatchRecordingDevices"/> to synchronize the collections.
        /// </param>
        /// <returns>The available streams on the source.</returns>
        protected override StreamCollection GetStreams(StreamCollection oldStreams)
        {
            StreamCollection streams = new StreamCollection();
            
            // The Connection property creates a connection rather than returning null, so cameras
            // are always requested.
            var recorderConnection = this.Connection;
            if (recorderConnection != null)
            {
                streams.AddRange(recorderConnection.GetCameras());
            }

            // Matching against oldStreams keeps existing camera objects and the state attached to
            // them, instead of replacing them.
            return this.MatchStreams(streams, oldStreams);
        }

        /// <summary>
        /// Called when the connection information has changed.
        /// </summary>
        /// <param name="hostname">The hostname.</param>
        /// <param name="ipaddress">The IP address.</param>
        /// <param name="port">The port.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        protected override void OnConnectionInformationChanged(string hostname, string ipaddress, int port, string username, string password)
        {
            if (_connection != null)
            {
                // Only an existing connection is updated. A lazily created one receives these
                // values when it is built.
                _connection.IPAddress = this.IPAddress;
                _connection.Port = Port;
                _connection.Username = Username;
                _connection.Password = Password;
            }
        }

        #endregion

        #region IRecordingDevice Members

        /// <summary>Requests the creation of a search provider.</summary>
        /// <returns>The search provider for this recording device.</returns>
        public object CreateSearchProvider()
        {
            return new DranetiaEnduraSearchProvider(Connection);
        }

        #endregion

        public DateTime CurrentUtcTime
        {
            get 
            {
                DateTime time;
                this.GetRecorderTime(RecorderTimeType.UtcTime, out time);
                return time;
            }
        }

        public DataChannelTypeCollection DataChannelTypes
        {
            get { return new DataChannelTypeCollection(); }
        }

        public bool Equals(IDataSource other)
        {
            return base.Equals(other);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The connection is disposed only on an explicit dispose. The finalizer path leaves
            // managed objects alone.
            if (disposing && _connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>Creates a new provider for the specified camera.</summary>
        /// <param name="camera">The camera to create a provider for.</param>
        /// <returns>The created provider (as an object) or null.</returns>
        internal object CreateProvider(DranetiaEnduraSeekableCamera camera)
        {
            this.VerifyCamera(camera);

            DranetiaEnduraSearchVideoProvider rtspProvider = null;

            // A camera with no recorded segments yields null rather than reaching the provider
            // constructor, which throws on an empty list.
            if (camera.StreamParameters.Length > 0)
            {
                rtspProvider = new DranetiaEnduraSearchVideoProvider(Connection, camera);
            }

            return rtspProvider;
        }

        /// <summary>
        /// Creates the provider.
        /// </summary>
        /// <param name="camera">The camera to create a provider for.</param>
        /// <returns>The created provider (as an object) or null.</returns>
        internal object CreateProvider(DranetiaEnduraCamera camera)
        {
            this.VerifyCamera(camera);

            // This setting applies to the whole process, not just this connection. It affects
            // every later HTTP request made through ServicePointManager.
            ServicePointManager.Expect100Continue = false;
            var provider = new DranetiaEnduraLiveProvider();

            var connection = Connection.CreateVideoConnection(camera.UDN);
            var result = (DSGSReturnCodes)provider.SetStreamInfo(
                connection,
                Integral.Common.Net.NetworkUtility.MyIPAddress,
                30000,
                camera.Name);
            
            if(result == DSGSReturnCodes.DSGSNoError)
            {
                return provider;
            }

            // On failure the provider is released before null is returned. The release is skipped
            // when the provider is not a COM object.
            if (System.Runtime.InteropServices.Marshal.IsComObject(provider))
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(provider);
            }
            provider = null;
            return null;
        }

        /// <summary>Creates the provider.</summary>
        /// <param name="sapi">The Dranetia Endura SDK professional connection (SAPI).</param>
        /// <returns>The created provider (as an object) or null.</returns>
        internal object CreateProvider(DranetiaEnduraVideoConnection sapi)
        {
            var provider = new DranetiaEnduraLiveProvider();

            var result = (DSGSReturnCodes)provider.SetStreamInfo(
                sapi,
                Integral.Common.Net.NetworkUtility.MyIPAddress,
                30000,
                null);
            if (result == DSGSReturnCodes.DSGSNoError)
            {
                return provider;
            }

            if (System.Runtime.InteropServices.Marshal.IsComObject(provider))
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(provider);
            }
            provider = null;
            return null;
        }

        /// <summary>Creates the provider.</summary>
        /// <param name="DVRUdn">The DVR UDN.</param>
        /// <returns>The created provider (as an object) or null.</returns>
        internal object CreateProvider(string DVRUdn)
        {
            var provider = new DranetiaEnduraLiveProvider();

            var connection = Connection.CreateVideoConnection(DVRUdn);
            var result = (DSGSReturnCodes)provider.SetStreamInfo(
                connection,
                Integral.Common.Net.NetworkUtility.MyIPAddress,
                30000,
                null);
            if (result == DSGSReturnCodes.DSGSNoError)
            {
                return provider;
            }

            if (System.Runtime.InteropServices.Marshal.IsComObject(provider))
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(provider);
            }
            provider = null;
            return null;
        }

        /// <summary>Gets the image of the camera at the specified time.</summary>
        /// <param name="camera">The camera to retrieve the image for.</param>
        /// <param name="time">The time of the image.</param>
        /// <returns>Always null; still images are not available.</returns>
        internal Image GetImage(DranetiaEnduraCamera camera, DateTime time)
        {
            this.VerifyCamera(camera);
            // This always returns null after validating the camera.
            return null;
        }

        /// <summary>Throws an exception if the camera passed in is not supported by this source.</summary>
        /// <param name="camera">The camera to verify.</param>
        private void VerifyCamera(Camera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }
        }
    }
}
