/*
 * Wraps a DateTime so that DateTime.MinValue, used for missing times, prints as an empty string.
 * Implicit conversions in both directions let it stand in wherever a DateTime is expected.
 */
using System;

namespace Syraro.Alarms.Searcher
{
    /// <summary>
    /// Provides alarm time specific helper methods
    /// </summary>
    public class AlarmDateTime
    {
        private DateTime _dateTime = DateTime.MinValue;

        public AlarmDateTime()
        {
        }

        public AlarmDateTime(DateTime dateTime)
        {
            _dateTime = dateTime;
        }

        public DateTime AlmDateTime
        {
            get { return _dateTime; }
        }

        public static implicit operator DateTime(AlarmDateTime alarmTime)
        {
            // Reading the value from a null wrapper throws NullReferenceException.
            return alarmTime.AlmDateTime;
        }

        public static implicit operator AlarmDateTime(DateTime dateTime)
        {
            return new AlarmDateTime(dateTime);
        }

        public override string ToString()
        {
            // Other values use DateTime's default ToString, which follows the current culture.
            return AlmDateTime == DateTime.MinValue ? string.Empty : AlmDateTime.ToString();
        }
    }
}
