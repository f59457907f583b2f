/*
 * Links a zone to a serial input device by ZoneId and SerialId, storing the SerialString for that
 * pairing plus LastUpdated and UpdatedBy.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public partial class ZoneSerialConfig
    {
        public int ZoneId { get; set; }
        public int SerialId { get; set; }
        public string SerialString { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual SerialInputDevice SerialInputDevice { get; set; }
        public virtual ZoneAssignment ZoneAssignment { get; set; }
    }
}
