/*
 * Holds one default alarm schedule row for a zone: a start and an end minute of the week, a
 * StorageRules integer, LastUpdated and UpdatedBy, and a DMSID with its DM reference.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public partial class ZoneAlarmScheduleDefault
    {
        public int ZoneId { get; set; }
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int StorageRules { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
