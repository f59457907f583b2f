/*
 * Maps an archive device id to a drive, with an optional Function value and optional audit fields.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ArchiveDeviceDriveMap
    {
        public int ArchiveDeviceId { get; set; }
        public string Drive { get; set; }
        public Nullable<int> Function { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    }
}
