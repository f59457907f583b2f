/*
 * One ordered entry of an analog output tour: a number, an IsMultiView flag and a reference back
 * to its tour.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class AnalogOutputTourDetail
    {
        public int AnalogOutputTourId { get; set; }
        public byte OrderNumber { get; set; }
        public int InputMultiViewNumber { get; set; }
        public bool IsMultiView { get; set; }

        public virtual AnalogOutputTour AnalogOutputTour { get; set; }
    }
}
