using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using Microsoft.Win32;
using System.Security.Principal;

using Integral.Common.SystemInfo;
using Integral.ErrorHandler;
using Integral.Common.Utility;
using Integral.Common.SystemMonitor;

namespace Integral.Common.HealthMonitor
{
    /// <summary>
    /// Each of these delegate types is public, so its parameter list is part of the assembly's
    /// contract. Changing a signature breaks every handler method written against it.
    /// </summary>
    public delegate void AlarmEventHandler(string Message);
    public delegate void DiskEventHandler(string Message);
    public delegate void LogEventHandler(string Message);
    /// <summary>
    /// The message string is the only detail a handler receives, so code that reads it depends on
    /// the text format chosen by whoever raises the event.
    /// </summary>
    public delegate void MonitoredServiceStoppedEventHandler(string Message);
    /// <summary>
    /// This delegate takes no arguments, so a handler is told only that the camera list changed. To
    /// learn what changed, it must query the cameras again, for example with GetEnabledCameras or
    /// GetNumOfCameras.
    /// </summary>
    public delegate void VideoServerCameraListChangedEventHandler();
    /// <summary>
    /// Like the camera list delegate, this one carries no data. A handler must re-read the product
    /// list, for example through GetNumLicensedProducts and GetLicensedProductInfo, to see the new
    /// state.
    /// </summary>
    public delegate void ProductListChangedEventHandler();
    public delegate void WindowsEventHandler(string Message);

    /// <summary>
    /// This enum lists the error ID's which are created within this assembly
    /// </summary>
    internal enum ErrorID
    {
        /// <summary>
        /// Every member has an explicit value, so reordering the members never changes an ID. A
        /// member added without a value takes the previous value plus one. One inserted after
        /// MBTemperatureException would silently become 6003 and share that ID with
        /// HardDriveException, because C# allows duplicate enum values.
        /// </summary>
        CPUTemperatureException = 6001,
        MBTemperatureException = 6002,
        HardDriveException = 6003,
        /// <summary>
        /// This ID sits among the exception IDs, but its name marks a startup condition rather than
        /// a failure. Do not assume every ID in this enum means an error occurred.
        /// </summary>
        HealthMonitorStartingUp = 6004,
        LicensedProductException = 6005,
        MBSerialNumberException = 6006,
        DatabaseException = 6007,
        /// <summary>
        /// The IDs jump from 6007 to 6012 here. Values 6008 to 6011, 6014 and 6016 have no name in
        /// this enum, so give any new member an unused value explicitly.
        /// </summary>
        DSWatchedEventListNull = 6012,
        ParsingDSEventIDException = 6013,
        VideoServerMonitorException = 6015,
        /// <summary>
        /// The last member ends with a comma, so a new member can be added below it without editing
        /// this line. Give it an explicit value, such as 6018 or one of the unused gaps, rather
        /// than relying on implicit numbering.
        /// </summary>
        HMRVConnectionProblem = 6017,
    }

    /// <summary>
    /// This enum lists the types of events that the Health Monitor may send as notifications via its callback interface.
    /// </summary>    
    [Serializable]
    [Guid("7648BFCD-A2B7-4848-8A07-1EF63FBCBD75")]
    [ComVisible(true)]
    public enum HealthMonitorEventType
    {
        /// <summary>
        /// A service which is being monitored has stopped.
        /// </summary>
        MonitoredServiceStopped = 0,

        /// <summary>
        /// Video has been deleted from the hard disk too soon.
        /// </summary>
        VideoDeletedTooSoon,

        /// <summary>
        /// A problem has been detected in the Security Event Log.
        /// </summary>
        WindowEvent,

        /// <summary>
        /// A problem has been detected with one or more physical disks.
        /// </summary>
        DiskEvent,

        /// <summary>
        /// An alarm or fire event has occurred.
        /// </summary>
        AlarmEvent,

        /// <summary>
        /// VideoXpert has changed one or more cameras so the IVE device manager needs to be refreshed.
        /// </summary>
        CameraListChange,

        /// <summary>
        /// The user has changed product IDs.
        /// </summary>
        ProductListChange,
    }

