/*
 * Defines flat result-row types, one class per row shape, each made only of public get/set
 * auto-properties with no constructors, methods or shared state. An instance comes from the
 * implicit parameterless constructor and is filled property by property, for example through an
 * object initializer, with no required call order. Properties declared Nullable<T> can carry a
 * missing value, while non-nullable ones keep their type's default until set, so 0, false, or null
 * for strings. Several classes repeat the same property set under different names; they stay
 * unrelated types, and values move between them only by copying each property.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
  
    /// <summary>
    /// Each Sum property is Nullable&lt;int&gt;, and C# lifts + over nullables, so a total built
    /// from them is null if any term is null: 3 + null + 5 gives null, not 8. Call
    /// GetValueOrDefault() on each term when a numeric total is wanted.
    /// </summary>
    public class sp_GetCameraUsage_Result
    {
        public string CameraName { get; set; }
        /// <summary>
        /// Inside this class the simple name DayOfWeek resolves to this int? property rather than
        /// to the System.DayOfWeek enum, so code added here must write System.DayOfWeek to reach
        /// the enum.
        /// </summary>
        public Nullable<int> DayOfWeek { get; set; }
        /// <summary>
        /// FileSizeMB is a nullable double, so sums carry binary rounding, e.g. 0.1 + 0.2 yields
        /// 0.30000000000000004; round before displaying or comparing for equality.
        /// </summary>
        public Nullable<double> FileSizeMB { get; set; }
        public Nullable<int> SumMotionImages { get; set; }
        public Nullable<int> SumAlarmImages { get; set; }
        public Nullable<int> SumFileImages { get; set; }
    }
    
    /// <summary>
    /// ComputerId is a non-nullable int here but Nullable&lt;int&gt; on sp_GetIPCameras_Result,
    /// sp_GetVideoInputDevice_Result and sp_GetIPIXPresets_Result, so when matching those rows to
    /// this one, == between int and int? is simply false when the nullable side is null.
    /// </summary>
    public class sp_GetComputers_Result
    {
        public int ComputerId { get; set; }
        public string ComputerName { get; set; }
        public string Location { get; set; }
        public string IPAddress { get; set; }
        public Nullable<int> PrealarmMB { get; set; }
        public Nullable<int> VideoServerPort { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<int> CopyToServer { get; set; }
        /// <summary>
        /// Nullable&lt;byte&gt; holds 0 to 255 or null; the type does not cap it at 100, and an
        /// unchecked cast of the int 300 stores 44 (300 − 256).
        /// </summary>
        public Nullable<byte> ContinuousPercent { get; set; }
        public string MacAddress { get; set; }
        public short AnalogLicense { get; set; }
        /// <summary>
        /// System.Guid is a value type, so an unset DMSID is never null and cannot be detected with
        /// a null check.
        /// </summary>
        public System.Guid DMSID { get; set; }
    }
    
    /// <summary>
    /// Value is a string for every entry, so numeric or boolean settings must be parsed by the
    /// reader, for example with int.TryParse or bool.TryParse, which return false instead of
    /// throwing on null or malformed text.
    /// </summary>
    public class sp_GetConfigParms_Result
    {
        public string ParentKey { get; set; }
        public string SubKey { get; set; }
        public string Value { get; set; }
        public bool Hidden { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public bool UserUpdate { get; set; }
        public bool UserDelete { get; set; }
        public System.Guid DMSID { get; set; }
    }
    
    /// <summary>
    /// Same three-int shape as sp_GetMotionScheduleDefault_Result apart from the name of the third
    /// property; this type holds no range check, so any ordering between StartMinuteOfWeek and
    /// EndMinuteOfWeek is left to whoever fills the row.
    /// </summary>
    public class sp_GetContinuousScheduleDefault_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int ContinuousRules { get; set; }
    }
    
    /// <summary>
    /// NumAlarmInputs and NumRelayOuputs are strings here but ints on
    /// sp_GetVideoInputDeviceTypes_Result, so code treating both device kinds alike must parse
    /// these: int.Parse("8") gives 8, while int.Parse(null) throws ArgumentNullException.
    /// </summary>
    public class sp_GetDigitalInputDeviceTypes_Result
    {
        public int DigitalInputDeviceTypeId { get; set; }
        public string DeviceName { get; set; }
        public string NumAlarmInputs { get; set; }
        public string NumRelayOuputs { get; set; }
    }
    
    public class sp_GetDigitalInputDevice_Result
    {
        public int DigitalDeviceId { get; set; }
        /// <summary>
        /// Nullable here, whereas DigitalInputDeviceTypeId on sp_GetDigitalInputDeviceTypes_Result
        /// is a plain int, so lookups by this value must handle null first.
        /// </summary>
        public Nullable<int> DigitalInputDeviceTypeId { get; set; }
        public int DigitalInputDeviceNumber { get; set; }
        public int ComputerId { get; set; }
        public int MaxInputs { get; set; }
    }
    
    public class sp_GetDigitalInputPoints_Result
    {
        public int DigitalInputPointId { get; set; }
        public string DigitalInputPointNumber { get; set; }
        public string DigitalInputPointName { get; set; }
        public bool NormallyOpen { get; set; }
    }
    
    /// <summary>
    /// RoleId and IsAppRole can both be null: row.IsAppRole == 1 is false for null without
    /// throwing, whereas row.IsAppRole.Value throws InvalidOperationException.
    /// </summary>
    public class sp_GetDSRoles_Result
    {
        public string RoleName { get; set; }
        public Nullable<short> RoleId { get; set; }
        public Nullable<int> IsAppRole { get; set; }
    }
    
    /// <summary>
    /// Same shape as ss_getEmailAssignment_Result except that the text property is Address here and
    /// Column1 there; Flags is a byte, limited to 0 through 255.
    /// </summary>
    public class sp_GetEmailAccountsForZone_Result
    {
        public string Address { get; set; }
        public int EmailId { get; set; }
        public byte Flags { get; set; }
    }
    
    /// <summary>
    /// The three message bools default to false, so an instance built without setting them selects
    /// none of the levels.
    /// </summary>
    public class sp_GetEmailAccounts_Result
    {
        public string AccountName { get; set; }
        public bool InformationalMessages { get; set; }
        public bool WarningMessages { get; set; }
        public bool CriticalMessages { get; set; }
    }
    
    /// <summary>
    /// EmailPort is a string, so a numeric port must be parsed, e.g. int.TryParse("587", out var p)
    /// sets p to 587; every property here stays null until assigned.
    /// </summary>
    public class sp_GetEmailConfig_Result
    {
        public string EmailServer { get; set; }
        public string EmailPort { get; set; }
        public string EmailUserName { get; set; }
        public string EmailPassword { get; set; }
        public string EmailFrom { get; set; }
    }
    
    /// <summary>
    /// Width and Height are shorts, so values above 32767 cannot be stored without wrapping;
    /// Quality is a byte (0 to 255).
    /// </summary>
    public class sp_GetEmailImagesForZone_Result
    {
        public string Address { get; set; }
        public short Width { get; set; }
        public short Height { get; set; }
        public short Type { get; set; }
        public byte Quality { get; set; }
        public int CameraId { get; set; }
        public string DisplayText { get; set; }
    }
    
    public class sp_GetEncoderPTZInfo_Result
    {
        public Nullable<short> EncoderPtzAddress { get; set; }
        public Nullable<short> EncoderPtzProtocol { get; set; }
    }
    
    /// <summary>
    /// EndOfLineDec is a non-nullable short, while EndOfLine1 to EndOfLine3 on
    /// sp_GetSerialInputDevice_Result are Nullable&lt;short&gt;, so comparing one of those to
    /// EndOfLineDec yields false for null rather than throwing.
    /// </summary>
    public class sp_getEndOfLineChar_Result
    {
        public short EndOfLineDec { get; set; }
        public string EndOfLineText { get; set; }
    }
    
    public class sp_GetFastStorageRates_Result
    {
        public int VideoInputDeviceId { get; set; }
        public short VideoInputNumber { get; set; }
        public Nullable<int> FastStorageRate { get; set; }
        public short ReservedAlarmFrames { get; set; }
        public short AlarmFramesPerCamera { get; set; }
    }
    
    public class sp_GetImmersiveStreams_Result
    {
        public byte StreamNumber { get; set; }
        public string RtspURL { get; set; }
    }
    
    /// <summary>
    /// Holds pairs of like-named but independent properties, InputNumber (int) with InputNumber1
    /// (short) and EventPortNumber with EventPortNumber1; setting one never changes its partner.
    /// Copying InputNumber into InputNumber1 needs an explicit cast, and in an unchecked context
    /// 40000 wraps to −25536.
    /// </summary>
    public class sp_GetIPCameras_Result
    {
        public int CameraID { get; set; }
        public int InputNumber { get; set; }
        public string IPAddress { get; set; }
        public int PortNumber { get; set; }
        public int EventPortNumber { get; set; }
        public int IPType { get; set; }
        public short InputNumber1 { get; set; }
        public Nullable<int> BoardNumber { get; set; }
        public Nullable<int> ComputerId { get; set; }
        public int VideoInputDeviceId { get; set; }
        public string CameraName { get; set; }
        public int IPInputNumber { get; set; }
        public int EventPortNumber1 { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Nullable<int> FrameRate { get; set; }
        public short Quality { get; set; }
        public string PortName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Active is Nullable&lt;int&gt; here, unlike the bool Active on sp_GetPTZTour_Result and
        /// sp_GetSerialInputDevice_Result, so it is tested with a comparison such as == 1 rather
        /// than used directly as a condition.
        /// </summary>
        public Nullable<int> Active { get; set; }
        /// <summary>
        /// MotionDetectionDoneInCamera, AnalyticDetectionDoneInCamera and
        /// MotionDetectionDoneOnServer are separate bools, and nothing in this type keeps them
        /// mutually exclusive.
        /// </summary>
        public bool MotionDetectionDoneInCamera { get; set; }
        public bool AnalyticDetectionDoneInCamera { get; set; }
        public Nullable<short> PTZTypeId { get; set; }
        public int CompressionTypeId { get; set; }
        public int RTSPTunneling { get; set; }
        public int StreamNumber { get; set; }
        public string CustomUrl { get; set; }
        public bool RecordAudio { get; set; }
        public int AudioPort { get; set; }
        public bool MotionDetectionDoneOnServer { get; set; }
    }
    
    public class sp_GetIPCameraTypes_Result
    {
        public int ID { get; set; }
        public string Description { get; set; }
        public string LicenseKey { get; set; }
    }
    
    public class sp_GetIPIXData_Result
    {
        public int CameraID { get; set; }
        public int RadiusX { get; set; }
        public int RadiusY { get; set; }
        public int CenterX { get; set; }
        public int CenterY { get; set; }
        public int Rotation { get; set; }
        public int RefTilt { get; set; }
        public int RefPan { get; set; }
    }
    
    public class sp_GetIPIXPresetsForCamera_Result
    {
        public int PresetNumber { get; set; }
        public int Pan { get; set; }
        public int Tilt { get; set; }
        public int Zoom { get; set; }
    }
    
    /// <summary>
    /// Carries the same Pan/Tilt/Zoom/PresetNumber values as sp_GetIPIXPresetsForCamera_Result plus
    /// CameraID and a nullable ComputerId.
    /// </summary>
    public class sp_GetIPIXPresets_Result
    {
        public int CameraID { get; set; }
        public int PresetNumber { get; set; }
        public int Pan { get; set; }
        public int Tilt { get; set; }
        public int Zoom { get; set; }
        public Nullable<int> ComputerId { get; set; }
    }
    
    public class sp_GetLicenseData2_Result
    {
        public string LicenseKey { get; set; }
        public string LicenseDescription { get; set; }
        public short MaxCameras { get; set; }
    }
    
    public class sp_GetMotionScheduleDefault_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int MotionRules { get; set; }
    }
    
    public class sp_GetNewCameraName_Result
    {
        public string TCPIPAddress { get; set; }
        public Nullable<int> PortNumber { get; set; }
        public Nullable<int> InputNumber { get; set; }
        public Nullable<int> BoardNumber { get; set; }
        public string NewCameraName { get; set; }
    }
    
    /// <summary>
    /// Column1 is Nullable&lt;int&gt; here, while the Column1 properties on the ss_ classes below
    /// are strings; the shared name implies no shared type.
    /// </summary>
    public class sp_GetNonUserCameras_Result
    {
        public int CameraId { get; set; }
        public string DisplayText { get; set; }
        public Nullable<int> Column1 { get; set; }
        public Nullable<int> VideoInputDeviceNumber { get; set; }
    }
    
    /// <summary>
    /// Subtracting two DateTime? values gives a TimeSpan? that is null when either side is null, so
    /// age calculations from OnDiskDate or OnTapeDate need a HasValue check.
    /// </summary>
    public class sp_GetOldestVideo_Result
    {
        public Nullable<System.DateTime> OnDiskDate { get; set; }
        public Nullable<int> OnDiskDays { get; set; }
        public Nullable<System.DateTime> OnTapeDate { get; set; }
        public Nullable<int> OnTapeDays { get; set; }
    }
    
    public class sp_GetPTZAddresses_Result
    {
        public int CameraId { get; set; }
        public Nullable<short> PTZTypeId { get; set; }
        public Nullable<short> PTZAddress { get; set; }
        public Nullable<int> PTZSerialInputDeviceId { get; set; }
    }
    
    public class sp_GetPTZComPorts_Result
    {
        public int SerialId { get; set; }
        public string ComPortName { get; set; }
        public string ComputerName { get; set; }
    }
    
    /// <summary>
    /// OrderNumber is nullable; ordering tour steps with OrderBy on it uses
    /// Comparer&lt;short?&gt;.Default, which places null before any value, so orders {2, null, 1}
    /// come out null, 1, 2.
    /// </summary>
    public class sp_GetPTZTour_Result
    {
        public int PTZTourId { get; set; }
        public int CameraId { get; set; }
        public string PTZTourName { get; set; }
        public Nullable<short> PresetNumber { get; set; }
        public short DwellSeconds { get; set; }
        public bool Active { get; set; }
        public Nullable<short> OrderNumber { get; set; }
    }
    
    public class sp_GetPTZTypes_Result
    {
        public short PTZTypeId { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// AddressMin and AddressMax are ints, while PTZAddress on sp_GetPTZAddresses_Result is
        /// Nullable&lt;short&gt;, so any limit above 32767 cannot be matched by a stored address.
        /// </summary>
        public int AddressMin { get; set; }
        public int AddressMax { get; set; }
        public int MaxPresets { get; set; }
    }
    
    /// <summary>
    /// StartDate and EndDate are strings, so comparing them compares text rather than time, and
    /// "10" sorts before "9"; parse to DateTime before doing date arithmetic.
    /// </summary>
    public class sp_GetRecordedCameraData_Result
    {
        public string CameraPortName { get; set; }
        public string ComputerName { get; set; }
        public string IPAddress { get; set; }
        public Nullable<int> VideoServerPort { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
    
    /// <summary>
    /// Shares its text-plus-SerialId shape with the alarm, filter and reset text rows below; the
    /// class name is spelled as shown and must be referenced exactly that way.
    /// </summary>
    public class sp_GetSerailNormalText_Result
    {
        public string NormalText { get; set; }
        public int SerialId { get; set; }
    }
    
    public class sp_GetSerialAlarmText_Result
    {
        public string AlarmText { get; set; }
        public int SerialId { get; set; }
    }
    
    public class sp_GetSerialFilterText_Result
    {
        public string PrimaryFilter { get; set; }
        public int SerialId { get; set; }
    }
    
    /// <summary>
    /// EndOfLine1 to EndOfLine3 are independent nullable shorts; an unused slot can be null, and
    /// the other fields are non-nullable and read 0 or false until set.
    /// </summary>
    public class sp_GetSerialInputDevice_Result
    {
        public int SerialId { get; set; }
        public string Description { get; set; }
        public int ComPortId { get; set; }
        public int Baudrate { get; set; }
        public short Parity { get; set; }
        public short StopBits { get; set; }
        public short MaxLineSize { get; set; }
        public Nullable<short> EndOfLine1 { get; set; }
        public Nullable<short> EndOfLine2 { get; set; }
        public Nullable<short> EndOfLine3 { get; set; }
        public int SerialComTypeId { get; set; }
        public bool Active { get; set; }
        public Nullable<short> PTZTypeId { get; set; }
    }
    
    public class sp_GetSerialResetText_Result
    {
        public string ResetText { get; set; }
        public int SerialId { get; set; }
    }
    
    /// <summary>
    /// Nullable counterparts of the int PreAlarmTime and PostAlarmTime on
    /// sp_Zone_get_ForZoneID_Result; use GetValueOrDefault() when a number is required.
    /// </summary>
    public class sp_GetSoftAlarmPrePost_Result
    {
        public Nullable<int> PreAlarmSeconds { get; set; }
        public Nullable<int> PostAlarmSeconds { get; set; }
    }
    
    /// <summary>
    /// MinFreeMB, TotalMB and UnusedMB are ints, so summing them over many locations can exceed
    /// int.MaxValue (2147483647) and wrap in an unchecked context; widen to long first, the type
    /// used by StorageBalance on ss_getStorageLocations_Result.
    /// </summary>
    public class sp_GetStorageLocations_Result
    {
        public int StorageLocationId { get; set; }
        public short StorageType { get; set; }
        public int ComputerId { get; set; }
        public string Drive { get; set; }
        public int MinFreeMB { get; set; }
        public int TotalMB { get; set; }
        public int UnusedMB { get; set; }
        public bool Available { get; set; }
        public bool ReservedForStorage { get; set; }
        public Nullable<int> LastRequestMB { get; set; }
        public Nullable<System.DateTime> LastUpdateTime { get; set; }
        public int Flags { get; set; }
    }
    
    /// <summary>
    /// Every option, including the three hour counts, is held as a string and must be parsed before
    /// numeric use.
    /// </summary>
    public class sp_GetStorageOptions_Result
    {
        public string StorageOption1 { get; set; }
        public string StorageOption2 { get; set; }
        public string ForceDeleteHours { get; set; }
        public string StorageAlarmHours { get; set; }
        public string StorageWarningHours { get; set; }
    }
    
    /// <summary>
    /// ErrorTime is a non-nullable DateTime, while LastErrorTime and ErrorCount may be null, so
    /// only ErrorTime can be relied on to hold a value.
    /// </summary>
    public class sp_GetUnAckErrorMessages_Result
    {
        public int ErrorLogId { get; set; }
        public System.DateTime ErrorTime { get; set; }
        public string ErrorText { get; set; }
        public int Type { get; set; }
        public string OriginatingComputer { get; set; }
        public string OriginatingUser { get; set; }
        public bool RequiresAcknowledgment { get; set; }
        public Nullable<int> ErrorCode { get; set; }
        public Nullable<int> ErrorCount { get; set; }
        public Nullable<System.DateTime> LastErrorTime { get; set; }
    }
    
    public class sp_GetUserRightsNew_Result
    {
        public string DbRole { get; set; }
        public string MemberName { get; set; }
    }
    
    /// <summary>
    /// Differs from sp_getVideoFiles_Result in property names and in FileStatus being
    /// Nullable&lt;short&gt; here and Nullable&lt;int&gt; there; the two types are not
    /// interchangeable.
    /// </summary>
    public class sp_getVideoFiles2_Result
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public Nullable<int> ImageCount { get; set; }
        public Nullable<int> AlarmCount { get; set; }
        public Nullable<int> MotionCount { get; set; }
        public Nullable<int> VideoSize { get; set; }
        public Nullable<short> FileStatus { get; set; }
        public Nullable<short> RecordInfo { get; set; }
        public Nullable<int> EventCount { get; set; }
    }
    
    public class sp_getVideoFiles_Result
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public Nullable<int> NumberFileImages { get; set; }
        public Nullable<int> NumberAlarmImages { get; set; }
        public Nullable<int> NumberMotionImages { get; set; }
        public Nullable<int> FileStatus { get; set; }
        public string MediaLabels { get; set; }
        public Nullable<int> FileSize { get; set; }
    }
    
    public class sp_GetVideoInputDeviceTypes_Result
    {
        public int VideoInputDeviceTypeId { get; set; }
        public string DeviceName { get; set; }
        public int NumCameras { get; set; }
        public int NumAlarmInputs { get; set; }
        public int NumRelayOuputs { get; set; }
        public int MaxFrameRate { get; set; }
        public int OSD { get; set; }
        public int CompressionTypeId { get; set; }
    }
    
    /// <summary>
    /// FrameSizeRateMultiplier and BoardMiscData1 are strings, while RelayConfig and RelayInterval
    /// are non-nullable shorts that read 0 until set.
    /// </summary>
    public class sp_GetVideoInputDevice_Result
    {
        public Nullable<int> ComputerId { get; set; }
        public int VideoInputDeviceId { get; set; }
        public Nullable<int> VideoInputDeviceNumber { get; set; }
        public Nullable<int> VideoInputDeviceTypeId { get; set; }
        public Nullable<short> MaxVideoInputs { get; set; }
        public Nullable<int> VideoStandard { get; set; }
        public int VideoType { get; set; }
        public Nullable<int> FramesPerSecond { get; set; }
        public bool UsedForCapture { get; set; }
        public Nullable<short> OSDBackGround { get; set; }
        public Nullable<int> DefaultOutputAlarmState { get; set; }
        public Nullable<int> XPressSerialNum { get; set; }
        public Nullable<int> FrameServerSerialNum { get; set; }
        public Nullable<int> FrameServerVersion { get; set; }
        public string FrameSizeRateMultiplier { get; set; }
        public short RelayConfig { get; set; }
        public short RelayInterval { get; set; }
        public string BoardMiscData1 { get; set; }
    }
    
    public class sp_GetVisibleCameras_Result
    {
        public string CameraPortName { get; set; }
        public int CameraId { get; set; }
    }
    
    public class sp_GetZoneAlarmScheduleDefault_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int StorageRules { get; set; }
    }
    
    /// <summary>
    /// Identical in shape to sp_GetZoneAlarmScheduleDefault_Result yet a separate type, so an
    /// instance of one cannot be assigned to the other without copying each property.
    /// </summary>
    public class sp_GetZoneAlarmSchedule_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int StorageRules { get; set; }
    }
    
    public class sp_GetZoneCameraAssignment_Result
    {
        public int CameraId { get; set; }
        public string CameraPortName { get; set; }
        public string CameraName { get; set; }
        public short PTZPreset { get; set; }
    }
    
    public class sp_GetZoneSerialConfig_Result
    {
        public int SerialID { get; set; }
        public string SerialString { get; set; }
    }
    
    public class sp_GetZoneSummary_Result
    {
        public int ZoneId { get; set; }
        public string ZoneName { get; set; }
    }
    
    /// <summary>
    /// Same three properties as sp_GetZoneVideoLossConfig_Result and
    /// sp_GetZoneVideoMotionConfig_Result, and like them, separate and unrelated types.
    /// </summary>
    public class sp_GetZoneVideoAnalyticsConfig_Result
    {
        public int CameraId { get; set; }
        public string CameraPortName { get; set; }
        public string CameraName { get; set; }
    }
    
    public class sp_GetZoneVideoLossConfig_Result
    {
        public int CameraId { get; set; }
        public string CameraPortName { get; set; }
        public string CameraName { get; set; }
    }
    
    public class sp_GetZoneVideoMotionConfig_Result
    {
        public int CameraId { get; set; }
        public string CameraPortName { get; set; }
        public string CameraName { get; set; }
    }
    
    /// <summary>
    /// TotalSpaceMB is a non-nullable decimal, while InLibrary and Mounted are bool? and must be
    /// tested with == true, which is false for null.
    /// </summary>
    public class sp_TapeInfo_Result
    {
        public string VA_ArchiveMediaId { get; set; }
        public string AM_MediaLabel { get; set; }
        public Nullable<bool> InLibrary { get; set; }
        public Nullable<int> Available { get; set; }
        public Nullable<bool> Mounted { get; set; }
        public string MostRecentFile { get; set; }
        public string OldestFile { get; set; }
        public decimal TotalSpaceMB { get; set; }
        public string LabelChangeDate { get; set; }
        public int NumOfVideoFiles { get; set; }
    }
    
    /// <summary>
    /// Adding ArchivedFiles to LeftToArchive yields null if either is null, whereas the decimal
    /// size properties always hold a number, 0m until set.
    /// </summary>
    public class sp_TapeSummary_Result
    {
        public string AsOf { get; set; }
        public Nullable<int> ArchivedFiles { get; set; }
        public decimal SizeOfAllArchivedFiles { get; set; }
        public Nullable<int> LeftToArchive { get; set; }
        public decimal LeftToArchiveSize { get; set; }
        public Nullable<int> TotalFiles { get; set; }
        public decimal TotalSize { get; set; }
    }
    
    /// <summary>
    /// RequestTime and ResponseTime are strings, so any timing calculation must parse them first.
    /// </summary>
    public class sp_VideoRequest_Result
    {
        public string VideoFileName { get; set; }
        public string TapeVolLabel { get; set; }
        public int RequestStatus { get; set; }
        public string RequestTime { get; set; }
        public string ResponseTime { get; set; }
        public string RequestorName { get; set; }
        public string RequestorComputer { get; set; }
        public string RequestorComputerIP { get; set; }
    }
    
    /// <summary>
    /// Lifted comparisons on TokenExpires return false when it is null, so both TokenExpires &lt;
    /// DateTime.Now and TokenExpires &gt;= DateTime.Now are false for a null value.
    /// </summary>
    public class sp_WindowsAuthLogin_Result
    {
        public string Username { get; set; }
        public string Token { get; set; }
        public Nullable<System.DateTime> TokenExpires { get; set; }
    }
    
    /// <summary>
    /// Exempt is bool?, so if (row.Exempt) does not compile and row.Exempt == true is needed, which
    /// treats null as false; the int? flags behave the same way under == 1.
    /// </summary>
    public class sp_WindowsAuthValidate_Result
    {
        public Nullable<int> Camera { get; set; }
        public Nullable<int> Live { get; set; }
        public Nullable<int> Recorded { get; set; }
        public Nullable<int> Admin { get; set; }
        public Nullable<bool> Exempt { get; set; }
        public string IPAddress { get; set; }
        public Nullable<short> PTZCameraNumber { get; set; }
    }
    
    public class sp_Zone_get_ForZoneID_Result
    {
        public string ZoneName { get; set; }
        public string Description { get; set; }
        public string DisplayText { get; set; }
        public int PreAlarmTime { get; set; }
        public int PostAlarmTime { get; set; }
        public int ReAlarmTime { get; set; }
        public bool Audible { get; set; }
        public short Priority { get; set; }
        public bool ReportAlarm { get; set; }
        public bool ReportRestoration { get; set; }
        public bool Active { get; set; }
        public int ZoneTypeId { get; set; }
        public bool AutoDial { get; set; }
        public int LocationId { get; set; }
    }
    
    /// <summary>
    /// Width, Height and Quality are nullable here but non-nullable on ss_getEmailImageInfo_Result,
    /// so copying values from this row into that one needs a null fallback.
    /// </summary>
    public class ss_GetActiveAlertEmail_Result
    {
        public string EmailAddress { get; set; }
        public int Severity { get; set; }
        public byte Flags { get; set; }
        public Nullable<short> Width { get; set; }
        public Nullable<short> Height { get; set; }
        public Nullable<byte> Quality { get; set; }
    }
    
    /// <summary>
    /// Shares its five property names with ss_getOldestFiles2_Result, where every property is
    /// nullable; values copied from there need GetValueOrDefault() or a HasValue check.
    /// </summary>
    public class ss_getAudioFiles_Result
    {
        public int VideoFileId { get; set; }
        public string Drive { get; set; }
        public short FileDate { get; set; }
        public int FileNumber { get; set; }
        public byte Flags { get; set; }
    }
    
    public class ss_GetComputers_Result
    {
        public int ComputerId { get; set; }
        public string Column1 { get; set; }
        public Nullable<int> CopyToServer { get; set; }
        public string Column2 { get; set; }
        public Nullable<int> VideoServerPort { get; set; }
    }
    
    public class ss_getEmailAssignment_Result
    {
        public int EmailId { get; set; }
        public string Column1 { get; set; }
        public byte Flags { get; set; }
    }
    
    public class ss_getEmailCameraInfo_Result
    {
        public int CameraId { get; set; }
        public Nullable<int> ComputerId { get; set; }
        public Nullable<int> Camera { get; set; }
        public string Column1 { get; set; }
    }
    
    public class ss_getEmailComputers_Result
    {
        public int ComputerId { get; set; }
        public string Column1 { get; set; }
        public Nullable<int> VideoServerPort { get; set; }
        public string Column2 { get; set; }
        public string Column3 { get; set; }
    }
    
    public class ss_getEmailConfig_Result
    {
        public string LongName { get; set; }
        public string Value { get; set; }
        public bool ConfigField { get; set; }
    }
    
    public class ss_getEmailImageInfo_Result
    {
        public int EmailId { get; set; }
        public int CameraId { get; set; }
        public short Type { get; set; }
        public short Width { get; set; }
        public short Height { get; set; }
        public byte Quality { get; set; }
    }
    
    public class ss_getEmailZoneInfo_Result
    {
        public int ZoneId { get; set; }
        public string Column1 { get; set; }
        public System.DateTime EventTime { get; set; }
        public int PostAlarmTime { get; set; }
        public string Column2 { get; set; }
    }
    
    /// <summary>
    /// Identical in shape to ss_getRemoteFiles_Result, yet a distinct type.
    /// </summary>
    public class ss_getLocalFiles_Result
    {
        public int FileNumber { get; set; }
        public byte Flags { get; set; }
    }
    
    public class ss_getOldestFiles2_Result
    {
        public Nullable<int> VideoFileId { get; set; }
        public string Drive { get; set; }
        public Nullable<short> FileDate { get; set; }
        public Nullable<int> FileNumber { get; set; }
        public Nullable<byte> Flags { get; set; }
    }
    
    public class ss_getOldestFiles_Result
    {
        public string VideoFilename { get; set; }
        public string Drive { get; set; }
        public Nullable<int> FileSize { get; set; }
    }
    
    public class ss_getRemoteFiles_Result
    {
        public int FileNumber { get; set; }
        public byte Flags { get; set; }
    }
    
    /// <summary>
    /// StorageBalance is a long? and so can exceed int range, unlike the int MB counts on
    /// sp_GetStorageLocations_Result.
    /// </summary>
    public class ss_getStorageLocations_Result
    {
        public string Drive { get; set; }
        public Nullable<long> StorageBalance { get; set; }
        public Nullable<int> Available { get; set; }
    }
}
