using System;

namespace ServiceCommon
{
    /// <summary>
    /// Date helpers for the weekly schedules, whose minute offsets count from Sunday 00:00 (SQL
    /// Server's default first day of the week).
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>Midnight of the Sunday on or before the given time, keeping its Kind.</summary>
        public static DateTime GetStartOfWeek(this DateTime dateTime)
        {
            return dateTime.Date.AddDays(-(int)dateTime.DayOfWeek);
        }
    }
}
