/*
 * Same fields as the per-camera analytics schedule but with no camera reference, so only the
 * CameraId value links it to a camera.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class CameraAnalyticsStorageScheduleDefault
    {
        public int CameraId { get; set; }
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int AnalyticRules { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    }
}
