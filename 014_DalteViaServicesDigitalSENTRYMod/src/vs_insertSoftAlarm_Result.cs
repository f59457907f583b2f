/*
 * Carries a nullable pre-alarm value and a nullable event id.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_insertSoftAlarm_Result
    {
        public Nullable<int> PreAlarm { get; set; }
        public Nullable<int> EventId { get; set; }
    }
}
