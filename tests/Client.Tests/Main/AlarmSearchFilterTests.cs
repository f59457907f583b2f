using System;
using Syraro.Alarms.Searcher;
using Xunit;

namespace Client.Tests.Main
{
    // The alarm search (AlarmCompiler): which of the alarms read for a time range a page shows.
    public class AlarmSearchFilterTests
    {
        /// <summary>
        /// Opens AlarmPassesFilter to the tests through a subclass.
        /// </summary>
        private sealed class Compiler : AlarmCompiler
        {
            public bool Passes(AlarmBase alarm, AlarmFilter filter)
            {
                return AlarmPassesFilter(alarm, filter);
            }
        }

        private readonly Compiler _compiler = new Compiler();

        private static AlarmFilter Filter(AlarmFilter.Kind kind)
        {
            // A one-day range; the times do not take part in AlarmPassesFilter.
            return new AlarmFilter { StartTime = new DateTime(2024, 3, 1), EndTime = new DateTime(2024, 3, 2), AlarmKind = kind };
        }

        [Fact]
        public void ZoneAlarmsPassForTheirOwnZoneOrForAllAlarms()
        {
            var alarm = new ZoneAlarm { ZoneId = 4 };

            Assert.True(_compiler.Passes(alarm, Filter(AlarmFilter.Kind.All)));
            var zone = Filter(AlarmFilter.Kind.Zone);
            zone.ZoneId = 4;
            Assert.True(_compiler.Passes(alarm, zone));
            zone.ZoneId = 5;
            Assert.False(_compiler.Passes(alarm, zone));
            // The kind has to match the alarm's class: a System filter never passes a zone alarm.
            Assert.False(_compiler.Passes(alarm, Filter(AlarmFilter.Kind.System)));
        }

        [Fact]
        public void SystemAlarmsPassForTheirOwnSeverityOrForAllAlarms()
        {
            var alarm = new SystemAlarm { AlarmSeverity = AlarmFilter.Severity.Warning };

            Assert.True(_compiler.Passes(alarm, Filter(AlarmFilter.Kind.All)));
            var system = Filter(AlarmFilter.Kind.System);
            system.AlarmSeverity = AlarmFilter.Severity.Warning;
            Assert.True(_compiler.Passes(alarm, system));
            system.AlarmSeverity = AlarmFilter.Severity.Critical;
            Assert.False(_compiler.Passes(alarm, system));
            Assert.False(_compiler.Passes(alarm, Filter(AlarmFilter.Kind.Zone)));
        }

        [Fact]
        public void TextIsLookedForInTheChosenFieldsWithoutRegardToCase()
        {
            var alarm = new SystemAlarm { Description = "Disk FULL", AcknowledgeUser = "night shift", AcknowledgeComment = "replaced" };
            var filter = Filter(AlarmFilter.Kind.All);
            filter.Text = "full";

            filter.AlarmTextFilter = AlarmFilter.TextFilter.Any;
            Assert.True(_compiler.Passes(alarm, filter));
            // The fields are flags and combine with OR; "full" is only in the description, so
            // these two fields miss it.
            filter.AlarmTextFilter = AlarmFilter.TextFilter.AcknowledgeUser | AlarmFilter.TextFilter.AcknowledgeComment;
            Assert.False(_compiler.Passes(alarm, filter));
            filter.Text = "SHIFT";
            // "SHIFT" finds "night shift": the match ignores case.
            Assert.True(_compiler.Passes(alarm, filter));
        }

        [Fact]
        public void AFilterNeedsTheTimesAndWhatItsKindNames()
        {
            // No times makes a filter invalid, as does a System filter without a severity or a
            // Zone filter without a zone.
            Assert.False(new AlarmFilter { AlarmKind = AlarmFilter.Kind.All }.IsValid);
            Assert.False(Filter(AlarmFilter.Kind.System).IsValid);
            Assert.False(Filter(AlarmFilter.Kind.Zone).IsValid);

            // A zone filter drops a severity; text needs the fields to look in.
            var zone = Filter(AlarmFilter.Kind.Zone);
            zone.ZoneId = 2;
            zone.AlarmSeverity = AlarmFilter.Severity.Critical;
            // Reading IsValid changes the filter: a zone filter's severity is reset to Unknown.
            Assert.True(zone.IsValid);
            Assert.Equal(AlarmFilter.Severity.Unknown, zone.AlarmSeverity);
            zone.Text = "door";
            // Text without any fields chosen to look in makes the filter invalid.
            Assert.False(zone.IsValid);
        }

        [Fact]
        public void OnlyANewTimeRangeMakesTheSearchReadTheDatabaseAgain()
        {
            var first = Filter(AlarmFilter.Kind.All);
            var next = first.Copy();
            next.AlarmKind = AlarmFilter.Kind.System;
            next.ResultsOffset = 200;

            // Equality compares only the time range, so a changed kind or page offset still counts
            // as the same search.
            Assert.Equal(first, next);
            next.EndTime = next.EndTime.AddHours(1);
            Assert.NotEqual(first, next);
        }
    }
}