    /// <summary>
    /// This is the Health Monitor public API interface definition.  
    /// Create and register this callback interface with a class that implements the HealthMonitorEventCallback method. (See below...)
    /// </summary>    
    [ComVisible(true)]
    [Guid("F1F89B16-4D45-410b-B5FB-CDBDBB508EFD")]
    public interface IHealthMonitor
    {                 
        #region API Methods

        /// <summary>
        /// This function returns the temperature of the CPU.
        /// </summary>
        /// <returns>Temperature of the CPU as an integer in degrees centigrade or -1 if not available.</returns>
        int GetCPUTemperature();

        /// <summary>
        /// This function returns the temperature of the motherboard.
        /// </summary>
        /// <returns>Temperature of the motherboard as an integer in degrees centigrade or -1 if not available.</returns>
        int GetMotherboardTemperature();

        /// <summary>
        /// This function returns the full version number of the software.
        /// </summary>
        /// <returns>A string consisting of the version number as major.minor.build.revision. Additional build information may be included after the revision number.</returns>
        string GetSoftwareVersion();

        /// <summary>
        /// This function returns the serial number of the motherboard.
        /// </summary>
        /// <returns>The motherboard serial number as a string.</returns>
        string GetMotherboardSerialNumber();

        /// <summary>
        /// This function returns an array of the service names of the services being monitored.
        /// </summary>
        /// <param name="ServiceNameList">On return this array of strings contains a list of strings representing the name of each service being monitored.</param>
        void GetMonitoredServices(out string[] ServiceNameList);

        /// <summary>
        /// This function returns the number of services being monitored.
        /// </summary>
        /// <returns>Number of services being monitored as an integer.</returns>
        int GetNumOfMonitoredServices();

        /// <summary>
        /// This function returns the running status of a monitored service.
        /// </summary>
        /// <returns>True if the service is running or false if the service has stopped.</returns>
        bool CheckMonitoredService(string ServiceName);

        /// <summary>
        /// Gets the number of physical drives.
        /// </summary>
        /// <returns>The total number of physical drives on the system or -1 if not available.</returns>
        int GetNumPhysicalDrives();

        /// <summary>
        /// Get the serial number of the specified physical drive
        /// </summary>
        /// <param name="PhysicalDriveNumber">The number of the physical drive.</param>
        /// <returns>The physical drives' serial number as a string.</returns>
        string GetDriveSerialNumber(int PhysicalDriveNumber);

        /// <summary>
        /// This function returns the temperature of the drive with the number PhysicalDriveNumber.
        /// </summary>
        /// <param name="PhysicalDriveNumber">The physical drive number in the range 0..n.</param>
        /// <returns>The physical drives' temperature as an integer in degrees C or -1 if no temperature sensor available.</returns>
        int GetDriveTemperature(int PhysicalDriveNumber);

        /// <summary>
        /// Gets the number of SMART attributes on the specified physical drive.
        /// </summary>
        /// <param name="PhysicalDriveNumber">The number of the physical drive in the range 0..n.</param>
        /// <returns>The number of SMART attributes or -1 if not available.</returns>
        int GetNumDriveAttributes(int PhysicalDriveNumber);

        /// <summary>
        /// This function returns the name of the Attribute.
        /// </summary>
        /// <param name="PhysicalDriveNumber">The number of the physical drive in the range 0..n.</param>
        /// <param name="AttributeIndex">The index of the SMART attribute in the range 0..n</param>
        /// <returns>The name of the SMART attribute or empty string if not available.</returns>
        string GetDriveAttributeName(int PhysicalDriveNumber, int AttributeIndex);

        /// <summary>
        /// This function returns the SMART value of the Attribute.
        /// </summary>
        /// <param name="PhysicalDriveNumber">The number of the physical drive in the range 0..n</param>
        /// <param name="AttributeIndex">The index of the SMART attribute in the range 0..n</param>
        /// <param name="Value">On output this parameter contains the value of the SMART attribute in the range 0..255 or -1 if not available.</param>
        /// <param name="Threshold">On output this parameter contains the threshold value of the SMART attribute in the range 0..255 or -1 if not available.</param>
        /// <param name="PreFail">On output this parameter contains true if the value of the attribute is less than the threshold value (in this case the drive may fail soon) or false if the value of the Attribute is greater than the threshold (normal).</param>
        void GetDriveAttributeValue(int PhysicalDriveNumber, int AttributeIndex, out int Value, out int Threshold, out bool PreFail);

