/*
 * A tour for an analog output with one shared dwell time. Its detail rows sit in a collection that
 * the constructor starts empty.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System.Collections.Generic;
    
    public class AnalogOutputTour
    {
        public AnalogOutputTour()
        {
            this.AnalogOutputTourDetails = new HashSet<AnalogOutputTourDetail>();
        }
    
        public int AnalogoutputTourId { get; set; }
        public int AnalogOutputId { get; set; }
        public short TourDwellTime { get; set; }

        public virtual ICollection<AnalogOutputTourDetail> AnalogOutputTourDetails { get; set; }
    }
}
