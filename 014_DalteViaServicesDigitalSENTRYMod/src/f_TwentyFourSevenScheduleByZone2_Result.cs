/*
 * Same schedule block shape as the camera version, keyed by ZoneId instead of CameraId.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class f_TwentyFourSevenScheduleByZone2_Result
    {
        public int ZoneId { get; set; }
        public int DayNumber { get; set; }
        public int BlockType { get; set; }
        public int BlockStart { get; set; }
        public int BlockEnd { get; set; }
        public string ZoneIdDayNumber { get; set; }
    }
}
