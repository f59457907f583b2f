/*
 * One motion storage window for a camera, bounded by start and end minute-of-week ints. It carries
 * an int rule value, audit fields, an optional DMSID and a reference to the camera.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class CameraMotionStorageSchedule
    {
        public int CameraId { get; set; }
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int MotionRules { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<System.Guid> DMSID { get; set; }

        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
