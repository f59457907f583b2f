/*
 * One weekly span in minutes of the week with an integer of analytic rules; a week has 10080
 * minutes, or 7 × 1440.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetCameraAnalyticsStorageSchedule_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int AnalyticRules { get; set; }
    }
}
