/*
 * Links one zone to one camera by ZoneId and CameraId, with LastUpdated, UpdatedBy and an optional
 * PTZPreset short that is null when no preset is stored.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public partial class ZoneCameraAssignment
    {
        public int ZoneId { get; set; }
        public int CameraId { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<short> PTZPreset { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual ZoneAssignment ZoneAssignment { get; set; }
    }
}
