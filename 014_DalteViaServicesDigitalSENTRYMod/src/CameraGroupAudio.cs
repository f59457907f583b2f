/*
 * Associates a camera group with a computer and an audio channel number, holding both ids and
 * references to the group and the computer.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class CameraGroupAudio
    {
        public int CameraGroupId { get; set; }
        public int ComputerId { get; set; }
        public short ChannelNumber { get; set; }

        public virtual CameraGroupMain CameraGroupMain { get; set; }
        public virtual Computer Computer { get; set; }
    }
}
