/*
 * Describes one tour stop on an analog output, with a dwell time and an order number.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_GetTourForOutputByVID_Result
    {
        public string TourStop { get; set; }
        public short TourDwellTime { get; set; }
        public byte OrderNumber { get; set; }
        public byte AnalogOutputNumber { get; set; }
    }
}
