/*
 * Describes one analog output: id, byte output number and config, and short dwell time and user
 * timeout.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_getAnalogOutputForVID_Result
    {
        public int AnalogOutputId { get; set; }
        public byte AnalogOutputNumber { get; set; }
        public byte OutputConfig { get; set; }
        public short DwellTime { get; set; }
        public short UserTimeout { get; set; }
    }
}
