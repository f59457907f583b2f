/*
 * Row shape returned by a stored query, with the same columns as EventArchive2 but no navigation
 * properties; ResetTime, the display times and EventCleared may be null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class ds_GetCompleteEventsFromTime_Result
    {
        public int EventId { get; set; }
        public int EventTypeId { get; set; }
        public int ZoneId { get; set; }
        public DateTime EventTime { get; set; }
        public DateTime? ResetTime { get; set; }
        public DateTime? StartDisplayTime { get; set; }
        public DateTime? EndDisplayTime { get; set; }
        public DateTime? EventCleared { get; set; }
        public string ClearanceUser { get; set; }
        public string EventDescription { get; set; }
        public string IntegralNote { get; set; }
    }
}