        /// <summary>
        /// Gets the number of video cameras that are currently enabled for recording.
        /// This is normally the same number as the number of licensed cameras unless a camera has been removed.
        /// </summary>
        /// <param name="CameraNumbers">On output this parameter contains an integer array of the camera numbers in the database that are enabled.</param>        
        void GetEnabledCameras(out int[] CameraNumbers);

        /// <summary>
        /// Gets the information for the selected camera in the database
        /// </summary>
        /// <param name="CameraNumber">The number of the camera as typed into the Recorder credentials screen.</param>
        /// <param name="name">On output contains the camera name as found in the database, i.e. the name of the camera</param>
        /// <param name="ipaddress">On output contains the camera IP address.</param>
        /// <param name="status">On output contains the camera status from the VideoServerAppMon database.</param>
        void GetCameraInfo(int CameraNumber, out string name, out string ipaddress, out CameraStatus status);

        /// <summary>
        /// Gets the number of video cameras that are currently enabled for recording.
        /// This is normally the same number as the number of licensed cameras unless a camera has been removed.
        /// </summary>
        /// <returns>The number of currently enabled cameras or zero if none are enabled or -1 if there was an error.</returns>
        int GetNumOfCameras();

        /// <summary>
        /// Gets the number of days of video data that is guaranteed to always be on the disk.
        /// </summary>
        /// <returns>The minimum number of days of video guaranteed to always be stored on the disk or -1 if not available.</returns>
        int GetDaysOfVideoOnDisk();

        /// <summary>
        /// This function returns the number of licensed products, which may be either products from the Products table or Features from the License table.
        /// </summary>
        /// <returns>The number of licensed products or zero if there are none or -1 if not available.</returns>
        int GetNumLicensedProducts();

        /// <summary>
        /// This function returns the product information for licensed products.
        /// </summary>
        /// <param name="ProductIndex">Index into array of licensed products. May be either from the Products table or the Features from the License table.</param>
        /// <param name="ProductName">On output this parameter contains the name of the product or feature.</param>
        /// <param name="ProductID">On output this parameter contains the product ID or feature version.</param>
        /// <param name="ProductKey">On output this parameter contains the product key or feature signature.</param>
        void GetLicensedProductInfo(int ProductIndex, out string ProductName, out string ProductID, out string ProductKey);
        #endregion //API Methods
        #region Properties

        /// <summary>
        /// This is a property which sets the Health Monitor callback object instance..
        /// </summary>
        IHealthMonitorEventCallback HealthMonitorEventCallbackInterface { get; set; }

        #endregion Properties
    }

    /// <summary>
    /// Callback interface to send notifications to either a calling application or an external VLD
    /// </summary>
    [ComVisible(true)]
    [Guid("A107C40B-5343-4b43-8F38-F2105E1F6394")]
    public interface IHealthMonitorEventCallback
    {
        /// <summary>
        /// The asynchronous callback method.  The Health Monitor uses this callback interface to indicate a particular type of event has occurred.
        /// </summary>
        /// <param name="type">The type of event.</param>
        /// <param name="message">The accompanying message in the form of a string.</param>
        void HealthMonitorEventCallback(HealthMonitorEventType type, string message);
    }

    /// <summary>
    /// Camera status values
    /// </summary>
    [Serializable]
    [Guid("515ABB75-4C48-43b6-A2AA-B414E6979356")]
    [ComVisible(true)]
    public enum CameraStatus
    {
        /// <summary>
        /// Camera is recording
        /// </summary>
        Recording = 0,

        /// <summary>
        /// There is no signal connection from the camera head.
        /// </summary>
        NoSignal = 1,

        /// <summary>
        /// There is a loss of scene condition at the headend video input.
        /// </summary>
        SceneLoss = 2,

        /// <summary>
        /// Camera is disabled for recording in the database. Set by the monitor itself (analog
        /// cameras); the server's own status values are 0, 1, 2 and 255.
        /// </summary>
        Disabled = 3,

        /// <summary>
        /// Camera status unknown.
        /// </summary>
        Unknown = 255,
    }
}
