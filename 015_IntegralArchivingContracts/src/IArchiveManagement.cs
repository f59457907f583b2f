using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Identifies the source of an archiving error fault.
    /// </summary>
    public enum ArchiveErrorSource : short
    {
        /// <summary>No specific task identified.</summary>
        UnknownTask = 0,
        /// <summary>Stream export task.</summary>
        ExportStreamsTask = 0x0001,
        /// <summary>Interval export task.</summary>
        ExportIntervalTask = 0x0002,
        /// <summary>Recorder export task.</summary>
        ExportRecorderTask = 0x0003,
        /// <summary>Data archive removal task.</summary>
        ExpireDataTask = 0x0004,
        /// <summary>Generalized archive update operation.</summary>
        UpdateArchiveTask = 0x0005,
        /// <summary>Archive service start-up.</summary>
        ArchiveServiceStartup = 0x0006
    }
    /// <summary>
    /// Operation type codes indicating the archive operation being performed.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public enum ArchiveOperationType
    {
        /// <summary>Archive data update.</summary>
        [EnumMember]
        DataUpdate = 0,
        /// <summary>Archived data expiry/removal.</summary>
        [EnumMember]
        DataExpiry = 1,
        /// <summary>Archive removal</summary>
        [EnumMember]
        DataRemoval = 2
    }
    /// <summary>
    /// Indicates the result of an archive operation.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public enum ArchiveOperationResult
    {
        /// <summary>Operation completed.</summary>
        [EnumMember]
        NoError = 0,
        /// <summary>Operation terminated with failure.</summary>
        [EnumMember]
        Failed = 1,
        /// <summary>Operation terminated by cancellation.</summary>
        [EnumMember]
        Canceled = 2,
        /// <summary>Operation paused by user action.</summary>
        [EnumMember]
        Paused = 3
    }
    /// <summary>
    /// Indicates the type of a local or remote storage device.
    /// </summary>
    [DataContract(Namespace = "http://Integral.ArchiveUtility")]
    public enum DriveType
    {
        /// <summary>Unknown type.</summary>
        [EnumMember]
        UnknownType = 0,
        /// <summary>Removable device.</summary>
        [EnumMember]
        Removable = 1,
        /// <summary>Fixed device.</summary>
        [EnumMember]
        Fixed = 2,
        /// <summary>Network device.</summary>
        [EnumMember]
        Network = 3,
        /// <summary>Optical drive.</summary>
        [EnumMember]
        CDRom = 4,
        /// <summary>RAM disk.</summary>
        [EnumMember]
        RamDisk = 5
    }
    /// <summary>
    /// Represents an operation contract for remote archive management.
    /// </summary>
    [ServiceContract(Namespace = "http://Integral.ArchiveUtility")]
    public interface IArchiveManagement
    {
        /// <summary>
        /// Gets the identifiers of the attached archive(s).
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        string[] GetAttachedArchives();        
        /// <summary>
        /// Attaches an archive to the archiving process.
        /// </summary>
        /// <returns>The identifier of the attached archive.</returns>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        string AttachArchive(string storageLocation);     
        /// <summary>
        /// Detaches an archive from the archiving process.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void DetachArchive(string archiveGuid);        
        /// <summary>
        /// Creates a new archive in the specified (empty) directory, and attaches it to the process. 
        /// </summary>
        /// <param name="storageLocation">Full path to an empty directory.</param>
        /// <returns>The unique identifier for the new archive.</returns>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        string CreateArchive(string storageLocation);
        /// <summary>
        /// Verifies that the location is suitable for creating a new archive.
        /// </summary>
        /// <param name="storageLocation">Full path to an empty directory.</param>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void CheckArchiveLocation(string storageLocation);
        /// <summary>
        /// Completely removes an archive from the process, including all files.
        /// </summary>
        /// <param name="archiveGuid">Unique identifier for the archive instance.</param>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void DeleteArchive(string archiveGuid);       
        /// <summary>
        /// Gets the settings of an archive.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        ArchiveSettings GetArchiveSettings(string archiveGuid);
        /// <summary>
        /// Sets the settings of an archive.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void SetArchiveSettings(string archiveGuid, ArchiveSettings arSettings);        
        /// <summary>
        /// Gets the recurrence schedule of an archive.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        Recurrence GetArchiveUpdateSchedule(string archiveGuid);        
        /// <summary>
        /// Sets (changes) the recurrence schedule of an archive.
        /// </summary>
        /// <param name="archiveGuid">Unique identifier for the archive instance.</param>
        /// <param name="updateSchedule">Scheduling information for archive update operations.</param>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void SetArchiveUpdateSchedule(string archiveGuid, Recurrence updateSchedule);
        /// <summary>
        /// Gets the source settings array for an archive.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        SourceSettings[] GetArchiveSources(string archiveGuid);
        /// <summary>
        /// Sets the source settings of an archive, in an array with an element for each source.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void SetArchiveSources(string archiveGuid, SourceSettings[] sourcesSettings);    
        /// <summary>
        /// The status structure for the specified archive.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))] 
        [OperationContract]
        ArchiveStatus GetArchiveStatus(string archiveGuid);        
        /// <summary>
        /// Cancels the current archive update or delete operation.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void CancelArchiveOperation(string archiveGuid, long operationId);
        /// <summary>
        /// Pauses (or resumes) archive operations.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void PauseArchiving(string archiveGuid, bool bPause);        
        /// <summary>
        /// Initiates an unscheduled archive update operation. 
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void RunUnscheduledArchiveOperation(string archiveGuid) ;
        /// <summary>
        /// Returns an array of recorder connect info identifiers(Added in Version 7.11.41.9087).
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        string[] GetConfiguredRecorders();
        /// <summary>
        /// Returns a new recorder source settings collection, especially the media stream settings. (Added in Version 7.11.41.9087)
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        RecorderSourceSettings RefreshRecorderSettings(RecorderConnectInfo connectInfo, RecorderSourceSettings settings);
        /// <summary>
        /// Returns the connect info(containing connection credentials) associated with a recorder source's id.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        RecorderConnectInfo GetRecorderConnectInfo(string recorderSourceGuid);
        /// <summary>
        /// Sets the connect info(containing connection credentials) associated with a recorder source's id.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void SetRecorderConnectInfo(string recorderSourceGuid, RecorderConnectInfo connectInfo);
        /// <summary>
        /// Returns an array of recorder source id's associated with recorders submitted to the specified recorder manager.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        string[] RefreshSystemRecorders(RecorderConnectInfo connectInfo);
    }
    /// <summary>
    /// Represents an operation contract for faceted management of the server process.
    /// </summary>
    [ServiceContract(Namespace = "http://Integral.ArchiveUtility")]
    public interface IArchiveServerManagement
    {               
        /// <summary>
        /// Gets the maximum number of licensed recorders.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        long GetMaximumLicensedRecorders();

        /// <summary>
        /// Gets the archive server's version info.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        string GetServerVersion();

        /// <summary>
        /// Gets the maximum number of unique media stream instances configured for inclusion in any one archive data file.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        long GetMaximumStreamsPerFile();
        /// <summary>
        /// Sets the maximum number of unique media stream instances configured for inclusion in any one archive data file.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void SetMaximumStreamsPerFile(long maxStreamsPerFile);
    }
    /// <summary>
    /// Represents an operation contract for notification management of the server process.
    /// </summary>
    [ServiceContract(Namespace = "http://Integral.ArchiveUtility")]
    public interface INotificationManagement
    {
        /// <summary>
        /// Gets the settings used to connect to the SMTP relay/mail server.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        SmtpServerSettings GetSmtpServerSettings();
        /// <summary>
        /// Sets the settings used to connect to the SMTP relay/mail server.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void SetSmtpServerSettings(SmtpServerSettings serverSettings);

        /// <summary>
        /// Gets the settings of the fail notification message template.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        NotificationMessageSettings GetNotificationMessageSettings();
        /// <summary>
        /// Sets the settings of the fail notification message template.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void SetNotificationMessageSettings(NotificationMessageSettings messageSettings);

        /// <summary>
        /// Sends a test message using the supplied SMTP server and notification message settings, 
        /// which are not persisted to configuration.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        void SendTestMessage(SmtpServerSettings serverSettings, NotificationMessageSettings messageSettings);
    }
    /// <summary>
    /// Contract for remote archive storage directory browsing.
    /// </summary>
    [ServiceContract(Namespace = "http://Integral.ArchiveUtility")]
    public interface IStorageBrowsing
    {
        /// <summary>
        /// Gets an array of drives detected by the archive server.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        Drive[] GetDrives();
        /// <summary>
        /// Gets the drive that contains the specified folder path.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        Drive GetDrive(string pathSpec);
        /// <summary>
        /// Gets the specified folder on the archive server.
        /// </summary>
        [FaultContract(typeof(ArchiveServiceFaultException))]
        [OperationContract]
        Folder GetFolder(string folderSpec);
    }
}
