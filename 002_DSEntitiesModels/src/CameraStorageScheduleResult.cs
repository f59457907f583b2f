/*
 * Describes one weekly storage window for a camera as minute offsets from the start of a week, and
 * tests whether given times fall inside it. Offsets become dates by adding them to the week start
 * of a reference time, or of the current time when none is given. Cloning keeps the memberwise
 * copy as it is, since every member is a value.
 */
using System;
using System.Linq;
using ServiceCommon;

namespace DSEntities.Models
{
    public class CameraStorageScheduleResult : DsEntity<CameraStorageScheduleResult>
    {
        public CameraStorageScheduleType ScheduleType { get; set; }
        public int ScheduleRules { get; set; }
        public int StartMinuteOfWeek { get; set; }
        /// <summary>
        /// Uses the current week; an offset of 1500 lands one day and 60 minutes after the week
        /// start.
        /// </summary>
        public DayOfWeek StartDayOfWeek => GetScheduleDateTime(StartMinuteOfWeek).DayOfWeek;
        public int StartHour => GetScheduleDateTime(StartMinuteOfWeek).Hour;
        public int StartMinute => GetScheduleDateTime(StartMinuteOfWeek).Minute;
        public int EndMinuteOfWeek { get; set; }
        public DayOfWeek EndDayOfWeek => GetScheduleDateTime(EndMinuteOfWeek).DayOfWeek;
        public int EndHour => GetScheduleDateTime(EndMinuteOfWeek).Hour;
        public int EndMinute => GetScheduleDateTime(EndMinuteOfWeek).Minute;
        /// <summary>
        /// With 1500 to 1560 this is 60 minutes; it is negative if EndMinuteOfWeek is below
        /// StartMinuteOfWeek.
        /// </summary>
        public TimeSpan ScheduleSpan => TimeSpan.FromMinutes(EndMinuteOfWeek - StartMinuteOfWeek);

        public CameraStorageScheduleResult(int startMinuteOfWeek, int endMinuteOfWeek, int scheduleRules,
            CameraStorageScheduleType scheduleType)
        {
            StartMinuteOfWeek = startMinuteOfWeek;
            EndMinuteOfWeek = endMinuteOfWeek;
            ScheduleRules = scheduleRules;
            ScheduleType = scheduleType;
        }

        /// <summary>
        /// Both bounds are inclusive, and both are placed in the week of referenceDateTime.
        /// </summary>
        public bool Contains(DateTime referenceDateTime)
        {
            return referenceDateTime >= GetScheduleStartTime(referenceDateTime) &&
                   referenceDateTime <= GetScheduleEndTime(referenceDateTime);
        }

        /// <summary>
        /// Each endpoint is checked against its own week, so the two may fall in different weeks.
        /// </summary>
        public bool ContainsRange(DateTime referenceStart, DateTime referenceEnd)
        {
            return Contains(referenceStart) && Contains(referenceEnd);
        }

        public bool ContainsAny(params DateTime[] referenceDateTimes)
        {
            return referenceDateTimes.Any(Contains);
        }

        public DateTime GetScheduleStartTime(DateTime referenceDateTime)
        {
            return GetScheduleDateTime(StartMinuteOfWeek, referenceDateTime);
        }

        public DateTime GetScheduleEndTime(DateTime referenceDateTime)
        {
            return GetScheduleDateTime(EndMinuteOfWeek, referenceDateTime);
        }

        /// <summary>
        /// A default DateTime means the current time, so DateTime.MinValue passed in is treated as
        /// now.
        /// </summary>
        private static DateTime GetScheduleDateTime(int offset, DateTime referenceDateTime = default(DateTime))
        {
            referenceDateTime = referenceDateTime == default(DateTime) ? DateTime.Now : referenceDateTime;
            return referenceDateTime.GetStartOfWeek().AddMinutes(offset);
        }

        protected override CameraStorageScheduleResult Clone(CameraStorageScheduleResult shallow)
        {
            return shallow;
        }
    }
}
