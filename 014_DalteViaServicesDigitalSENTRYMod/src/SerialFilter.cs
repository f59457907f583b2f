/*
 * Holds one primary filter string for a serial input device, joined through SerialId, with
 * last-update audit fields.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class SerialFilter
    {
        public string PrimaryFilter { get; set; }
        public int SerialId { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual SerialInputDevice SerialInputDevice { get; set; }
    }
}
