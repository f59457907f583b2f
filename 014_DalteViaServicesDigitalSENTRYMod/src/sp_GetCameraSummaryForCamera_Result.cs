/*
 * Same fields and types as sp_GetCameraInputSummary_Result: camera name, active and disabled
 * flags, device input id and number, and an optional device number.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_GetCameraSummaryForCamera_Result
    {
        public string CameraName { get; set; }
        public bool Active { get; set; }
        public int VideoDeviceInputId { get; set; }
        public short VideoInputNumber { get; set; }
        public Nullable<int> VideoInputDeviceNumber { get; set; }
        public bool Disabled { get; set; }
    }
}
