/*
 * Row shape for a query result carrying the zone name, the event time as both DateTime and text, a
 * location and a description.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class ds_GetEventsbyTimeZone_Result
    {
        public string ZoneName { get; set; }
        public System.DateTime EventTime { get; set; }
        public string EventTimeFull { get; set; }
        public int Location { get; set; }
        public string EventDescription { get; set; }
    }
}
