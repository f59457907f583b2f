/*
 * Links a camera id to a rule number, with optional image flags that may be null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class TempCameraRecordRule
    {
        public int CameraId { get; set; }
        public byte RuleNumber { get; set; }
        public Nullable<short> ImageFlags { get; set; }
    }
}
