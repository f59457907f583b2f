/*
 * Scheduling rules that compute the next run time from a reference instant t. The abstract base
 * stores a Beginning anchor and a Mode. Each subclass steps from Beginning by its own rule in
 * GetNextOccurrence: fixed minute, hour or day intervals, selected weekdays every few weeks, or
 * selected days of selected months. DateTime.MaxValue means no occurrence can follow. Constructors
 * and setters reject zero or empty intervals, day sets and month sets, so a stored schedule always
 * has something to step by.
 */
using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Both serializers can only write and read a Recurrence-typed member, such as
    /// UpdateSchedule.Schedule, for subclasses named here, so a new subclass must be added to both
    /// lists.
    /// </summary>
    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    [KnownType(typeof(OneTimeRecurrence))]
    [KnownType(typeof(MinutelyRecurrence))]
    [KnownType(typeof(HourlyRecurrence))]
    [KnownType(typeof(DailyRecurrence))]
    [KnownType(typeof(WeeklyRecurrence))]
    [KnownType(typeof(MonthlyRecurrence))]
    [System.Xml.Serialization.XmlInclude(typeof(OneTimeRecurrence))]
    [System.Xml.Serialization.XmlInclude(typeof(MinutelyRecurrence))]
    [System.Xml.Serialization.XmlInclude(typeof(HourlyRecurrence))]
    [System.Xml.Serialization.XmlInclude(typeof(DailyRecurrence))]
    [System.Xml.Serialization.XmlInclude(typeof(WeeklyRecurrence))]
    [System.Xml.Serialization.XmlInclude(typeof(MonthlyRecurrence))]
    public abstract class Recurrence
    {
        private DateTime beginning;
        private RecurrenceMode mode;

        /// <summary>
        /// Mode always starts as Normal, whatever the subclass.
        /// </summary>
        protected Recurrence(DateTime beginning)
        {
            this.beginning = beginning;
            this.mode = RecurrenceMode.Normal;
        }

        public abstract DateTime GetNextOccurrence(DateTime t);

        [DataMember]
        public DateTime Beginning 
        {
            get { return this.beginning; }
            set { this.beginning = value; }
        }

        [DataMember]
        public RecurrenceMode Mode 
        {
            get { return this.mode; }
            set { this.mode = value; }
        }
    }

    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class OneTimeRecurrence : Recurrence
    {
        /// <summary>
        /// Parameterless constructors, here and in the other subclasses, anchor Beginning at the
        /// current local time.
        /// </summary>
        public OneTimeRecurrence()
            : base(DateTime.Now)
        {
        }

        public OneTimeRecurrence(DateTime beginning)
            : base(beginning)
        {
        }

        public override DateTime GetNextOccurrence(DateTime t)
        {
            // The comparison is inclusive, so t equal to Beginning still returns Beginning; any
            // later t returns MaxValue.
            if (t <= Beginning)
            {
                return Beginning;
            }
            else
            {
                return DateTime.MaxValue;
            }
        }
    }

    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class MinutelyRecurrence : Recurrence
    {
        private short minutesInterval;

        public MinutelyRecurrence()
            : base(DateTime.Now)
        {
            this.minutesInterval = 1;
        }

        public MinutelyRecurrence(DateTime beginning, short minutesInterval)
            : base(beginning)
        {
            // A positive interval is required because GetNextOccurrence divides by it; zero would
            // divide by zero.
            if (minutesInterval <= 0)
            {
                throw new ArgumentOutOfRangeException("minutesInterval");
            }
            this.minutesInterval = minutesInterval;
        }
        
        [DataMember]
        public short MinutesInterval 
        {
            get { return this.minutesInterval; }
            set 
            {
                // The setter repeats the check so that values assigned later, including by
                // deserialization through the property, obey the same rule.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                minutesInterval = value; 
            }
        }

        public override DateTime GetNextOccurrence(DateTime t)
        {
            // Moving t one tick past Beginning makes the earliest possible result Beginning plus
            // one interval, never Beginning itself.
            if (t <= Beginning)
            {
                t = new DateTime(Beginning.Ticks + 1);
            }

            long ticksPerMinutesInterval = MinutesInterval * TimeSpan.TicksPerMinute;
            // Ceiling division gives the smallest multiple of the interval reaching t. With
            // Beginning 10:00 and 15 minutes, t 10:20 gives 20 minutes elapsed, i = 2, result
            // 10:30. A t of exactly 10:30 also returns 10:30.
            long i = ((t - Beginning).Ticks + ticksPerMinutesInterval - 1) / ticksPerMinutesInterval;
            return Beginning + TimeSpan.FromTicks(i * ticksPerMinutesInterval);
        }
    }

    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class HourlyRecurrence : Recurrence
    {
        private short hoursInterval;

        public HourlyRecurrence()
            : base(DateTime.Now)
        {
            this.hoursInterval = 1;
        }

        public HourlyRecurrence(DateTime beginning, short hoursInterval)
            : base(beginning)
        {
            if (hoursInterval <= 0)
            {
                throw new ArgumentOutOfRangeException("hoursInterval");
            }
            this.hoursInterval = hoursInterval;
        }
        
        [DataMember]
        public short HoursInterval 
        {
            get { return this.hoursInterval; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                hoursInterval = value;
            }
        }

        public override DateTime GetNextOccurrence(DateTime t)
        {
            if (t <= Beginning)
            {
                t = new DateTime(Beginning.Ticks + 1);
            }

            // This uses the same ceiling scheme with hour steps. With Beginning 06:00 and 4 hours,
            // t 13:00 gives 7 hours elapsed, i = 2, result 14:00.
            long ticksPerHoursInterval = HoursInterval * TimeSpan.TicksPerHour;
            long i = ((t - Beginning).Ticks + ticksPerHoursInterval - 1) / ticksPerHoursInterval;
            return Beginning + TimeSpan.FromTicks(i * ticksPerHoursInterval);
        }
    }

    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class DailyRecurrence : Recurrence
    {
        private short daysInterval;

        public DailyRecurrence()
            : base(DateTime.Now)
        {
            this.daysInterval = 1;
        }

        public DailyRecurrence(DateTime beginning, short daysInterval)
            : base(beginning)
        {
            if (daysInterval <= 0)
            {
                throw new ArgumentOutOfRangeException("daysInterval");
            }
            this.daysInterval = daysInterval;
        }
        
        [DataMember]
        public short DaysInterval 
        {
            get { return this.daysInterval; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                daysInterval = value;
            }
        }

        public override DateTime GetNextOccurrence(DateTime t)
        {
            if (t <= Beginning)
            {
                t = new DateTime(Beginning.Ticks + 1);
            }

            // With an interval of 3 days and t five days and one hour after Beginning, i = 2, so
            // the result is six days after Beginning at Beginning's time of day.
            long ticksPerDaysInterval = DaysInterval * TimeSpan.TicksPerDay;
            long i = ((t - Beginning).Ticks + ticksPerDaysInterval - 1) / ticksPerDaysInterval;
            return Beginning + TimeSpan.FromTicks(i * ticksPerDaysInterval);
        }
    }

    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class WeeklyRecurrence : Recurrence
    {
        private short weeksInterval;
        private DaysOfTheWeek weekDays;

        public WeeklyRecurrence()
            : base(DateTime.Now)
        {
            this.weeksInterval = 1;
            // Only Beginning's weekday is selected; bit n stands for DayOfWeek n, with Sunday as
            // bit 0.
            this.weekDays = (DaysOfTheWeek)(1 << (int)Beginning.DayOfWeek);
        }

        public WeeklyRecurrence(DateTime beginning, short weeksInterval, DaysOfTheWeek weekDays)
            : base(beginning)
        {
            if (weeksInterval <= 0)
            {
                throw new ArgumentOutOfRangeException("weeksInterval");
            }
            // An empty day set is rejected, since no day could ever match it.
            if ((short)weekDays == 0)
            {
                throw new ArgumentOutOfRangeException("weekDays");
            }
            this.weeksInterval = weeksInterval;
            this.weekDays = weekDays;
        }

        [DataMember]
        public short WeeksInterval 
        {
            get { return this.weeksInterval; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                weeksInterval = value;
            }
        }

        [DataMember]
        public DaysOfTheWeek WeekDays 
        {
            get { return this.weekDays; }
            set 
            {
                if ((short)value == 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                weekDays = value; 
            }
        }

        public override DateTime GetNextOccurrence(DateTime t)
        {
            // Unlike the interval classes, t is only clamped here, so t equal to Beginning can
            // return Beginning itself when its weekday is selected.
            if (t < Beginning)
            {
                t = Beginning;
            }

            long ticksPerWeeksInterval = (long)WeeksInterval * 7 * TimeSpan.TicksPerDay;
            // Floor division finds the start of the interval block containing t, counted from
            // Beginning. Every candidate therefore keeps Beginning's time of day.
            long i = (t - Beginning).Ticks / ticksPerWeeksInterval;
            DateTime nextWeek = Beginning + TimeSpan.FromTicks(i * ticksPerWeeksInterval);

            // The first loop scans from that day through Saturday and returns the first selected
            // day not earlier than t.
            for (int j = (int)nextWeek.DayOfWeek; j < 7; j++)
            {
                if (nextWeek >= t && (WeekDays & (DaysOfTheWeek)(1 << j)) != 0)
                {
                    return nextWeek;
                }
                nextWeek += TimeSpan.FromTicks(TimeSpan.TicksPerDay);
            }

            // After the first loop, nextWeek sits on the following Sunday. Adding the interval
            // minus one week skips the idle weeks; for an interval of 1 it adds nothing.
            nextWeek += TimeSpan.FromTicks(ticksPerWeeksInterval - 7 * TimeSpan.TicksPerDay);

            // The second loop checks up to two weeks, repeating the skip before the eighth day.
            // Example: Beginning is a Wednesday at 08:00, only Monday is selected, the interval is
            // 1 and t is Beginning. The first loop finds nothing from Wednesday to Saturday, so
            // this loop returns the Monday five days later at 08:00.
            for (int j = 0; j < 14; j++)
            {
                if (j == 7)
                {
                    nextWeek += TimeSpan.FromTicks(ticksPerWeeksInterval - 7 * TimeSpan.TicksPerDay);
                }
                if (nextWeek >= t && (WeekDays & (DaysOfTheWeek)(1 << (j % 7))) != 0)
                {
                    return nextWeek;
                }
                nextWeek += TimeSpan.FromTicks(TimeSpan.TicksPerDay);
            }

            // Reached only if no selected day matched in any scanned week.
            return DateTime.MaxValue;
        }
    }

    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class MonthlyRecurrence : Recurrence
    {
        private MonthsOfTheYear months;
        private int[] days;

        public MonthlyRecurrence()
            : base(DateTime.Now)
        {
            // Month bit n stands for month n + 1, so January is bit 0; the default day is
            // Beginning's day.
            this.months = (MonthsOfTheYear)(1 << (Beginning.Month - 1));
            this.days = new int[] { Beginning.Day };
        }

        public MonthlyRecurrence(DateTime beginning, MonthsOfTheYear months, int[] days)
            : base(beginning)
        {
            if ((short)months == 0)
            {
                throw new ArgumentOutOfRangeException("months");
            }
            if (days == null)
            {
                throw new ArgumentNullException("days");
            }
            if (days.Length == 0)
            {
                throw new ArgumentOutOfRangeException("days");
            }
            // Days only need to be in 1 to 31. A day past a month's length is clamped to the
            // month's last day during the search, not rejected here.
            foreach (int day in days)
            {
                if (day < 1 || day > 31)
                {
                    throw new ArgumentOutOfRangeException("days");
                }
            }
            this.months = months;
            // The stored copy is sorted ascending, so the search can take the first match, and
            // Days[0] is the earliest day.
            this.days = (int[])days.Clone();
            Array.Sort(this.days);
        }

        [DataMember]
        public MonthsOfTheYear Months 
        {
            get { return this.months; }
            set
            {
                if ((short)value == 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                months = value;
            }
        }

        [DataMember]
        public int[] Days 
        {
            // The getter returns a copy, so editing the returned array leaves the sorted field
            // unchanged; each read allocates a new array.
            get { return (int[])days.Clone(); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value.Length == 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                foreach (int day in value)
                {
                    if (day < 1 || day > 31)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                }
                days = (int[])value.Clone();
                Array.Sort(days);
            }
        }

        public override DateTime GetNextOccurrence(DateTime t)
        {
            if (t < Beginning)
            {
                t = Beginning;
            }

            int nextYear = t.Year;
            // The zero-based month index matches the Months bit layout. monthOfT records the
            // starting month so the forward search stops after a full cycle.
            int nextMonth = t.Month - 1;
            int monthOfT = nextMonth;
            int nextDay = 0;

            if (((short)Months & (1 << nextMonth)) != 0)
            {
                int daysInNextMonth = DateTime.DaysInMonth(nextYear, nextMonth + 1);

                foreach (int day in Days)
                {
                    int d = Math.Min(day, daysInNextMonth);
                    // A day counts if it is later than t's day, or is t's day and Beginning's time
                    // of day has not yet passed. Example: with Days {31}, t on day 10 of a 30-day
                    // month clamps to 30, which is greater than 10, so the 30th is chosen.
                    if (d > t.Day || (d == t.Day && Beginning.TimeOfDay >= t.TimeOfDay))
                    {
                        nextDay = d;
                        break;
                    }
                }
            }

            // nextDay stays 0, meaning nothing was found, when t's month is unselected or has no
            // remaining day; no valid day is 0.
            if (nextDay == 0)
            {
                do
                {
                    // Wrapping to index 0 moves to the next year. At most twelve months are
                    // checked, the last being t's own month a year later.
                    nextMonth = (nextMonth + 1) % 12;
                    if (nextMonth == 0)
                    {
                        nextYear++;
                    }
                    if (((short)Months & (1 << nextMonth)) != 0)
                    {
                        nextDay = Math.Min(Days[0], DateTime.DaysInMonth(nextYear, nextMonth + 1));
                        break;
                    }
                } while (nextMonth != monthOfT);
            }

            // The found date takes Beginning's time of day. MaxValue is returned only when no
            // month in the cycle matched.
            return (nextDay != 0) ? new DateTime(nextYear, nextMonth + 1, nextDay) + Beginning.TimeOfDay : DateTime.MaxValue;
        }
    }
}
