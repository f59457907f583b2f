/*
 * Holds whether one zone is in alarm, by zone id and zone assignment reference, with its last
 * change time and audit fields.
 */
using System;
namespace DalteViaServices.DigitalSENTRYModel
{
    public class CurrentZoneAssignment
    {
        public int ZoneId { get; set; }
        public bool InAlarm { get; set; }
        public Nullable<System.DateTime> LastChangeTime { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        
        public virtual ZoneAssignment ZoneAssignment { get; set; }
    }
}
