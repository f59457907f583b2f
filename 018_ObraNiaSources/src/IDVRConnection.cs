using System;
using System.Collections.Generic;
using System.Net.Configuration;
using Microsoft.Win32;

namespace ObraNia.Sources
{
    /// <summary>
    /// Describes types of information that can be passed to the Recorder DVRR
    /// </summary>
    [Serializable]
    [Flags]
    public enum RecorderEventType
    {
        /// <summary>
        /// Use to disable notification for all camera hardware alarm events
        /// </summary>
        HardAlarm = 0x01,

        /// <summary>
        /// Use to disable notification for all camera trigger events
        /// </summary>
        Trigger = 0x02,

        /// <summary>
        /// Use to disable notification for all camera motion events
        /// </summary>
        Motion = 0x04,

        /// <summary>
        /// Use to disable notification for all camera VideoLoss events
        /// </summary>
        VideoLoss = 0x08,

        /// <summary>
        /// Use to disable notification for all serial input events
        /// </summary>
        Serial = 0x10,

        /// <summary>
        /// Use to disable notification for all camera software hardware alarm events
        /// </summary>
        SoftAlarm = 0x20,

        /// <summary>
        /// Use to disable notification for all Manual Behavior events
        /// </summary>
        Manual = 0x40,

        /// <summary>
        /// Use to disable notification for all camera Analytics events
        /// </summary>
        Analytics = 0x80,

        /// <summary>
        /// An alarm's stop; two bits, so no single recorder event index decodes to it.
        /// </summary>
        Stop = 0x300,

        /// <summary>
        /// Unknown use
        /// </summary>
        Unknown = 0x0400,

        /// <summary>
        /// Enables notification of all device events
        /// </summary>
        EnableAll = HardAlarm | Trigger | Motion | VideoLoss | Serial | SoftAlarm | Manual | Analytics,

        /// <summary>
        /// Disables notification of all device events
        /// </summary>
        DisableAll = 0
    }

    /// <summary>
    /// Numeric values identify event data kinds and differ from the RecorderEventType flag bits, so
    /// one cannot be cast to the other.
    /// </summary>
    internal enum RecorderEventDataType
    {
        Unknown = 0,
        Motion = 1,
        HardAlarm = 2, 
        SoftAlarm = 3,
        HardTrigger = 4, 
        VideoLoss = 5,
        AlarmGuid = 6,
        Analytics = 7,
    }

    /// <summary>
    /// Values are positional; inserting a member shifts every later value, including None and
    /// Unknown.
    /// </summary>
    internal enum eAnalyticsType
    {
        AbandonedObject = 0,
        AdaptiveMotion = 1,
        CameraSabotage = 2,
        DirectionalMotion = 3,
        ObjectRemoval = 4,
        Loitering = 5,
        StoppedVehicle = 6,
        AreaOfInterest = 7,
        TripWire = 8,
        AbsoluteTemperatureThreshold = 9,
        SelfReferencedTemperatureThreshold = 10,
        RelativeTemperatureThreshold = 11,
        None = 12,
        Unknown = 13,
    }

    /// <summary>
    /// Describes the format of the time returned by the recorder
    /// </summary>
    public enum RecorderTimeType
    {
        UtcTime = 0,
        LocalTime = 1,
    }

    /// <summary>
    /// Plain values, not flags, so exactly one trigger kind is chosen.
    /// </summary>
    public enum RecorderTriggerType
    {
        None = 0,
        Motion = 1,
        Input = 2,
    }

    /// <summary>
    /// Describes the format of extra data attached to a sample
    /// </summary>
    public enum SampleExtraDataType
    {
        RawData = 0,
        IntegralImage = 1,
        ActiveAlert = 2,
        IPIX = 3,
        DSIMAGEINFO = 4,
        TD = 5,
        MPEG4Frame = 6,
        EventTextWithBox = 7,
        MotionTriggers = 8,
        RTSPInfo = 9,
        AnalyticsObject = 10,
        EnduraCameraMotion = 11,
        EnduraDrawingPrimitives = 12,
    }

