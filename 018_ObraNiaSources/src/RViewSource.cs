using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;

using DXSharp;

using Integral.ErrorHandler;
using Integral.Archiving;
using Integral.Common.SystemInfo;

using DSEntities = GardaRia.ServiceReferences;

using DalteViaServices;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using IntegralRVProviders;
using IntegralUncompressedProviders;
using IntegralRTSPProviders;
using Equations;
using Integral.Rview;
using dsServers;
using ObraNia.Sources.Integration.MultiStream;

namespace ObraNia.Sources
{
	/// <summary>
	/// Recorder source that reaches a networked video recorder through an RViewConnection; the
	/// connection is not serialized and is rebuilt lazily after deserialization.
	/// </summary>
	[Serializable]
	internal class RViewSource : NetworkSource, IRecorder, IRemoteSource
	{
		IDVRSystem _system;
		[NonSerialized]
		RViewConnection _connection;
		StreamCollection _streams;
		/// <summary>
		/// When set, this encrypted password takes priority over the plain Password for every
		/// connection this source builds or updates.
		/// </summary>
		byte[] _encryptedPassword;

		internal RViewSource()
		{
			// Every constructor fills this list, so HasAnalogOutputs and OutputValues can count it
			// without a null check.
			AnalogOutputsInternal = new List<IAnalogOutput>();
		}
		/// <summary>
		/// Initializes a new instance of the RViewSource class.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="ipAddress"></param>
		/// <param name="username"></param>
		/// <param name="password"></param>
		internal RViewSource(string name, string ipAddress, string username, byte[] password)
			: base(name, ipAddress, 18772, username, null)
		{
			// The plain password passed to the base is null, so the connection is built from these
			// encrypted bytes instead.
			_encryptedPassword = password;
			AnalogOutputsInternal = new List<IAnalogOutput>();
		}
		/// <summary>
		/// Intializes a new instance of the RViewSource class
		/// </summary>
		/// <param name="name">The name of the recorder</param>
		/// <param name="ipAddress">The ipAddress of the recorder</param>
		/// <param name="username">The username used to authenticate with the recorder</param>
		/// <param name="password">The encrypted password used to authenticate with the recorder</param>
		/// <param name="port">The port number used to contact the recorder</param>
		internal RViewSource(string name, string ipAddress, string username, byte[] password, int port)
			: base(name, ipAddress, port, username, null)
		{
			_encryptedPassword = password;
			AnalogOutputsInternal = new List<IAnalogOutput>();
		}

		internal RViewSource(string name, string ipAddress, string username, string password, int port)
			: base(name, ipAddress, port, username, password)
		{
			AnalogOutputsInternal = new List<IAnalogOutput>();
		}

		/// <summary>
		/// A valid LiveConnection object
		/// </summary>
		internal RViewConnection RecorderConnection
		{
			get
			{
				// Created on first use and again after CloseCore or Dispose clears it, so callers
				// never see null here.
				if (_connection == null)
				{
					// Encrypted bytes win over the plain password whenever both are available.
					if (_encryptedPassword != null)
					{
						_connection = new RViewConnection(this, IPAddress, Username, _encryptedPassword, Port);
					}
					else
					{
						_connection = new RViewConnection(this, IPAddress, Username, Password, Port);
					}

					// These handlers are removed in Dispose; CloseCore drops the connection
					// without removing them.
					_connection.ConnectionStatusChanged += Connection_ConnectionStatusChanged;
					_connection.ConnectNoCredential += Connection_ConnectNoCredential;
				}

				return _connection;
			}
		}

		#region NetworkSource implementation
		/// <summary>
		/// Called when a Open Method Is Called.
		/// </summary>
		/// <returns>The value of the ConnectionStatus Property</returns>
		/// <remarks>
		/// This allows the derived classes to implment Open in as many ways 
		/// as necessary without have every call add and remove boolean flags,
		/// such as IsOpeningByPropertyChanging.
		/// </remarks>
		protected override ConnectionState OpenCore()
		{
			// Going through the property creates the connection if it does not exist yet.
			RecorderConnection.Open();
			return RecorderConnection.ConnectionStatus;
		}

