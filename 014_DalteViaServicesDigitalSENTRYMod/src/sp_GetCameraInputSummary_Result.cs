/*
 * Short camera input summary: the name, active and disabled flags as separate bools, the device
 * input id and number, and an optional device number.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_GetCameraInputSummary_Result
    {
        public string CameraName { get; set; }
        public bool Active { get; set; }
        public int VideoDeviceInputId { get; set; }
        public short VideoInputNumber { get; set; }
        public Nullable<int> VideoInputDeviceNumber { get; set; }
        public bool Disabled { get; set; }
    }
}
