/*
 * Links a camera by CameraId to an audio channel identified by VideoInputDeviceId and
 * ChannelNumber, with references to both the camera and the device.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class CameraAudioAssociation
    {
        public int CameraId { get; set; }
        public int VideoInputDeviceId { get; set; }
        public short ChannelNumber { get; set; }

        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual VideoInputDevice VideoInputDevice { get; set; }
    }
}
