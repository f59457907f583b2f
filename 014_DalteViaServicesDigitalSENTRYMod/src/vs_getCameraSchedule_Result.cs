/*
 * Carries a start and end minute of the week and a rules value.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_getCameraSchedule_Result
    {
        public int StartMinuteOfWeek { get; set; }
        public int EndMinuteOfWeek { get; set; }
        public int Rules { get; set; }
    }
}
