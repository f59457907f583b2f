using System;
using Integral.Time;
using Xunit;

namespace Client.Tests.Time
{
    public class TimeRangeTests
    {
        private static readonly DateTime Start = new DateTime(2020, 5, 1, 11, 0, 0);

        [Fact]
        public void FixedStartTimeRange_ReplacesOnlyTheStart()
        {
            ITimeRange range = new FixedStartTimeRange(Start);
            DateTime start = Start.AddDays(-3);
            DateTime end = Start.AddHours(5);

            range.GetTimeRange(ref start, ref end);

            Assert.Equal(Start, start);
            Assert.Equal(Start.AddHours(5), end);
        }

        // A one-hour period starting at 11:00: the window is the whole period that holds the end.
        [Theory]
        [InlineData(30, 0)]       // inside the first period
        [InlineData(0, 0)]        // exactly at the first start
        [InlineData(60, 60)]      // exactly at a boundary: the next period begins
        [InlineData(130, 120)]    // two periods later
        [InlineData(-30, -60)]    // before the first start: the period before it
        [InlineData(-60, -60)]    // exactly one period before the first start
        public void DiscreteStartTimeRange_SnapsToThePeriodHoldingTheEnd(int endMinutes, int expectedStartMinutes)
        {
            ITimeRange range = new DiscreteStartTimeRange(Start, TimeSpan.FromHours(1));
            DateTime start = Start.AddDays(-3);
            DateTime end = Start.AddMinutes(endMinutes);

            range.GetTimeRange(ref start, ref end);

            Assert.Equal(Start.AddMinutes(expectedStartMinutes), start);
            Assert.Equal(Start.AddMinutes(expectedStartMinutes + 60), end);
        }
    }
}
