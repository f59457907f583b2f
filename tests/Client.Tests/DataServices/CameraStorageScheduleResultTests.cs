using System;
using DSEntities.Models;
using Xunit;

namespace Client.Tests.DataServices
{
    /// <summary>
    /// Minute-of-week windows counted from Sunday 00:00 of the reference time's week.
    /// 2024-01-01 was a Monday.
    /// </summary>
    public class CameraStorageScheduleResultTests
    {
        // Monday 01:00 to 02:00.
        private static CameraStorageScheduleResult MondayOneToTwo()
        {
            // 1500 = 1440 (all of Sunday) + 60, which is Monday 01:00. 1560 is Monday 02:00.
            return new CameraStorageScheduleResult(1500, 1560, 0, CameraStorageScheduleType.Continuous);
        }

        [Theory]
        [InlineData(2024, 1, 1, 1, 0, true)]   // start is inclusive
        [InlineData(2024, 1, 1, 2, 0, true)]   // end is inclusive
        [InlineData(2024, 1, 1, 2, 1, false)]
        [InlineData(2024, 1, 2, 1, 30, false)] // Tuesday
        [InlineData(2024, 1, 8, 1, 30, true)]  // next week's Monday
        public void Contains_PlacesTheWindowInTheReferenceWeek(int year, int month, int day, int hour, int minute, bool expected)
        {
            // Contains moves the window into the week of the time passed, so Monday of any week
            // matches.
            Assert.Equal(expected, MondayOneToTwo().Contains(new DateTime(year, month, day, hour, minute, 0)));
        }

        [Fact]
        public void StartAndEnd_AreDayHourAndMinuteOfTheOffset()
        {
            // 10079 = 6 × 1440 + 23 × 60 + 59, which is Saturday 23:59, the last minute of the
            // week.
            var schedule = new CameraStorageScheduleResult(1500, 10079, 0, CameraStorageScheduleType.Motion);

            Assert.Equal(DayOfWeek.Monday, schedule.StartDayOfWeek);
            Assert.Equal(1, schedule.StartHour);
            Assert.Equal(0, schedule.StartMinute);
            Assert.Equal(DayOfWeek.Saturday, schedule.EndDayOfWeek);
            Assert.Equal(23, schedule.EndHour);
            Assert.Equal(59, schedule.EndMinute);
            // From a Wednesday reference, the end falls on the Saturday of that same week.
            Assert.Equal(new DateTime(2024, 1, 6, 23, 59, 0), schedule.GetScheduleEndTime(new DateTime(2024, 1, 3, 12, 0, 0)));
        }

        [Fact]
        public void WindowWrappingPastTheWeekEnd_ContainsNothing()
        {
            // Saturday 23:00 to Sunday 01:00 of the next week.
            var schedule = new CameraStorageScheduleResult(10020, 60, 0, CameraStorageScheduleType.Analytic);

            Assert.True(schedule.ScheduleSpan < TimeSpan.Zero);
            Assert.False(schedule.Contains(new DateTime(2024, 1, 6, 23, 30, 0)));
            Assert.False(schedule.Contains(new DateTime(2024, 1, 7, 0, 30, 0)));
        }

        [Fact]
        public void ContainsRange_ChecksOnlyBothEnds_AndContainsAny_NeedsOne()
        {
            var schedule = MondayOneToTwo();
            var inside = new DateTime(2024, 1, 1, 1, 30, 0);
            var insideNextWeek = new DateTime(2024, 1, 8, 1, 30, 0);
            var outside = new DateTime(2024, 1, 1, 3, 0, 0);

            // Both ends lie in a window, so the range counts as contained even though it spans a
            // week. ContainsAny with no times is false.
            Assert.True(schedule.ContainsRange(inside, insideNextWeek));
            Assert.False(schedule.ContainsRange(inside, outside));
            Assert.True(schedule.ContainsAny(outside, inside));
            Assert.False(schedule.ContainsAny());
        }
    }
}
