/*
 * Row with exactly the same fields as ArchiveDevice, including Enabled stored as a short rather
 * than a bool.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class as_GetArchiveDevices_Result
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
