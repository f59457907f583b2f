/*
 * Same fields as the per-camera continuous schedule but with no camera reference, so only the
 * CameraId value links it to a camera.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class CameraContinuousStorageScheduleDefault
    {
        public int CameraId { get; set; }
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int ContinuousRules { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    }
}
