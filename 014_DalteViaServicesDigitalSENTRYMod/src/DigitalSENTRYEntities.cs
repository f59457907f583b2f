/*
 * An Entity Framework 6 context that opens a database from a connection string and gives typed
 * access to its tables and views through DbSet properties. It also calls stored procedures for
 * archive devices, archive media and video archive records through wrapper methods. Each wrapper
 * turns its arguments into ObjectParameter objects and runs the function import of the same name
 * on the underlying ObjectContext. Commands return an int, and queries return an ObjectResult of a
 * typed result row. The model comes from an existing mapping rather than from classes, so
 * OnModelCreating refuses the Code First path.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    internal partial class DigitalSENTRYEntities : DbContext
    {
        /// <summary>
        /// The string goes straight to the DbContext base constructor. That constructor accepts
        /// either a full connection string or a "name=..." reference to a configured one, so the
        /// caller decides which database and mapping this context uses.
        /// </summary>
        public DigitalSENTRYEntities(string connectionString)
            : base(connectionString)
        {
    	}
    
        /// <summary>
        /// Entity Framework runs this hook only when it builds the model from the entity classes
        /// (Code First).
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops Entity Framework from inventing a model from the classes when no
            // prebuilt mapping is supplied. A context created with a plain database connection
            // string therefore fails on first use instead of working against a guessed schema.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each DbSet is virtual, so a derived class or test double can override it. Queries on
        /// these sets run against the mapped table or view only when they are enumerated, and added
        /// or changed entities reach the database only through SaveChanges.
        /// </summary>
        public virtual DbSet<ActiveAlertEmail> ActiveAlertEmails { get; set; }
        public virtual DbSet<AnalogOutputMultiViewInput> AnalogOutputMultiViewInputs { get; set; }
        public virtual DbSet<AnalogOutputMultiView> AnalogOutputMultiViews { get; set; }
        public virtual DbSet<AnalogOutput> AnalogOutputs { get; set; }
        public virtual DbSet<AnalogOutputTour> AnalogOutputTours { get; set; }
        public virtual DbSet<AnalogOutputTourDetail> AnalogOutputTourDetails { get; set; }
        public virtual DbSet<ArchiveDeviceDriveMap> ArchiveDeviceDriveMaps { get; set; }
        public virtual DbSet<AudioChannel> AudioChannels { get; set; }
        public virtual DbSet<CameraAnalyticsStorageSchedule> CameraAnalyticsStorageSchedules { get; set; }
        public virtual DbSet<CameraAnalyticsStorageScheduleDefault> CameraAnalyticsStorageScheduleDefaults { get; set; }
        public virtual DbSet<CameraAssignment> CameraAssignments { get; set; }
        public virtual DbSet<CameraAudioAssociation> CameraAudioAssociations { get; set; }
        public virtual DbSet<CameraContinuousStorageSchedule> CameraContinuousStorageSchedules { get; set; }
        public virtual DbSet<CameraContinuousStorageScheduleDefault> CameraContinuousStorageScheduleDefaults { get; set; }
        public virtual DbSet<CameraGroupAudio> CameraGroupAudios { get; set; }
        public virtual DbSet<CameraGroupCamera> CameraGroupCameras { get; set; }
        public virtual DbSet<CameraGroupMain> CameraGroupMains { get; set; }
        public virtual DbSet<CameraMotionStorageSchedule> CameraMotionStorageSchedules { get; set; }
        public virtual DbSet<CameraMotionStorageScheduleDefault> CameraMotionStorageScheduleDefaults { get; set; }
        public virtual DbSet<CameraOSDSetting> CameraOSDSettings { get; set; }
        public virtual DbSet<CameraRecordRule> CameraRecordRules { get; set; }
        public virtual DbSet<CameraStatu> CameraStatus { get; set; }
        public virtual DbSet<CDOMail> CDOMails { get; set; }
        public virtual DbSet<ComPort> ComPorts { get; set; }
        public virtual DbSet<CompressionType> CompressionTypes { get; set; }
        public virtual DbSet<Computer> Computers { get; set; }
        public virtual DbSet<ComputerLicense> ComputerLicenses { get; set; }
        public virtual DbSet<ConfigurationParameter> ConfigurationParameters { get; set; }
        public virtual DbSet<ConnectionLog> ConnectionLogs { get; set; }
        public virtual DbSet<CurrentZoneAssignment> CurrentZoneAssignments { get; set; }
        public virtual DbSet<DigitalInputDevice> DigitalInputDevices { get; set; }
        public virtual DbSet<DigitalInputDeviceType> DigitalInputDeviceTypes { get; set; }
        public virtual DbSet<DigitalInputPoint> DigitalInputPoints { get; set; }
        public virtual DbSet<DigitalInputStatu> DigitalInputStatus { get; set; }
        public virtual DbSet<DM> DMS { get; set; }
        public virtual DbSet<EmailAccount> EmailAccounts { get; set; }
        public virtual DbSet<EmailAccountsSysMsg> EmailAccountsSysMsgs { get; set; }
        public virtual DbSet<EndOfLineChar> EndOfLineChars { get; set; }
        /// <summary>
        /// EventArchive2 and VideoArchive2 keep their singular entity names as property names, so
        /// code that uses them must spell them exactly this way.
        /// </summary>
        public virtual DbSet<EventArchive2> EventArchive2 { get; set; }
        public virtual DbSet<GrandeyeCameraConfiguration> GrandeyeCameraConfigurations { get; set; }
        public virtual DbSet<IPCameraDescription> IPCameraDescriptions { get; set; }
        public virtual DbSet<IPCamera> IPCameras { get; set; }
        public virtual DbSet<IPIX_Presets> IPIX_Presets { get; set; }
        public virtual DbSet<IPIXSetup> IPIXSetups { get; set; }
        public virtual DbSet<LicenseDescription> LicenseDescriptions { get; set; }
        public virtual DbSet<Location> Locations { get; set; }
        public virtual DbSet<OutputState> OutputStates { get; set; }
        public virtual DbSet<PTZTour> PTZTours { get; set; }
        public virtual DbSet<PTZTourDetail> PTZTourDetails { get; set; }
        public virtual DbSet<PTZType> PTZTypes { get; set; }
        public virtual DbSet<RecordRule> RecordRules { get; set; }
        public virtual DbSet<SerialAlarmText> SerialAlarmTexts { get; set; }
        public virtual DbSet<SerialComType> SerialComTypes { get; set; }
        public virtual DbSet<SerialFilter> SerialFilters { get; set; }
        public virtual DbSet<SerialInputDevice> SerialInputDevices { get; set; }
        public virtual DbSet<SerialNormalText> SerialNormalTexts { get; set; }
        public virtual DbSet<SerialResetText> SerialResetTexts { get; set; }
        public virtual DbSet<StringData> StringDatas { get; set; }
        public virtual DbSet<ThrottleExempt> ThrottleExempts { get; set; }
        public virtual DbSet<UserAccount> UserAccounts { get; set; }
        public virtual DbSet<UserCameraAssignment> UserCameraAssignments { get; set; }
        public virtual DbSet<VideoArchiveTrend> VideoArchiveTrends { get; set; }
        public virtual DbSet<VideoFile> VideoFiles { get; set; }
        public virtual DbSet<VideoInputDevice> VideoInputDevices { get; set; }
        public virtual DbSet<VideoInputDeviceType> VideoInputDeviceTypes { get; set; }
        public virtual DbSet<WindowsAuthentication> WindowsAuthentications { get; set; }
        public virtual DbSet<ZoneAlarmSchedule> ZoneAlarmSchedules { get; set; }
        public virtual DbSet<ZoneAlarmScheduleDefault> ZoneAlarmScheduleDefaults { get; set; }
        public virtual DbSet<ZoneAssignment> ZoneAssignments { get; set; }
        public virtual DbSet<ZoneCameraAssignment> ZoneCameraAssignments { get; set; }
        public virtual DbSet<ZoneDigitalConfig> ZoneDigitalConfigs { get; set; }
        public virtual DbSet<ZoneEmailAssignment> ZoneEmailAssignments { get; set; }
        public virtual DbSet<ZoneImageAssignment> ZoneImageAssignments { get; set; }
        public virtual DbSet<ZoneSerialConfig> ZoneSerialConfigs { get; set; }
        public virtual DbSet<ZoneType> ZoneTypes { get; set; }
        public virtual DbSet<ZoneVideoLossConfig> ZoneVideoLossConfigs { get; set; }
        public virtual DbSet<ZoneVideoMotionConfig> ZoneVideoMotionConfigs { get; set; }
        public virtual DbSet<ArchiveDevice> ArchiveDevices { get; set; }
        public virtual DbSet<ArchiveMedia> ArchiveMedias { get; set; }
        public virtual DbSet<CameraNameHistory> CameraNameHistories { get; set; }
        public virtual DbSet<DBUpgradeLog> DBUpgradeLogs { get; set; }
        public virtual DbSet<ErrorLog> ErrorLogs { get; set; }
        public virtual DbSet<EventArchiveType> EventArchiveTypes { get; set; }
        public virtual DbSet<MessageIgnore> MessageIgnores { get; set; }
        public virtual DbSet<PresetPtzCoordinateDatabase> PresetPtzCoordinateDatabases { get; set; }
        public virtual DbSet<StorageLocation> StorageLocations { get; set; }
        public virtual DbSet<TableDefault> TableDefaults { get; set; }
        public virtual DbSet<VideoArchive> VideoArchives { get; set; }
        public virtual DbSet<VideoArchive2> VideoArchive2 { get; set; }
        public virtual DbSet<VideoRequest> VideoRequests { get; set; }
        public virtual DbSet<ZoneVideoAnalyticsConfig> ZoneVideoAnalyticsConfigs { get; set; }
        public virtual DbSet<DB_UpgradeLog> DB_UpgradeLog { get; set; }
        /// <summary>
        /// The property name matches the entity type name here, as with the three v-prefixed sets
        /// below, so a rename of either must keep the model mapping in step.
        /// </summary>
        public virtual DbSet<syslogins> syslogins { get; set; }
        public virtual DbSet<vAllMPEG4CameraIds> vAllMPEG4CameraIds { get; set; }
        public virtual DbSet<vMPEG4CameraIds> vMPEG4CameraIds { get; set; }
        public virtual DbSet<vMPEG4ECPCameraIds> vMPEG4ECPCameraIds { get; set; }
        public virtual DbSet<ImmersiveCameraConfiguration> ImmersiveCameraConfigurations { get; set; }
        public virtual DbSet<ImmersiveStream> ImmersiveStreams { get; set; }
        public virtual DbSet<TempCameraRecordRule> TempCameraRecordRules { get; set; }
    
        /// <summary>
        /// Adds an archive device through the stored procedure of the same name. Every argument
        /// becomes a named ObjectParameter, and the function name plus every parameter name must
        /// match the function import in the model, or the call fails at run time.
        /// </summary>
        public virtual int as_AddArchiveDevice(string archiveDeviceName, string libraryName, string drive, Nullable<short> enabled)
        {
            // A null string cannot carry its type, so the else branch builds a parameter from
            // typeof(string) with no value, which is sent as a typed database null. For example,
            // archiveDeviceName "Drive1" with libraryName null sends "Drive1" and a null
            // nvarchar-style value.
            var archiveDeviceNameParameter = archiveDeviceName != null ?
                new ObjectParameter("ArchiveDeviceName", archiveDeviceName) :
                new ObjectParameter("ArchiveDeviceName", typeof(string));
    
            var libraryNameParameter = libraryName != null ?
                new ObjectParameter("LibraryName", libraryName) :
                new ObjectParameter("LibraryName", typeof(string));
    
            var driveParameter = drive != null ?
                new ObjectParameter("Drive", drive) :
                new ObjectParameter("Drive", typeof(string));
    
            // Nullable<short> is checked with HasValue rather than against null. Enabled = 1
            // passes the boxed short 1, while a missing value becomes a short-typed null
            // parameter, so the procedure always receives all four parameters.
            var enabledParameter = enabled.HasValue ?
                new ObjectParameter("Enabled", enabled) :
                new ObjectParameter("Enabled", typeof(short));
    
            // DbContext has no ExecuteFunction of its own. The cast to IObjectContextAdapter
            // reaches the ObjectContext underneath, and its non-generic ExecuteFunction returns
            // the affected-row count as reported by the provider.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_AddArchiveDevice", archiveDeviceNameParameter, libraryNameParameter, driveParameter, enabledParameter);
        }
    
        /// <summary>
        /// Registers one archive media record. There are six parameters, two strings and four
        /// nullable values, each turned into a typed ObjectParameter so that any of them can be
        /// passed as a database null.
        /// </summary>
        public virtual int as_AddMediaArchive(string mediaLabel, string mediaBarCode, Nullable<bool> inLibrary, Nullable<bool> mounted, Nullable<int> available, Nullable<global::System.DateTime> lastChangeDate)
        {
            var mediaLabelParameter = mediaLabel != null ?
                new ObjectParameter("MediaLabel", mediaLabel) :
                new ObjectParameter("MediaLabel", typeof(string));
    
            var mediaBarCodeParameter = mediaBarCode != null ?
                new ObjectParameter("MediaBarCode", mediaBarCode) :
                new ObjectParameter("MediaBarCode", typeof(string));
    
            // InLibrary and Mounted are bool here, while the update wrappers further down send the
            // same concepts as int. Each wrapper's types must match its own function import's
            // parameter types.
            var inLibraryParameter = inLibrary.HasValue ?
                new ObjectParameter("InLibrary", inLibrary) :
                new ObjectParameter("InLibrary", typeof(bool));
    
            var mountedParameter = mounted.HasValue ?
                new ObjectParameter("Mounted", mounted) :
                new ObjectParameter("Mounted", typeof(bool));
    
            var availableParameter = available.HasValue ?
                new ObjectParameter("Available", available) :
                new ObjectParameter("Available", typeof(int));
    
            // The global:: prefix resolves DateTime from the root System namespace, so a model
            // type or namespace named System inside this one cannot shadow it. A null
            // lastChangeDate is sent as a DateTime-typed null, not as the current time.
            var lastChangeDateParameter = lastChangeDate.HasValue ?
                new ObjectParameter("LastChangeDate", lastChangeDate) :
                new ObjectParameter("LastChangeDate", typeof(global::System.DateTime));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_AddMediaArchive", mediaLabelParameter, mediaBarCodeParameter, inLibraryParameter, mountedParameter, availableParameter, lastChangeDateParameter);
        }
    
        /// <summary>
        /// Removes an archive device, identified by name, library and drive. Unlike the add and
        /// enable wrappers it takes no Enabled value, so its parameter list has three entries.
        /// </summary>
        public virtual int as_DeleteArchiveDevice(string archiveDeviceName, string libraryName, string drive)
        {
            var archiveDeviceNameParameter = archiveDeviceName != null ?
                new ObjectParameter("ArchiveDeviceName", archiveDeviceName) :
                new ObjectParameter("ArchiveDeviceName", typeof(string));
    
            var libraryNameParameter = libraryName != null ?
                new ObjectParameter("LibraryName", libraryName) :
                new ObjectParameter("LibraryName", typeof(string));
    
            var driveParameter = drive != null ?
                new ObjectParameter("Drive", drive) :
                new ObjectParameter("Drive", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_DeleteArchiveDevice", archiveDeviceNameParameter, libraryNameParameter, driveParameter);
        }
    
        /// <summary>
        /// Deletes media by bar code. The parameter is named MediaBarCode with a capital C, and the
        /// name must stay exactly as the function import declares it.
        /// </summary>
        public virtual int as_DeleteMediaByBarcode(string mediaBarCode)
        {
            var mediaBarCodeParameter = mediaBarCode != null ?
                new ObjectParameter("MediaBarCode", mediaBarCode) :
                new ObjectParameter("MediaBarCode", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_DeleteMediaByBarcode", mediaBarCodeParameter);
        }
    
        /// <summary>
        /// Deletes media by label. A null label is passed as a string-typed null, and how the
        /// procedure treats that is decided in the database.
        /// </summary>
        public virtual int as_DeleteMediaByLabel(string mediaLabel)
        {
            var mediaLabelParameter = mediaLabel != null ?
                new ObjectParameter("MediaLabel", mediaLabel) :
                new ObjectParameter("MediaLabel", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_DeleteMediaByLabel", mediaLabelParameter);
        }
    
        /// <summary>
        /// Deletes video archive rows tied to one media label. The int result is the provider's
        /// affected-row count, not an identifier.
        /// </summary>
        public virtual int as_DeleteVideoArchiveByMediaLabel(string mediaLabel)
        {
            var mediaLabelParameter = mediaLabel != null ?
                new ObjectParameter("MediaLabel", mediaLabel) :
                new ObjectParameter("MediaLabel", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_DeleteVideoArchiveByMediaLabel", mediaLabelParameter);
        }
    
        /// <summary>
        /// The generic ExecuteFunction maps each returned row onto
        /// as_FindOldestArchiveMedia_Result. The ObjectResult streams from an open reader: it can
        /// be enumerated only once and must be read before this context is disposed, so callers
        /// that need the rows twice should copy them into a list first.
        /// </summary>
        public virtual ObjectResult<as_FindOldestArchiveMedia_Result> as_FindOldestArchiveMedia(Nullable<int> available)
        {
            // A null available becomes an int-typed null parameter. The value 0, by contrast, is
            // sent as 0, so the two inputs reach the procedure differently.
            var availableParameter = available.HasValue ?
                new ObjectParameter("Available", available) :
                new ObjectParameter("Available", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<as_FindOldestArchiveMedia_Result>("as_FindOldestArchiveMedia", availableParameter);
        }
    
        /// <summary>
        /// A query procedure with no inputs uses the overload without parameters. Its rows still
        /// come back as a single-pass ObjectResult tied to this context.
        /// </summary>
        public virtual ObjectResult<as_GetArchiveConfigurationParameters_Result> as_GetArchiveConfigurationParameters()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<as_GetArchiveConfigurationParameters_Result>("as_GetArchiveConfigurationParameters");
        }
    
        /// <summary>
        /// Reads archive device rows. The same once-only enumeration and context-lifetime rule
        /// applies as for every ObjectResult here.
        /// </summary>
        public virtual ObjectResult<as_GetArchiveDevices_Result> as_GetArchiveDevices()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<as_GetArchiveDevices_Result>("as_GetArchiveDevices");
        }
    
        /// <summary>
        /// Reads archive media rows into as_GetArchiveMedia_Result objects, which are mapped by
        /// column name from the function import's complex type.
        /// </summary>
        public virtual ObjectResult<as_GetArchiveMedia_Result> as_GetArchiveMedia()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<as_GetArchiveMedia_Result>("as_GetArchiveMedia");
        }
    
        /// <summary>
        /// Looks up where a restored copy of one video file lives. A null file name is passed as a
        /// string-typed null rather than rejected here.
        /// </summary>
        public virtual ObjectResult<as_GetRestoredLocation_Result> as_GetRestoredLocation(string videoFileName)
        {
            var videoFileNameParameter = videoFileName != null ?
                new ObjectParameter("VideoFileName", videoFileName) :
                new ObjectParameter("VideoFileName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<as_GetRestoredLocation_Result>("as_GetRestoredLocation", videoFileNameParameter);
        }
    
        /// <summary>
        /// Returns pending restore request rows without any filter from this side, and any
        /// filtering happens inside the procedure.
        /// </summary>
        public virtual ObjectResult<as_GetRestoreRequests_Result> as_GetRestoreRequests()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<as_GetRestoreRequests_Result>("as_GetRestoreRequests");
        }
    
        /// <summary>
        /// Fetches information rows for one video file name. The result type
        /// as_GetVideoFileInformation_Result fixes which columns are read.
        /// </summary>
        public virtual ObjectResult<as_GetVideoFileInformation_Result> as_GetVideoFileInformation(string videoFileName)
        {
            var videoFileNameParameter = videoFileName != null ?
                new ObjectParameter("VideoFileName", videoFileName) :
                new ObjectParameter("VideoFileName", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<as_GetVideoFileInformation_Result>("as_GetVideoFileInformation", videoFileNameParameter);
        }
    
        /// <summary>
        /// Returns the rows the procedure selects for archiving. This wrapper takes no argument, so
        /// the selection rules live entirely in the database.
        /// </summary>
        public virtual ObjectResult<as_GetVideoToArchive_Result> as_GetVideoToArchive()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<as_GetVideoToArchive_Result>("as_GetVideoToArchive");
        }
    
        /// <summary>
        /// A parameterless command, so the only output is the affected-row count from the
        /// underlying ObjectContext.
        /// </summary>
        public virtual int as_UpdateArchiveMediaClearMount()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateArchiveMediaClearMount");
        }
    
        /// <summary>
        /// Like the previous wrapper, this is a parameterless update whose int result is the
        /// provider's row count.
        /// </summary>
        public virtual int as_UpdateArchiveMediaInLibraryOff()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateArchiveMediaInLibraryOff");
        }
    
        /// <summary>
        /// Sets the available value for media found by label. Both parameters are sent even when
        /// null, so a null available reaches the procedure as an int-typed null.
        /// </summary>
        public virtual int as_UpdateArchiveMediaSetAvailable(string mediaLabel, Nullable<int> available)
        {
            var mediaLabelParameter = mediaLabel != null ?
                new ObjectParameter("MediaLabel", mediaLabel) :
                new ObjectParameter("MediaLabel", typeof(string));
    
            var availableParameter = available.HasValue ?
                new ObjectParameter("Available", available) :
                new ObjectParameter("Available", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateArchiveMediaSetAvailable", mediaLabelParameter, availableParameter);
        }
    
        /// <summary>
        /// Same update keyed by bar code. Its parameter is named MediaBarcode with a lowercase c,
        /// unlike MediaBarCode in the delete wrapper, and each name must match its own function
        /// import.
        /// </summary>
        public virtual int as_UpdateArchiveMediaSetAvailableByBarcode(string mediaBarcode, Nullable<int> available)
        {
            var mediaBarcodeParameter = mediaBarcode != null ?
                new ObjectParameter("MediaBarcode", mediaBarcode) :
                new ObjectParameter("MediaBarcode", typeof(string));
    
            var availableParameter = available.HasValue ?
                new ObjectParameter("Available", available) :
                new ObjectParameter("Available", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateArchiveMediaSetAvailableByBarcode", mediaBarcodeParameter, availableParameter);
        }
    
        /// <summary>
        /// inLibrary is Nullable&lt;int&gt; here, so a value such as 1 is sent as an int, and null
        /// as an int-typed null.
        /// </summary>
        public virtual int as_UpdateArchiveMediaSetInLibrary(string mediaLabel, Nullable<int> inLibrary)
        {
            var mediaLabelParameter = mediaLabel != null ?
                new ObjectParameter("MediaLabel", mediaLabel) :
                new ObjectParameter("MediaLabel", typeof(string));
    
            var inLibraryParameter = inLibrary.HasValue ?
                new ObjectParameter("InLibrary", inLibrary) :
                new ObjectParameter("InLibrary", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateArchiveMediaSetInLibrary", mediaLabelParameter, inLibraryParameter);
        }
    
        /// <summary>
        /// Passes three strings: the current label, the bar code and the new label. Their order and
        /// names must agree with the function import, and any null among them is sent as a
        /// string-typed null.
        /// </summary>
        public virtual int as_UpdateArchiveMediaSetLabel(string oldMediaLabel, string thisMediaBarCode, string newMediaLabel)
        {
            var oldMediaLabelParameter = oldMediaLabel != null ?
                new ObjectParameter("OldMediaLabel", oldMediaLabel) :
                new ObjectParameter("OldMediaLabel", typeof(string));
    
            var thisMediaBarCodeParameter = thisMediaBarCode != null ?
                new ObjectParameter("ThisMediaBarCode", thisMediaBarCode) :
                new ObjectParameter("ThisMediaBarCode", typeof(string));
    
            var newMediaLabelParameter = newMediaLabel != null ?
                new ObjectParameter("NewMediaLabel", newMediaLabel) :
                new ObjectParameter("NewMediaLabel", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateArchiveMediaSetLabel", oldMediaLabelParameter, thisMediaBarCodeParameter, newMediaLabelParameter);
        }
    
        /// <summary>
        /// Marks mount state for a labelled medium using an int value, with null sent as an
        /// int-typed null.
        /// </summary>
        public virtual int as_UpdateArchiveMediaSetMount(string mediaLabel, Nullable<int> mounted)
        {
            var mediaLabelParameter = mediaLabel != null ?
                new ObjectParameter("MediaLabel", mediaLabel) :
                new ObjectParameter("MediaLabel", typeof(string));
    
            var mountedParameter = mounted.HasValue ?
                new ObjectParameter("Mounted", mounted) :
                new ObjectParameter("Mounted", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateArchiveMediaSetMount", mediaLabelParameter, mountedParameter);
        }
    
        /// <summary>
        /// Has the same four parameters and types as as_AddArchiveDevice, but calls the update
        /// procedure. Enabled = 0 is sent as the short 0, while null is sent as a short-typed null.
        /// </summary>
        public virtual int as_UpdateEnableArchiveDevice(string archiveDeviceName, string libraryName, string drive, Nullable<short> enabled)
        {
            var archiveDeviceNameParameter = archiveDeviceName != null ?
                new ObjectParameter("ArchiveDeviceName", archiveDeviceName) :
                new ObjectParameter("ArchiveDeviceName", typeof(string));
    
            var libraryNameParameter = libraryName != null ?
                new ObjectParameter("LibraryName", libraryName) :
                new ObjectParameter("LibraryName", typeof(string));
    
            var driveParameter = drive != null ?
                new ObjectParameter("Drive", drive) :
                new ObjectParameter("Drive", typeof(string));
    
            var enabledParameter = enabled.HasValue ?
                new ObjectParameter("Enabled", enabled) :
                new ObjectParameter("Enabled", typeof(short));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateEnableArchiveDevice", archiveDeviceNameParameter, libraryNameParameter, driveParameter, enabledParameter);
        }
    
        /// <summary>
        /// Records where a processed video file was archived, passing the file name, path, device
        /// and media label. The int result is the provider's affected-row count for that command.
        /// </summary>
        public virtual int as_UpdateProcessedVideoArchive(string videoFilename, string filePath, string archiveDevice, string mediaLabel)
        {
            var videoFilenameParameter = videoFilename != null ?
                new ObjectParameter("VideoFilename", videoFilename) :
                new ObjectParameter("VideoFilename", typeof(string));
    
            var filePathParameter = filePath != null ?
                new ObjectParameter("FilePath", filePath) :
                new ObjectParameter("FilePath", typeof(string));
    
            var archiveDeviceParameter = archiveDevice != null ?
                new ObjectParameter("ArchiveDevice", archiveDevice) :
                new ObjectParameter("ArchiveDevice", typeof(string));
    
            var mediaLabelParameter = mediaLabel != null ?
                new ObjectParameter("MediaLabel", mediaLabel) :
                new ObjectParameter("MediaLabel", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("as_UpdateProcessedVideoArchive", videoFilenameParameter, filePathParameter, archiveDeviceParameter, mediaLabelParameter);
        }
    }
}
