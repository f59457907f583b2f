/*
 * Same fields as the per-camera motion schedule minus DMSID and the camera reference, so only
 * CameraId links it to a camera.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class CameraMotionStorageScheduleDefault
    {
        public int CameraId { get; set; }
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int MotionRules { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    }
}
