/*
 * One schedule span given as start and end minute of the week, with an integer of analytic rules.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetAnalyticsScheduleDefault_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int AnalyticRules { get; set; }
    }
}
