/*
 * Gives a zone a time window as start and end minutes of the week plus storage rules; the ints are
 * not range-checked here.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ZoneAlarmSchedule
    {
        public int ZoneId { get; set; }
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int StorageRules { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual ZoneAssignment ZoneAssignment { get; set; }
    }
}
