/*
 * Row shape for a cleared-alarms query; the alarm occurrence and acknowledgement come back as
 * strings, while Occured is a nullable DateTime.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class f_ClearedAlarms_Result
    {
        public Nullable<System.DateTime> Occured { get; set; }
        public string UserName { get; set; }
        public string Object { get; set; }
        public string ActivityType { get; set; }
        public string AlarmOccurred { get; set; }
        public string Acknowledgement { get; set; }
        public string Description { get; set; }
    }
}
