/*
 * Defines a named tour for one camera, with an active flag, a dwell time in seconds and a set of
 * detail steps.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System.Collections.Generic;
    
    public class PTZTour
    {
        /// <summary>
        /// The step set starts empty; a HashSet keeps no order, so each step carries its own
        /// OrderNumber.
        /// </summary>
        public PTZTour()
        {
            this.PTZTourDetails = new HashSet<PTZTourDetail>();
        }
    
        public int PTZTourId { get; set; }
        public int CameraId { get; set; }
        public string PTZTourName { get; set; }
        public short DwellSeconds { get; set; }
        public bool Active { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual ICollection<PTZTourDetail> PTZTourDetails { get; set; }
    }
}
