/*
 * One alarm event row with a description, an optional camera number and a display time window
 * whose start and end may each be null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class spGetAlarmInfo_Result
    {
        public int EventId { get; set; }
        public Nullable<System.DateTime> StartDisplayTime { get; set; }
        public Nullable<System.DateTime> EndDisplayTime { get; set; }
        public string EventDescription { get; set; }
        public Nullable<int> CameraNumber { get; set; }
    }
}