    /// <summary>
    /// Type of security system
    /// </summary>
    [Flags]
    public enum SystemType
    {
        /// <summary>
        /// ValueDiffer is -1, so every bit is set; testing it with HasFlag or a mask against any
        /// other member gives true.
        /// </summary>
        ValueDiffer = -1,
        Unknown = 0,
        DigitalSENTRY = 1,
        DalteViaPoint = 2,
        DVX = 4,
        Dranetia4000 = 8,
        Dranetia8x00 = 16,
        Dranetia4x00 = 32,
        DranetiaEndura = 64,
        Local = 128,
        Search = 256,
        DSeries = 512,
        Rview = 1024,
        Similator = 2048,
        DX2000 = 4096,
        Remote = 8192,
        Supervisor = 16384,
        DataVault = 32768,
        ProtocolAccessServer = 65536,
        Blackjack = 131072,
        QuattroBlackjack = 262144,
        GrandEye = 524288,
        DvsNetwork = 1048576,
        Client = 2097152,
    }

    /// <summary>
    /// Describes the list of rights for which a user can be granted
    /// </summary>
    public enum UserRightList : int
    {
        __UNKNOWN = 0,
        AudioMonitor = 1,
        AnalogOutputUser = 2,
        ChangeColors = 3,
        ReportsInClient = 4,
        PTZUser = 5,
        ZoneAdmin = 6,
        CriticalMessage = 7,
        WarningMessage = 8,
        InformationalMessage = 9,
        DeleteComputer = 10,
        AlarmActivity = 11,
        AlarmClearer = 12,
        ConfigManager = 13,
        ConfigViewer = 14,
        EventViewer = 15,
        ExportUser = 16,
        LiveVideo = 17,
        NoConfig = 18,
        PrintUser = 19,
        RecordedVideoViewer = 20,
        UserAdmin = 21,
        ApplicationExit = 22,
        ErrorViewer = 23,
        ManualRecord = 24,
        ChangePassword = 25,
        DisableErrorMonitor = 26,
        DisableEventMonitor = 27,
        DatabaseAdmin = 28,
        PTZAdmin = 29,
        // Rights of the other servers; matched by these names (see DSSystem.GetUserRightString).
        ViewAlerts = 30,
        SURVEYOR_DASHBOARD = 31,
        RetrieveBlackjackEvents = 32,
        SubscribeBlackjackConfig = 33,
        SubscribeRoles = 34,
        PublicSettings = 35
    }

    /// <summary>
    /// This interface exposes the Recorder DVRR's control functionality
    /// </summary>
    /// <remarks>
    /// <para>This interface MUST be released properly or a leak will occur as
    /// the object created and returned through this interface contains a 
    /// connection to the underlying Recorder DVRR.</para>
    /// </remarks>
    public interface IRecorder : INetworkSource, ISearchableSource, IDataSource
    {
        /// <summary>
        /// Write-only, so the password can be set but never read back through this interface.
        /// </summary>
        byte[] EncryptedPassword
        {
            set;
        }

        /// <summary>
        /// gets the Recorder DVRR time.
        /// </summary>
        /// <param name="timetype">The format to return the time in.</param>
        /// <param name="dtRecorder">A <b>DateTime</b> representing the 
        /// Recorder DVRR's time.</param>
        /// <returns><b>True</b> if the call succeeded or <b>false</b> if it 
        /// failed.</returns>
        bool GetRecorderTime(RecorderTimeType timetype, out DateTime dtRecorder);

        /// <summary>
        /// gets the Recorder DVRR time bias.
        /// </summary>
        /// <remarks>
        /// <para>These statements should produce the same result:</para>
        /// <para>
        /// <code>
        /// DateTime gmt = DateTime.UtcNow;
        /// <br/>
        /// DateTime servertime1 = gmt + recorder.LocalTimeBias;
        /// <br/>
        /// recorder.GetRecorderTime(RecorderTimeType.UtcTime, out gmt);
        /// <br/>
        /// DateTime servertime2 = gmt;
        /// </code>
        /// </para>
        /// </remarks>
        TimeSpan RecorderLocalTimeBias { get; }

        /// <summary>
        /// Starts recording for a given camera index.
        /// </summary>
        /// <param name="guid">Camera Guid</param>
        /// <param name="CameraInfo">CamerInfo structure containing specific 
        /// information for the start of recording</param>
        /// <returns>Non-zero value on error.  Numeric value indicates error code.</returns>
        int StartRecording(Guid guid, RecordCameraInfo CameraInfo);

        /// <summary>
        /// Stops recording for a given camera index
        /// </summary>
        /// <param name="guid">Camera Guid</param>
        /// <returns>Non-zero value on error.  Numeric value indicates error code.</returns>
        int StopRecording(Guid guid);

