/*
 * One weekly span in minutes of the week with an integer of continuous rules; minute 1440 starts
 * the second day.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetCameraContinuousStorageSchedule_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int ContinuousRules { get; set; }
    }
}
