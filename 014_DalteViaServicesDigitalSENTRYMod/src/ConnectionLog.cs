/*
 * Records one user session from an IP address: its start and end times, whether it is connected,
 * and the total time.
 */
using System;
namespace DalteViaServices.DigitalSENTRYModel
{
    public class ConnectionLog
    {
        public string UserID { get; set; }
        public string IPAddress { get; set; }
        public System.DateTime SessionStartTime { get; set; }
        public Nullable<System.DateTime> SessionEndTime { get; set; }
        public bool Connected { get; set; }
        /// <summary>
        /// Total time is kept as text, not derived from the two timestamps in this class.
        /// </summary>
        public string TotalConnectionTime { get; set; }
    }
}
