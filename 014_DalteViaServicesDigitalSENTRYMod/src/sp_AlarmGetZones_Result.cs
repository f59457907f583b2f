/*
 * One zone row with pre-alarm, post-alarm and re-alarm times as integers, and flags for reporting
 * alarms, reporting restorations and whether the zone is active.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_AlarmGetZones_Result
    {
        public int ZoneId { get; set; }
        public string ZoneName { get; set; }
        public int PreAlarmTime { get; set; }
        public int PostAlarmTime { get; set; }
        public int ReAlarmTime { get; set; }
        public bool ReportRestoration { get; set; }
        public bool ReportAlarm { get; set; }
        public bool Active { get; set; }
    }
}