		/// <summary>
		/// Called when a Close Method Is Called.
		/// </summary>
		/// <remarks>
		/// This divides the functions of closing from the invocation of a the 
		/// EventArgs and the setting of the properties, which then sets a 
		/// inprogress flag until all the steps are completed.
		/// </remarks>
		protected override void CloseCore()
		{
			//disconnect the StreamProvider
			if (_connection != null)
			{
				// The connection is dropped here, so the next RecorderConnection access builds a
				// new one from the current settings.
				_connection.Close();
				_connection = null;
			}

			if (_streams != null)
			{
				// Stream.Source is cleared so detached streams no longer point at a recorder that
				// has closed.
				foreach (IStream stream in _streams)
				{
					stream.Source = null;
				}
				_streams.Clear();
				_streams = null;
			}
		}

		protected override void OnConnectionInformationChanged(
			string hostname, string ipaddress, int port,
			string username, string password)
		{
			// Reading RecorderConnection may create a connection here, which already holds the new
			// values.
			RecorderConnection.IPAddress = ipaddress;
			RecorderConnection.Port = port;
			RecorderConnection.Username = username;
			if (_encryptedPassword != null)
			{
				// A stored encrypted password overrides the plain password passed in.
				RecorderConnection.EncryptedPassword = this._encryptedPassword;
			}
			else
			{
				RecorderConnection.Password = password;
			}
		}

		/// <summary>
		/// This method is called whenever the object needs to change connections
		/// on, for instance, an RestoreState or when a property is set.
		/// </summary>
		/// <param name="oldStreams"></param>
		protected override StreamCollection GetStreams(StreamCollection oldStreams)
		{
			StreamCollection streams = new StreamCollection();
			// With no connection the collection stays empty, and MatchStreams reconciles that
			// against the old streams.
			if (_connection != null)
			{
				DSSystem sys = DSSystem;
				if (null != sys)
				{
					// On a DigitalSENTRY system the cameras come from the system, and audio is
					// added only when the user holds the AudioMonitor right.
					streams.AddRange(sys.GetCameras(this));
					try
					{
						if (sys.HasUserRight(UserRightList.AudioMonitor))
							streams.AddRange(_connection.GetAudioChannels());
					}
					catch (Exception)
					{
						// The server may not support this call so just ignore
					}
				}
				else
				{
					// Without a DSSystem, cameras and audio come straight from the recorder and no
					// user-right check is made.
					streams.AddRange(_connection.GetCameras());
					streams.AddRange(_connection.GetAudioChannels());
				}
				// Data channels always come from the recorder connection, whatever the system
				// type.
				streams.AddRange(_connection.GetDataChannels());
			}
			return MatchStreams(streams, oldStreams);
		}
		/// <summary>
		/// Called by RViewConnection when the connection state changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Connection_ConnectionStatusChanged(object sender, ConnectionStateEventArgs e)
		{
			ConnectionStatus = e.ConnectionState;
		}

		private void Connection_ConnectNoCredential(object sender, EventArgs e)
		{
			OnConnectNoCredential(e);
		}
		#endregion
		#region IAnalog Implementation

		#region Properties
		/// <summary>
		/// HasAnalogOutpus, is true if there are analogOutputs configure for the recorder.
		/// </summary>
		public bool HasAnalogOutputs
		{
			get
			{
				return this.AnalogOutputsInternal.Count > 0;
			}
		}

		/// <summary>
		/// OutputValue, an one dimensional array of boolen that represents whether the
		/// analog output with the associate array index is use or not
		/// 
		/// Note: currently there are only 4 analog outputs
		/// </summary>
		public List<bool> OutputValues
		{
			get
			{
				List<bool> values = new List<bool>(4);
				// Always returns four entries, one per board number 0 to 3; for example, outputs
				// on boards 0 and 2 give true, false, true, false.
				for (int i = 0; i < 4; i++)
				{
					int boardNumber = i; // avoid access to modifeid closure
					values.Add(this.AnalogOutputsInternal.Exists(output => output.BoardNumber == boardNumber));
				}
				return values;
			}
		}
		/// <summary>
		/// AnalogOutputs, is a collection of of analog outputs for this recorder.
		/// </summary>
		public List<IAnalogOutput> AnalogOutputs
		{
			get
			{
				// Returns a copy, so callers cannot change the internal list through this
				// property.
				return new List<IAnalogOutput>(this.AnalogOutputsInternal);
			}
		}

