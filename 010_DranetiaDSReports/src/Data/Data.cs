/*
 * Defines an image quality scale, a day-of-week enumeration, and a struct that pairs a start and
 * end minute with a recording type.
 */
namespace Dranetia.DSReports.Data
{
    internal enum ImageQuality
    {
        Slow = 1,
        Medium,
        High,
        VeryHigh
    }

    internal enum DaysOfTheWeek
    {
        /// <summary>
        /// Numbering starts at one, so Sunday is 1 and Saturday is 7, unlike System.DayOfWeek,
        /// where Sunday is 0.
        /// </summary>
        Sunday = 1,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }

    internal struct ScheduleInformation
    {
        public int StartMinute;
        public int EndMinute;
        public int RecordingType;
    }
}
