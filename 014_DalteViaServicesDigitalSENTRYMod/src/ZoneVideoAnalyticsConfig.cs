/*
 * Pairs a zone and a camera by id only; unlike the loss and motion configs, it has no navigation
 * references.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public partial class ZoneVideoAnalyticsConfig
    {
        public int ZoneId { get; set; }
        public int CameraId { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    }
}