		/// <summary>
		/// Internal storage for the analog outputs of this recorder
		/// </summary>
		protected internal List<IAnalogOutput> AnalogOutputsInternal
		{
			get;
			set;
		}
		#endregion
		#endregion

		/// <remarks>
		/// The login property is obsolete. Use the Username property instead
		/// </remarks>
		[Obsolete("Login is obselete. Use Username instead")]
		public string Login
		{
			get { return Username; }
			set { Username = value; }
		}

		/// <summary>
		/// EncryptedPassword, set the password used to log in to this RView recorder
		/// in encrypted byte form
		/// </summary>
		public byte[] EncryptedPassword
		{
			set
			{
				this._encryptedPassword = value;
				// Reading RecorderConnection may create a connection, which then starts with this
				// password.
				RecorderConnection.EncryptedPassword = value;
			}
		}

		/// <summary>
		/// Gets the number of minutes ahead or behind the recorder is from UTC.
		/// </summary>
		public TimeSpan RecorderLocalTimeBias
		{
			get
			{
				// The recorder reports the bias in minutes, so a bias of -300 becomes a TimeSpan
				// of minus five hours. Before a connection exists the bias is 0, rather than
				// creating one just to read the value.
				return new TimeSpan(0, 0, _connection == null ? 0 : RecorderConnection.GetRecorderLocalTimeBias(), 0, 0);
			}
		}

		/// <summary>
		/// Gets the IDVRSystem object that manages this recorder
		/// </summary>
		public IDVRSystem DVRSystem
		{
			get
			{
				if (_system == null)
				{
					// If the recorder reports the address of its owning system, that system is
					// found or created and logged in.
					if (!string.IsNullOrEmpty(SystemAddress))
					{
						_system = SystemFactory.FindOrCreateSystem<IDVRSystem>(SystemAddress, Port, Username, Password);
						if (_system != null && _system.ConnectionStatus != ConnectionState.LoggedIn)
						{
							_system.Open();
						}
					}
					else	// No system allocated on recorder. Attempt connect anyway.
					{
						// With no system address, the recorder's own address is tried as the
						// system, and the result is kept only if that system lists this recorder.
						_system = SystemFactory.FindOrCreateSystem<IDVRSystem>(IPAddress, Port, Username, Password);
						if (_system.ConnectionStatus != ConnectionState.LoggedIn)
						{
							_system.Open();
						}
						if (_system != null)
						{
							if (!_system.Recorders.Contains(this))
							{
								// Not part of this system.
								_system = null;
							}
						}
						else
						{
							_system = null;
						}
					}
				}
				// Callers get either a system or an exception, never null.
				if (_system == null)
				{
					throw new ApplicationException(Properties.Resources.ConnectToSystemRatherThanRecorder
						+ " " + Properties.Resources.Contact_ContactIntegralForFreeUpgrade);
				}

				return _system;
			}
			internal set
			{
				_system = value;
			}
		}

