/*
 * Describes a kind of video input device: counts of cameras, alarm inputs and relay outputs,
 * maximum frame rate, a compression type, an output state, a DM reference by DMSID and the devices
 * of this type.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public class VideoInputDeviceType
    {
        public VideoInputDeviceType()
        {
            // The empty set keeps VideoInputDevices non-null on a new instance, so devices can be
            // added straight away.
            this.VideoInputDevices = new HashSet<VideoInputDevice>();
        }
    
        public int VideoInputDeviceTypeId { get; set; }
        public string DeviceName { get; set; }
        public int NumCameras { get; set; }
        public int NumAlarmInputs { get; set; }
        public int NumRelayOuputs { get; set; }
        public int MaxFrameRate { get; set; }
        public int OSD { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public int CompressionTypeId { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual CompressionType CompressionType { get; set; }
        public virtual DM DM { get; set; }
        public virtual OutputState OutputState { get; set; }
        public virtual ICollection<VideoInputDevice> VideoInputDevices { get; set; }
    }
}
