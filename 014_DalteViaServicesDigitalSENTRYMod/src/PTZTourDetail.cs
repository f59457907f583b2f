/*
 * One step of a tour: OrderNumber gives its position within the tour, and PresetNumber gives the
 * preset it names.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class PTZTourDetail
    {
        public int PTZTourId { get; set; }
        public short OrderNumber { get; set; }
        public short PresetNumber { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
        public virtual PTZTour PTZTour { get; set; }
    }
}
