/*
 * Describes an audio channel: number, owning video input device id, name and an active flag.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_GetAudioChannels_Result
    {
        public short ChannelNumber { get; set; }
        public int VideoInputDeviceId { get; set; }
        public string ChannelName { get; set; }
        public bool Active { get; set; }
    }
}
