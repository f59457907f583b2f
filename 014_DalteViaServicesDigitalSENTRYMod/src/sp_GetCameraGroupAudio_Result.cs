/*
 * Links a camera group to a TCP/IP address and a short channel number.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetCameraGroupAudio_Result
    {
        public int CameraGroupId { get; set; }
        public string TCPIPAddress { get; set; }
        public short ChannelNumber { get; set; }
    }
}
