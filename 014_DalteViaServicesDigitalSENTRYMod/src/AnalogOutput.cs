/*
 * Plain data holder for one analog output's number, output config, dwell time and user timeout.
 * VideoInputDeviceId and the VideoInputDevice reference are separate values that nothing here
 * keeps in step.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class AnalogOutput
    {
        public int AnalogOutputId { get; set; }
        public int VideoInputDeviceId { get; set; }
        public byte AnalogOutputNumber { get; set; }
        public byte OutputConfig { get; set; }
        public short DwellTime { get; set; }
        public short UserTimeout { get; set; }

        public virtual VideoInputDevice VideoInputDevice { get; set; }
    }
}
