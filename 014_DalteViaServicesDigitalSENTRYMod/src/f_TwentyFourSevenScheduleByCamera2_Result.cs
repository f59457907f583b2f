/*
 * Row shape for a weekly schedule query: one block per row, with camera, day number, block type,
 * start and end.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class f_TwentyFourSevenScheduleByCamera2_Result
    {
        public int CameraId { get; set; }
        public int DayNumber { get; set; }
        public int BlockType { get; set; }
        public int BlockStart { get; set; }
        public int BlockEnd { get; set; }
        public string CameraIdDayNumber { get; set; }
    }
}
