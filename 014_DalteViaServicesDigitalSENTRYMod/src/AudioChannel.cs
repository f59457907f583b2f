/*
 * One audio channel of a video input device, with a short channel number, a name and an Active
 * flag.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class AudioChannel
    {
        public short ChannelNumber { get; set; }
        public int VideoInputDeviceId { get; set; }
        public string ChannelName { get; set; }
        public bool Active { get; set; }

        public virtual VideoInputDevice VideoInputDevice { get; set; }
    }
}