        /// <summary>
        /// Sends eye tracking data to the guid provided
        /// </summary>
        /// <param name="cameraNumber">Camera Number</param>
        /// <param name="eyeFrameData">ActivEye frame data</param>
        /// <remarks>Specific for ActivEye eye tracking data</remarks>
        void SendActivEyeFrameData(int cameraNumber, byte[] eyeFrameData);

        /// <summary>
        /// Updates DalteViaPoint system with what streams are active
        /// </summary>
        /// <remarks>Specific for DalteViaPoint</remarks>
        void Update();

        /// <summary>
        /// Raised when a connection needs credentials that have not been supplied.
        /// </summary>
        event EventHandler ConnectNoCredential;

        /// <summary>
        /// Update camera security status
        /// </summary>
        /// <param name="CameraNum">Camera number to send data to</param>
        /// <param name="Handle">Unique id for specific data to be updated</param>
        /// <param name="StartInsertion">Set to true if data is being inserted into the stream</param>
        /// <param name="DisplayTime">How long to display in ms</param>
        /// <param name="SampleExtraDataType">Extra data format type</param>
        /// <param name="SampleExtraData">Extra data according to specified format type</param>
        /// <remarks>
        /// Use this method to insert extra data in the live viewer to 
        /// comply to security setup requirements, for example when
        /// video is corrupt.
        /// </remarks>
        void InsertSampleExtraData(int CameraNum, Guid Handle, bool StartInsertion, int DisplayTime, SampleExtraDataType SampleExtraDataType, byte[] SampleExtraData);


        /// <summary>
        /// Get the audio association from server for the camera index provided
        /// </summary>
        /// <param name="cameraNumber">Camera number to provide audio associate for</param>
        /// <returns>IAudioAssociation interface</returns>
        /// <remarks>Audio Associations allow a channel of audio to be turned on when a camera
        /// is live or playing back video.</remarks>
        IAudioAssociation GetAudioAssociation(int cameraNumber);

        /// <summary>
        /// Set the audio association from server for the camera index provided
        /// </summary>
        /// <param name="cameraNumber">Camera number to provide audio associate for</param>
        /// <param name="audioAssoc">IAudioAssociation interface to send</param>
        /// <remarks>Used when modifying audio associations</remarks>
        void SetAudioAssociation(int cameraNumber, IAudioAssociation audioAssoc);

        /// <summary>
        /// Return the number of cameras supported by the given DVR.  This count
        /// is independent of hardware or external servers.  
        /// </summary>
        /// <example>
        /// For instance a recorder with 32 Live Servers will still have 
        /// SupportedCameraCount equal to 16 for a Dranetia 8000 or 32 for a 
        /// DigitalSentry server.  This is independent of the number of 
        /// actual cameras connected to each server.  
        /// </example>
        int MaxSupportedCameras { get; }

        /// <summary>
        /// Gives connection history
        /// </summary>
        IList<SystemUser> ConnectedUsers { get; }
        
        /// <summary>
        /// Describes the subsystem the source is a proxy for
        /// </summary>
        IDVRSystem DVRSystem { get; }
        
        /// <summary>
        /// The IP Address or hostname of the DalteViaPoint system
        /// </summary>
        string SystemAddress { get; }

        /// <summary>
        /// User defined location
        /// </summary>
        string SystemLocation { get; set; }


        /// <summary>
        /// Type of security system
        /// </summary>
        SystemType DVRType { get; }

        /// <summary>
        /// Version of security system, encoded as 16 bit major and minior versions
        /// </summary>
        /// <remarks>
        /// <para>Example:</para>
        /// <para><c>Console.WriteLine("Version {0}.{1}",DVRVersion >> 16,DVRVersion &amp; 0xFFFF );</c></para>
        /// </remarks>
        UInt32 DVRVersion { get; }
    }

    /// <summary>
    /// Notification choices now belong in the RenderParameter passed to Render.
    /// </summary>
    [Obsolete("This interface is deprecated. To specify EventNotifications and MotionNotifications, pass them in via the RenderParameter on Render.")]
    public interface IRecorderDataChannel : IDataChannel
    {
        RecorderEventType EventNotifications { get; set; }

        /// <summary>
        /// Reports whether notification is on for the given event kind in EventNotifications.
        /// </summary>
        bool this[RecorderEventType type] { get; }

        CameraCollection MotionNotifications { get; set; }
    }

    /// <summary>
    /// Audio associations are read and written per camera number.
    /// </summary>
    public interface IVideoServer
    {
        void SetAudioAssociation(int CameraNumber, IAudioAssociation audioAssoc);
        IAudioAssociation GetAudioAssociation(int cameraNumber);
    }
}
