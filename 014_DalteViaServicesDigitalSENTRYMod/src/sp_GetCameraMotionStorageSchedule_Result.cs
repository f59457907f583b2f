/*
 * One weekly span in minutes of the week with an integer of motion rules; the end minute is at
 * most 10079 within one week.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetCameraMotionStorageSchedule_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int MotionRules { get; set; }
    }
}
