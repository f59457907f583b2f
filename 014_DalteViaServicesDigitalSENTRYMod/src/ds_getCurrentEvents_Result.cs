/*
 * Row shape for a current-events query; every time field arrives as a string, and TotalAlarms may
 * be null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class ds_getCurrentEvents_Result
    {
        public Nullable<int> TotalAlarms { get; set; }
        public string EventTime { get; set; }
        public string EventTimeString { get; set; }
        public string EventDateTimeString { get; set; }
        public string ZoneName { get; set; }
    }
}
