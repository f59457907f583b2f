/*
 * Plain record of an archive device: id, drive, device and library names, and audit fields.
 * Enabled is stored as a short rather than a bool.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ArchiveDevice
    {
        public int ArchiveDeviceId { get; set; }
        public string Drive { get; set; }
        public string ArchiveDeviceName { get; set; }
        public string LibraryName { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public short Enabled { get; set; }
    }
}
