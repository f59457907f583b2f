using System;
using System.Globalization;
using ObraNia.UI.Windows;
using Xunit;

namespace Client.Tests.UI
{
    /// <summary>
    /// The value rules behind NumericUpDown, DateTimePicker and MaskedComboBox.
    /// </summary>
    public class PickerValuesTests
    {
        [Theory]
        [InlineData(5, 0, 10, 5)]
        [InlineData(-1, 0, 10, 0)]
        [InlineData(11, 0, 10, 10)]
        [InlineData(7, 5, 3, 5)]
        public void Coerce_KeepsANumberWithinTheBounds(int value, int minimum, int maximum, int expected)
        {
            Assert.Equal((decimal)expected, PickerValues.Coerce((decimal)value, minimum, maximum));
        }

        [Theory]
        [InlineData("5", "1", true, "6")]
        [InlineData("5", "1", false, "4")]
        [InlineData("9.5", "1", true, "10")]
        [InlineData("0.5", "1", false, "0")]
        [InlineData("0.5", "0.25", true, "0.75")]
        public void Step_MovesByTheIncrementAndStopsAtTheBounds(string value, string increment, bool up, string expected)
        {
            decimal result = PickerValues.Step(decimal.Parse(value, CultureInfo.InvariantCulture),
                decimal.Parse(increment, CultureInfo.InvariantCulture), 0m, 10m, up);
            Assert.Equal(decimal.Parse(expected, CultureInfo.InvariantCulture), result);
        }

        [Fact]
        public void Step_AtTheLimitsOfDecimalStaysThere()
        {
            // Adding 1 to decimal.MaxValue would throw OverflowException, so the step must stop at
            // the limit.
            Assert.Equal(decimal.MaxValue, PickerValues.Step(decimal.MaxValue, 1m, decimal.MinValue, decimal.MaxValue, true));
            Assert.Equal(decimal.MinValue, PickerValues.Step(decimal.MinValue, 1m, decimal.MinValue, decimal.MaxValue, false));
        }

        [Theory]
        [InlineData("en-US", " 1,234.5 ", true, "1234.5")]
        [InlineData("de-DE", "1.234,5", true, "1234.5")]
        [InlineData("en-US", "abc", false, "7")]
        [InlineData("en-US", "", false, "7")]
        public void TryParseNumber_ReadsTheCulturesNumbersAndKeepsTheValueOtherwise(string culture, string text, bool ok, string expected)
        {
            decimal value = 7m;
            Assert.Equal(ok, PickerValues.TryParseNumber(text, new CultureInfo(culture), ref value));
            Assert.Equal(decimal.Parse(expected, CultureInfo.InvariantCulture), value);
        }

        [Theory]
        [InlineData("2026-01-10", "2026-01-10")]
        [InlineData("2020-05-01", "2021-01-01")]
        [InlineData("2030-01-01", "2027-12-31")]
        public void Coerce_KeepsADateWithinMinDateAndMaxDate(string value, string expected)
        {
            DateTime result = PickerValues.Coerce(DateTime.Parse(value, CultureInfo.InvariantCulture),
                new DateTime(2021, 1, 1), new DateTime(2027, 12, 31));
            Assert.Equal(DateTime.Parse(expected, CultureInfo.InvariantCulture), result);
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void FormattedDateTimeReadsBackToTheSameSecond(string culture)
        {
            var info = new CultureInfo(culture);
            // No fraction of a second, since the round trip only keeps whole seconds.
            var shown = new DateTime(2026, 12, 14, 15, 4, 5);
            DateTime value = DateTime.MinValue;

            Assert.True(PickerValues.TryParseDateTime(PickerValues.FormatDateTime(shown, info), info, ref value));
            Assert.Equal(shown, value);
        }

        [Theory]
        [InlineData("12/14/2026 3:04:05 PM", true, "2026-12-14T15:04:05")]
        [InlineData("not a date", false, "2000-01-02T03:04:05")]
        [InlineData("13/40/2026", false, "2000-01-02T03:04:05")]
        public void TryParseDateTime_KeepsTheValueForTextThatIsNoDate(string text, bool ok, string expected)
        {
            DateTime value = new DateTime(2000, 1, 2, 3, 4, 5);
            Assert.Equal(ok, PickerValues.TryParseDateTime(text, new CultureInfo("en-US"), ref value));
            Assert.Equal(DateTime.Parse(expected, CultureInfo.InvariantCulture), value);
        }

        [Fact]
        public void WithDate_KeepsTheTimeOfDay()
        {
            var value = new DateTime(2026, 12, 14, 15, 4, 5);
            // The date comes from the second argument and the time of day from the first; 23:00 is
            // dropped.
            Assert.Equal(new DateTime(2026, 11, 2, 15, 4, 5), PickerValues.WithDate(value, new DateTime(2026, 11, 2, 23, 0, 0)));
        }

        [Theory]
        [InlineData(null, "anything", true)]
        [InlineData(@"\d{0,3}", "123", true)]
        [InlineData(@"\d{0,3}", "1234", false)]
        [InlineData(@"\d{0,3}", "12a", false)]
        [InlineData(@"a|b", "ab", false)]
        public void MatchesMask_NeedsTheWholeTextToMatch(string mask, string text, bool expected)
        {
            Assert.Equal(expected, PickerValues.MatchesMask(mask, text));
        }
    }
}
