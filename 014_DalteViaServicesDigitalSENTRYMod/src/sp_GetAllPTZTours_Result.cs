/*
 * One tour row joined with a step; OrderNumber and PresetNumber are nullable, so a row may carry
 * tour data without a step.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_GetAllPTZTours_Result
    {
        public int PTZTourId { get; set; }
        public int CameraId { get; set; }
        public string PTZTourName { get; set; }
        public Nullable<short> OrderNumber { get; set; }
        public Nullable<short> PresetNumber { get; set; }
        public short DwellSeconds { get; set; }
        public bool Active { get; set; }
    }
}
