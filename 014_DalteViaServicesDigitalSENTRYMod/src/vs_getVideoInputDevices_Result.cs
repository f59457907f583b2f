/*
 * Holds one video input device entry: device id, XPressI and Mux as ints, video standard,
 * alarm-frame and relay settings, compression type, board data string and a capture flag;
 * VideoStandard is the only Nullable field.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getVideoInputDevices_Result
    {
        public int VideoInputDeviceId { get; set; }
        public int XPressI { get; set; }
        public int Mux { get; set; }
        public Nullable<int> VideoStandard { get; set; }
        public short ReservedAlarmFrames { get; set; }
        public short AlarmFramesPerCamera { get; set; }
        public short RelayConfig { get; set; }
        public short RelayInterval { get; set; }
        public int CompressionTypeId { get; set; }
        public string BoardMiscData1 { get; set; }
        public bool UsedForCapture { get; set; }
    }
}
