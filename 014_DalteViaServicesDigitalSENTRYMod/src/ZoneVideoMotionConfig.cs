/*
 * Has the same shape as ZoneVideoLossConfig: a zone and camera pair by id, references to both
 * entities, and LastUpdated and UpdatedBy.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public partial class ZoneVideoMotionConfig
    {
        public int ZoneId { get; set; }
        public int CameraId { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual ZoneAssignment ZoneAssignment { get; set; }
    }
}
