/*
 * Pairs an IP address string with a short channel number.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_GetAudioChannelAssociation_Result
    {
        public string IPAddress { get; set; }
        public short ChannelNumber { get; set; }
    }
}
