using System;
using Integral.Time;
using Xunit;

namespace Client.Tests.Time
{
    public class SystemTimeTests
    {
        [Fact]
        public void FromDateTime_FillsEveryFieldAsTheClockReads()
        {
            SYSTEMTIME st = SystemTime.FromDateTime(new DateTime(2021, 3, 14, 15, 9, 26, 535, DateTimeKind.Utc));

            // 14 March 2021 was a Sunday, which is day 0.
            Assert.Equal(new ushort[] { 2021, 3, 0, 14, 15, 9, 26, 535 },
                new[] { st.wYear, st.wMonth, st.wDayOfWeek, st.wDay, st.wHour, st.wMinute, st.wSecond, st.wMilliseconds });
        }

        [Theory]
        [InlineData(1601, 1, 1, 0, 0, 0, 0)]
        [InlineData(2024, 2, 29, 23, 59, 59, 999)]
        [InlineData(9999, 12, 31, 12, 30, 0, 1)]
        public void ToDateTime_ReadsBackWhatFromDateTimeWrote(int year, int month, int day, int hour, int minute, int second, int ms)
        {
            var time = new DateTime(year, month, day, hour, minute, second, ms);
            SYSTEMTIME st = SystemTime.FromDateTime(time);

            Assert.Equal(time, SystemTime.ToDateTime(ref st));
        }

        [Fact]
        public void FromDateTime_DropsTicksBelowAMillisecond()
        {
            // 9999 ticks is 0.9999 ms, which is dropped, not rounded up to 7 ms.
            var time = new DateTime(2020, 1, 2, 3, 4, 5, 6).AddTicks(9999);
            SYSTEMTIME st = SystemTime.FromDateTime(time);

            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, 6), SystemTime.ToDateTime(ref st));
        }

        [Fact]
        public void MinValue_IsDateTimeMinValueAndComparesOnlyToItself()
        {
            SYSTEMTIME min = SystemTime.MinValue;
            // 1601-01-01 is the earliest ordinary date here; it must still differ from MinValue,
            // which reads back as DateTime.MinValue.
            SYSTEMTIME other = SystemTime.FromDateTime(new DateTime(1601, 1, 1));

            Assert.Equal(DateTime.MinValue, SystemTime.ToDateTime(ref min));
            Assert.True(SystemTime.FromDateTime(DateTime.MinValue) == SystemTime.MinValue);
            Assert.True(other != SystemTime.MinValue);
        }

        [Fact]
        public void Equality_IgnoresDayOfWeek()
        {
            SYSTEMTIME st = SystemTime.MinValue;
            // Any day of the week would do; equality must not look at it.
            st.wDayOfWeek = 6;

            Assert.True(st == SystemTime.MinValue);
        }
    }
}
