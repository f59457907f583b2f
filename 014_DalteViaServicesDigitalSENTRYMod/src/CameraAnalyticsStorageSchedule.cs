/*
 * One analytics storage window for a camera, bounded by start and end minute-of-week ints. It
 * carries an int rule value, audit fields and a reference to the camera.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class CameraAnalyticsStorageSchedule
    {
        public int CameraId { get; set; }
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int AnalyticRules { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }

        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
