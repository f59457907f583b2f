/*
 * Row shape for an activity query: when it occurred, user, object, TCP/IP address, host name,
 * activity type and description.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class f_ActivityByDates_Result
    {
        public Nullable<System.DateTime> Occured { get; set; }
        public string UserName { get; set; }
        public string Object { get; set; }
        public string TCPIPAddress { get; set; }
        public string Description { get; set; }
        public string ActivityType { get; set; }
        public string Hostname { get; set; }
    }
}