		private DSSystem DSSystem
		{
			get
			{
				// DVRSystem throws when there is no system, so this turns that case into null for
				// the DigitalSENTRY checks.
				try
				{
					return DVRSystem as DSSystem;
				}
				catch (Exception)
				{
					// Ignore - not available
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the maximum number of cameras that are supported for this RViewStream.
		/// If the SystemType for this recorder is DigitalSENTRY then 
		/// DSSystem.DigitalSentrySortedStreams.Count is retrieved;
		/// Otherwise the value is retrieved from the recorder
		/// </summary>
		public int MaxSupportedCameras
		{
			get
			{
				// Returns 0 while disconnected and never asks the recorder for a value.
				if (IsConnected)
				{
					// Check for DigitalSENTRY
					DSSystem sys = DSSystem;
					if (null != sys)
					{
						return sys.MaxSupportedCameras(this);
					}

					return RviewMaxSupportedCameras;
				}
				return 0;
			}
		}

		/// <summary>
		/// Gets the SystemType for this Rview Recorder. This will always return DigitalSENTRY
		/// or DVX
		/// </summary>
		public SystemType DVRType
		{
			get
			{
				// Any server type other than DigitalSENTRY is reported as DVX.
				if (RecorderConnection.ServerType == ServerType.DigitalSENTRY)
				{
					return SystemType.DigitalSENTRY;
				}
				else
				{
					return SystemType.DVX;
				}
			}
		}

		public uint DVRVersion
		{
			get
			{
				return RecorderConnection.RecorderVersion;
			}
		}

		/// <summary>
		/// The time type is passed through as given; the recorder returns local time whatever type
		/// is requested.
		/// </summary>
		public bool GetRecorderTime(RecorderTimeType timetype, out DateTime dtRecorder)
		{
			//while RView receives LocalTimeType as parameter, we always get local time.
			return RecorderConnection.GetRecorderTime(timetype, out dtRecorder);
		}

		public int StartRecording(Guid guid, RecordCameraInfo CameraInfo)
		{
			return RecorderConnection.StartRecording(guid, CameraInfo);
		}

		public int StopRecording(Guid guid)
		{
			return RecorderConnection.StopRecording(guid);
		}

		public void SendActivEyeFrameData(int cameraNumber, byte[] eyeFrameData)
		{
			RecorderConnection.SendActivEyeFrameData(cameraNumber, eyeFrameData);
		}

		public void SetOutput1x1(short nBoard, short nOutput, short nInput)
		{
			RecorderConnection.SetOutput1x1(nBoard, nOutput, nInput);
		}

		public void SetMultiLayout(short nBoard,short nAnalogOutput, short nLayout, Object cams)
		{
			RecorderConnection.SetMultiLayout(nBoard, nAnalogOutput, nLayout, cams);
		}

		public void SetMultiLayout(short nBoard, short nLayout, Object cams)
		{
			// Uses analog output 0 on the given board.
			SetMultiLayout(nBoard, 0, nLayout, cams);
		}

		public void InsertSampleExtraData(int CameraNum, Guid Handle, bool StartInsertion, int DisplayTime, SampleExtraDataType SampleExtraDataType, Byte[] SampleExtraData)
		{
			RecorderConnection.InsertSampleExtraData(CameraNum, Handle, StartInsertion, DisplayTime, SampleExtraDataType, SampleExtraData);
		}

		[Obsolete("GetCamera is obselete. Use Streams.AudioChannels.FindByNumber() instead.")]
		public IAudioChannel GetAudioChannel(int channelNumber)
		{
			return Streams.AudioChannels.FindByNumber(channelNumber);
		}

		[Obsolete("GetCamera is obselete. Use Streams.Cameras.FindByNumber() instead.")]
		public ICamera GetCamera(int cameraNumber)
		{
			return Streams.Cameras.FindByNumber(cameraNumber);
		}

		/// <summary>
		/// Fires when connection encounters an error where no credentials are supplied. 
		/// Please neither the passwordinvalid not server unavailable event are fired.
		/// </summary>
		public event EventHandler ConnectNoCredential;

		/// <summary>
		/// Raises the ConnectNoCredential event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnConnectNoCredential(EventArgs e)
		{
			// The handler is copied first so an unsubscribe on another thread cannot null it
			// between the check and the call.
			EventHandler closeHandler = ConnectNoCredential;
			if (closeHandler != null)
			{
				closeHandler(this, e);
			}
		}
		#region IDataSource Members

		private DataChannelTypeCollection _dataChannelTypes;

		/// <summary>
		/// Gets the DataChannelType collection for this recorder.
		/// </summary>
		public DataChannelTypeCollection DataChannelTypes
		{
			get
			{
				// Built on first use; the single type has id 0 and its column order is fixed by
				// CreateDataChannelType.
				if (_dataChannelTypes == null)
					_dataChannelTypes = new DataChannelTypeCollection(new IDataChannelType[] { CreateDataChannelType() });
				return _dataChannelTypes;
			}
		}

		private IDataChannelType CreateDataChannelType()
		{
			// Columns are added in this order; readers of recorder notifications may rely on it,
			// so reordering can break them.
			IList<IDataField> columns = new List<IDataField>();
			DataField field = null;

			field = new DataField(this, "Camera Number", DataFieldType.Number);
			columns.Add(field);
			field = new DataField(this, "Frame Count", DataFieldType.Number);
			columns.Add(field);
			field = new DataField(this, "Start Time", DataFieldType.DateTime);
			columns.Add(field);
			field = new DataField(this, "End Time", DataFieldType.DateTime);
			columns.Add(field);
			field = new DataField(this, "IsActive", DataFieldType.String);
			columns.Add(field);
			field = new DataField(this, "DataSize", DataFieldType.Number);
			columns.Add(field);
			field = new DataField(this, "Bias", DataFieldType.Number);
			columns.Add(field);
			field = new DataField(this, "Alarmed", DataFieldType.String);
			columns.Add(field);
			field = new DataField(this, "Event Type", DataFieldType.String);
			columns.Add(field);
			field = new DataField(this, "Standard Bias", DataFieldType.Number);
			columns.Add(field);
			field = new DataField(this, "Daylight Bias", DataFieldType.Number);
			columns.Add(field);
			field = new DataField(this, "Daylight Savings Active", DataFieldType.String);
			columns.Add(field);
			field = new DataField(this, "Event ID", DataFieldType.String);
			columns.Add(field);
			field = new DataField(this, "Camera Name", DataFieldType.String);
			columns.Add(field);
			field = new DataField(this, "Alarm Number", DataFieldType.Number);
			columns.Add(field);
			field = new DataField(this, "Alarm Name", DataFieldType.String);
			columns.Add(field);
			field = new DataField(this, "Video Scene Loss", DataFieldType.String);
			columns.Add(field);
			field = new DataField(this, "Trigger", DataFieldType.Number);
			columns.Add(field);
			field = new DataField(this, "Trigger Type", DataFieldType.String);
			columns.Add(field);

			return new DataChannelType(this, 0, Properties.Resources.RecorderNotifications, true, true,
				Properties.Resources.RecorderNotifications, columns, null);
		}
		#endregion

		/// <summary>
		/// Gets a value indicating the computer id assigned for the recorder.
		/// </summary>
		public uint ComputerId
		{
			get
			{
				return RecorderConnection.ComputerId;
			}
		}

		/// <summary>
		/// Gets the address of the DigitalSENTRY system or ViconnetDVX software to which 
		/// this recorder is connected.
		/// </summary>
		public string SystemAddress
		{
			get
			{
				return RecorderConnection.SystemAddress;
			}
		}

		/// <summary>
		/// Gets/Sets optional physical location used when uploading a status event
		/// with Health Monitoring.
		/// </summary>
		public string SystemLocation { get; set; }

		/// <summary>
		/// Retrieves a SearchProvider for this recorder source
		/// </summary>
		/// <returns></returns>
		public object CreateSearchProvider()
		{
			return new RViewSearchProvider(this);
		}

		/// <summary>
		/// Gets the current UTC time from recorder.
		/// </summary>
		public DateTime CurrentUtcTime
		{
			get
			{
				DateTime dtRecorder;
				GetRecorderTime(RecorderTimeType.UtcTime, out dtRecorder);
				return dtRecorder;
			}
		}

		public void Init()
		{
		}

		#region IAudioServer Members

		public AudioChannelInfo[] AudioChannelInfo
		{
			// Returns null, not an empty array, so callers must check for null.
			get { return null; /* Not supported; */ }
		}

		public void SetAudioRecordEnable(int channelNumber, AudioRecordOption value)
		{
			RecorderConnection.SetAudioRecordEnable(channelNumber, value);
		}

		public AudioRecordOption GetAudioRecordEnable(int channelNumber)
		{
			return RecorderConnection.GetAudioRecordEnable(channelNumber);
		}

		public void SetAudioMonitorEnable(int channelNumber, bool value)
		{
			RecorderConnection.SetAudioMonitorEnable(channelNumber, value);
		}

		public bool GetAudioMonitorEnable(int channelNumber)
		{
			return RecorderConnection.GetAudioMonitorEnable(channelNumber);
		}

		public void SetAudioChannelName(int channelNumber, string name)
		{
			RecorderConnection.SetAudioChannelName(channelNumber, name);
		}

		public string GetAudioChannelName(int channelNumber)
		{
			return RecorderConnection.GetAudioChannelName(channelNumber);
		}

		public IAudioAssociation GetAudioAssociation(int cameraNumber)
		{
			return RecorderConnection.GetAudioAssociation(cameraNumber);
		}

		public IList<SystemUser> ConnectedUsers
		{
			get
			{
				return RecorderConnection.GetConnectedUsers();
			}
		}

		public void SetAudioAssociation(int cameraNumber, IAudioAssociation audioAssoc)
		{
			RecorderConnection.SetAudioAssociation(cameraNumber, audioAssoc);
		}

		public void Update()
		{
			RecorderConnection.Update();
		}

		#endregion

		/// <summary>
		/// responsible for NetworkSource cleanup
		/// </summary>
		/// <param name="disposing">if true will dispose connection</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_connection != null)
				{
					// Handlers are removed before disposal so that a late status event cannot
					// reach a disposed source.
					_connection.ConnectionStatusChanged -= Connection_ConnectionStatusChanged;
					_connection.ConnectNoCredential -= Connection_ConnectNoCredential;
					_connection.Dispose();
					_connection = null;
				}
			}
			base.Dispose(disposing);
		}

		internal RViewConnection CloneConnection()
		{
			// Builds a separate connection with the same address and credentials, not a shared
			// one; the plain Password is used, not the encrypted bytes.
			return new RViewConnection
			{
				IPAddress = IPAddress,
				Port = Port,
				Username = Username,
				Password = Password,
				Owner = this
			};
		}

		/// <summary>
		/// Internal Methods
		/// </summary>
		/// <param name="camera"></param>
		/// <returns></returns>
		internal object CreateProvider(RViewCamera camera)
		{
			VerifyCamera(camera);

			object provider = null;
			// The uncompressed provider is considered only for local, single-stream cameras that
			// are not on ECP encoder cards.
			bool useUncompressed = Stream.AllowUncompressedProviders &&
				(Type & SourceType.Local) == SourceType.Local &&	// Only want to use this for local capture
				!camera.IsMultiStream &&							// Do not use for multistream for now
				camera.CaptureHardware.Category != CaptureHardwareCategory.ECP;	// do not use for encoder cards
			if (useUncompressed)
			{
				ILocalLiveProvider uncompressedProvider = null;
				try
				{
					// Verify Admin privileges
					System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
					System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
					// The uncompressed provider is created only when the process runs as
					// Administrator; otherwise it stays null and the compressed path below is
					// used.
					if (principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
					{
						// protect against page faults
						if( !camera.HasVideo )
						{
							ErrorDebug.DebugMsg("Trying to CreateProvider for camera with no video");
							uncompressedProvider = null;
						}
						else
							uncompressedProvider = new CLocalLiveProviderClass();
					}

				}
				catch (Exception ex)
				{
					ErrorDebug.DebugMsg("Failed to instantiate the UncompressedProvider: {0}", ex);
					uncompressedProvider = null;
				}
				if (uncompressedProvider != null)
				{
					var res = DSGSReturnCodes.DSGSError;
					try
					{
						// The last argument, 30, is passed as given; any failure or a non-OK code
						// releases this provider and falls back to the compressed one.
						res = (DSGSReturnCodes)uncompressedProvider.SetStreamInfo(IPAddress, Username, Password, Port, camera.Number, camera.Name, 30);
					}
					catch (Exception ex)
					{
						ErrorDebug.DebugMsg("Failed to set stream info for UncompressedProvider: {0}", ex);
					}
					if (res == DSGSReturnCodes.DSGSNoError)
					{
						provider = uncompressedProvider;
					}
					else
					{
						// A rejected COM provider is released at once rather than left for the
						// finalizer.
						if (Marshal.IsComObject(uncompressedProvider))
							Marshal.FinalReleaseComObject(uncompressedProvider);
						uncompressedProvider = null;
					}
				}
			}
			if (provider == null)
			{
				IRVLiveVideoProvider videoProvider = null;
				// Multistream cameras use a managed provider sized by the number of stream ids;
				// other cameras use the COM provider.
				if (camera.IsMultiStream)
				{
					videoProvider = new RVMultiStreamLiveSampleProvider(camera.MultiStreamIds.Length, camera.FrameRate, camera.CameraName);
				}
				else
				{
					videoProvider = new CRVLiveVideoProviderClass();
				}
				// The throttle key is the owning system's address, so every recorder in one system
				// shares a single bandwidth throttle; DVRSystem throws if no system exists.
				DSGSReturnCodes res = (DSGSReturnCodes)videoProvider.SetStreamInfo(IPAddress, Username, Password, Port, camera.Number);
				(videoProvider as IBandwidthThrottleProvider).SetThrottleKey((camera.Source as RViewSource).DVRSystem.IPAddress);
				if (res == DSGSReturnCodes.DSGSNoError)
				{
					provider = videoProvider;
				}
				else
				{
					if (Marshal.IsComObject(videoProvider))
						Marshal.FinalReleaseComObject(videoProvider);
					videoProvider = null;
				}
			}
			return provider;
		}

		internal object RenderAudio(RViewAudioChannel channel)
		{
			return RecorderConnection.RenderAudio(channel);
		}

		internal void UnrenderAudio(RViewAudioChannel channel)
		{
			RecorderConnection.UnrenderAudio(channel);
		}

		/// <summary>
		/// Without a DSSystem, default OSD settings are returned instead of an error.
		/// </summary>
		internal VideoOSDSettings GetOSDDefaults(RViewCamera camera)
		{
			VerifyCamera(camera);
			DSSystem rsys = DSSystem;
			if (null != rsys)
			{
				return rsys.GetCameraOSDSettings(camera);
			}
			return new VideoOSDSettings();
		}

		internal void SaveOSDDefaults(RViewCamera camera, VideoOSDSettings settings)
		{
			VerifyCamera(camera);
			DSSystem rsys = DSSystem;
			if (null != rsys)
			{
				rsys.SaveCameraOSDSettings(camera, settings);
				return;
			}
			// Saving needs a DSSystem; unlike GetOSDDefaults, which falls back to defaults, this
			// throws.
			throw new InvalidOperationException("This recorder does not have a DSSystem, cannot save OSD Settings.");
		}

		internal int RviewMaxSupportedCameras
		{
			get
			{
				// Returns 0 before a connection exists, rather than creating one just to read the
				// value.
				return _connection == null ? 0 : RecorderConnection.MaxSupportedCameras;
			}
		}

		internal bool IsPtzEnabled(RViewCamera camera)
		{
			VerifyCamera(camera);

			RViewSource rviewSource = (RViewSource)camera.Source;
			// On DigitalSENTRY, PTZ support comes from the camera's own data; on other types it is
			// asked of the recorder.
			if (rviewSource.DVRType == SystemType.DigitalSENTRY)
			{
				return camera.IsPTZCamera;
			}
			else
			{
				return RecorderConnection.GetPTZControlEnable(camera.Number);
			}
		}

		// PTZ requires closely tracking request/response
		// Therefore we use a private connection.
		internal RViewConnection PtzConnection
		{
			get;
			set;
		}

		private object PtzConnectionLock = new object();

		internal int SendPtzCommand(RViewCamera camera, short functionType,
			short panSpeedOrPreset, short tiltSpeed, short reserved,
			short ptzFunction)
		{
			VerifyCamera(camera);

			// Try our best to isolate PTZ requests/responses. However, PTZ commands should never overlap.
			lock (PtzConnectionLock)
			{
				if (null == PtzConnection)
				{
					// PtzConnection is created once and then kept; the command itself is still
					// sent over RecorderConnection.
					PtzConnection = CloneConnection();
				}

				// Camera numbers are zero-based here, but the recorder expects one-based numbers,
				// so camera 0 is sent as 1.
				return RecorderConnection.SendPTZCameraCommand(functionType, (Int16)(camera.Number + 1), panSpeedOrPreset, tiltSpeed, reserved, ptzFunction);
			}
		}

		internal int GetMaxPtzPreset(RViewCamera camera)
		{
			VerifyCamera(camera);

			RViewSource rviewSource = (RViewSource)camera.Source;
			if (rviewSource.DVRType == SystemType.DigitalSENTRY)
			{
				return camera.MaxPTZPresets;
			}
			else
			{
				// One-based camera number, as in SendPtzCommand.
				return RecorderConnection.GetMaxPTZPreset(camera.Number + 1);
			}
		}

		internal void SetCameraName(RViewCamera camera, string CameraName)
		{
			VerifyCamera(camera);
			RecorderConnection.SetCameraName(camera.Number, CameraName);
		}

		/// <summary>
		/// Rejects a null camera, or one whose Source is another object, so commands cannot go to
		/// the wrong recorder.
		/// </summary>
		private void VerifyCamera(RViewCamera camera)
		{
			if (camera == null)
				throw new ArgumentNullException("camera");

			if (!object.ReferenceEquals(camera.Source, this))
				throw new ArgumentException("stream not owned by recorder.");
		}

		#region IRemoteSource Members

		/// <summary>
		/// Gets the maximum number of cameras that may be remotely displayed at one time.
		/// </summary>
		public int MaxCameraStreams
		{
			get
			{
				int count = 0;
				IDVRSystem sys = DVRSystem;
				if (sys is IRemoteSystem)
				{
					// Returns 0 when the owning system has no remote-stream limit.
					count = ((IRemoteSystem)sys).MaxCameraStreams;
				}
				return count;
			}
		}

		/// <summary>
		/// Gets a value indicating if this recorder source is external to the current system.
		/// </summary>
		public bool IsRemoteSource
		{
			get
			{
				return !IsLocal;
			}
		}

		/// <summary>
		/// Determines if the specified camera stream may be opened.  This method honors the
		/// MaxCameraStreams setting for the recorders owning system.
		/// </summary>
		/// <param name="pStream"></param>
		/// <returns></returns>
		public bool AllowRemoteStream(IStream pStream)
		{
			bool bAllowed = true;
			if (IsRemoteSource)
			{
				IDVRSystem sys = DVRSystem;
				// The check counts the stream only when remote mode and restriction are both on; a
				// limit of 0 or less allows any number of streams without counting them.
				if (sys is IRemoteSystem && ((IRemoteSystem)sys).RemoteModeEnabled && ((IRemoteSystem)sys).RestrictCameraStreams)
				{
					int maxAllowed = ((IRemoteSystem)sys).MaxCameraStreams;
					if (maxAllowed > 0)
					{
						// A granted stream raises the count, and every allowed stream must later
						// be matched by DecrementRemoteStream.
						if (((IRemoteSystem)sys).ActiveCameraStreams < maxAllowed)
						{
							((IRemoteSystem)sys).IncrementStreamCount();
						}
						else
						{
							bAllowed = false;
						}
					}
				}
			}
			return bAllowed;
		}

		/// <summary>
		/// Decrements the remote camera stream count; see AllowRemoteStream.
		/// </summary>
		public void DecrementRemoteStream()
		{
			if (IsRemoteSource)
			{
				IDVRSystem sys = DVRSystem;
				// Unlike AllowRemoteStream, this ignores RemoteModeEnabled and the limit value, so
				// it can decrement streams that were never counted.
				if (sys is IRemoteSystem && ((IRemoteSystem)sys).RestrictCameraStreams)
				{
					((IRemoteSystem)sys).DecrementStreamCount();
				}
			}
		}

		#endregion
	}
}
