/*
 * One display-text period for a camera, spelled CameraID here. StartDate always has a value, while
 * EndDate may be null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class CameraNameHistory
    {
        public int ID { get; set; }
        public int CameraID { get; set; }
        public System.DateTime StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public string DisplayText { get; set; }

        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
