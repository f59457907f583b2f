/*
 * Plain settable record for one physical drive: its identity, status, capacity, serial number and
 * SMART attributes. DiskMonitor reads these records from DSHardDrives after each refresh.
 */
using System.Collections.Generic;

namespace DSHardDrive
{
    public class DSHardDriveInfo
    {
        #region Public Data

        public int DriveNumber { get; set; }
        public string DriveName { get; set; }
        public bool DriveFound { get; set; }
        public string DriveStatus { get; set; }
        public int DriveIndex { get; set; }
        public long DriveCapacity { get; set; }
        public string DriveSerialNumber { get; set; }
        /// <summary>
        /// May be null; DiskMonitor's polling scan skips drives without SMART data.
        /// </summary>
        public IEnumerable<DSSmartDrive.SmartAttributeEx> SmartAttributes { get; set; }

        #endregion
        #region Constructor

        public DSHardDriveInfo()
        {
        }

        #endregion
    }
}
