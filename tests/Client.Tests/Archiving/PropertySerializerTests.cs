using System;
using System.Collections.Generic;
using System.IO;
using Integral.Archiving.Contracts;
using Integral.Archiving.Utilities;
using Xunit;

namespace Client.Tests.Archiving
{
    public class PropertySerializerTests
    {
        /// <summary>
        /// There is one schedule of each kind, and one is Paused, so the round trip is shown to
        /// keep Mode as well.
        /// </summary>
        public static IEnumerable<object[]> Schedules()
        {
            DateTime beginning = new DateTime(2020, 3, 2, 8, 30, 0);
            yield return new object[] { new OneTimeRecurrence(beginning) };
            yield return new object[] { new MinutelyRecurrence(beginning, 15) { Mode = RecurrenceMode.Paused } };
            yield return new object[] { new WeeklyRecurrence(beginning, 2, DaysOfTheWeek.Monday | DaysOfTheWeek.Thursday) };
            yield return new object[] { new MonthlyRecurrence(beginning, MonthsOfTheYear.January | MonthsOfTheYear.May, new[] { 1, 15 }) };
        }

        // The update schedule is stored as XML text with its type name and read back through that
        // type, as Archive.AddUpdateSchedule and GetUpdateSchedule do.
        [Theory]
        [MemberData(nameof(Schedules))]
        public void ScheduleRoundTripsThroughItsTypeName(Recurrence schedule)
        {
            Type propType = schedule.GetType();
            StringWriter serialized = PropertySerializer.SeralizePropertyValue(propType, schedule);

            // The type is looked up again from its assembly-qualified name, as a stored type name
            // would be.
            Type storedType = Type.GetType(propType.AssemblyQualifiedName);
            Recurrence back = PropertySerializer.DeserializePropertyValue(storedType, serialized.ToString().Trim()) as Recurrence;

            Assert.NotNull(back);
            Assert.IsType(propType, back);
            Assert.Equal(schedule.Beginning, back.Beginning);
            Assert.Equal(schedule.Mode, back.Mode);
            // Comparing the next occurrence at a probe time checks the recurrence rules as well as
            // the stored fields.
            DateTime probe = new DateTime(2020, 6, 10, 12, 0, 0);
            Assert.Equal(schedule.GetNextOccurrence(probe), back.GetNextOccurrence(probe));
        }

        [Fact]
        public void BaseTypeTakesInSubclasses()
        {
            Recurrence schedule = new WeeklyRecurrence(new DateTime(2021, 1, 4), 1, DaysOfTheWeek.Friday);

            // The value is written as the base type, yet the text still has to carry the subclass
            // for it to come back as WeeklyRecurrence.
            string xml = PropertySerializer.SeralizePropertyValue(typeof(Recurrence), schedule).ToString();
            WeeklyRecurrence back = Assert.IsType<WeeklyRecurrence>(PropertySerializer.DeserializePropertyValue(typeof(Recurrence), xml));

            Assert.Equal(DaysOfTheWeek.Friday, back.WeekDays);
        }

        [Fact]
        public void WeeklyScheduleGoesOnToTheNextWeek()
        {
            // Begins on a Wednesday and fires on Mondays; asked on the Tuesday before the next block.
            Recurrence schedule = new WeeklyRecurrence(new DateTime(2020, 3, 4, 8, 30, 0), 1, DaysOfTheWeek.Monday);

            // The first Monday after the beginning is already past at the probe, so the answer is
            // the Monday after it, at the beginning's time of day.
            Assert.Equal(new DateTime(2020, 3, 16, 8, 30, 0), schedule.GetNextOccurrence(new DateTime(2020, 3, 10, 12, 0, 0)));
        }

        [Fact]
        public void MalformedTextIsRejected()
        {
            // Text that breaks off inside its opening tag must throw, not return null or a default
            // schedule.
            Assert.Throws<InvalidOperationException>(() =>
                PropertySerializer.DeserializePropertyValue(typeof(DailyRecurrence), "<DailyRecurrence"));
        }
    }
}
