/*
 * Recording figures row: a duration as days, hours and minutes, with video and total sizes held as
 * 64-bit values.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_CalcRecording_Result
    {
        public int NumberOfDays { get; set; }
        public int NumberOfHours { get; set; }
        public long NumberOfMinutes { get; set; }
        public long VideoSize { get; set; }
        public long TotalSize { get; set; }
    }
}
