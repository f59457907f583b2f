using System;
using ObraNia.Sources.UI;
using Xunit;

namespace Client.Tests.SourcesUI
{
    /// <summary>
    /// Conversion between the client's clocks, and the change of the selected one.
    /// </summary>
    public class ApplicationTimeFormatTests
    {
        /// <summary>
        /// A fixed +5 hours zone makes the results independent of the machine's own time zone.
        /// </summary>
        private static readonly TimeZoneInfo PlusFive = TimeZoneInfo.CreateCustomTimeZone("Test+5", TimeSpan.FromHours(5), "Test+5", "Test+5");
        private static readonly DateTime Noon = new DateTime(2020, 3, 1, 12, 0, 0);

        [Theory]
        [InlineData(ClientTimeFormat.GMT, ClientTimeFormat.Local, 17)]
        [InlineData(ClientTimeFormat.Local, ClientTimeFormat.GMT, 7)]
        [InlineData(ClientTimeFormat.GMT, ClientTimeFormat.ServerTime, 10)]
        [InlineData(ClientTimeFormat.ServerTime, ClientTimeFormat.GMT, 14)]
        [InlineData(ClientTimeFormat.ServerTime, ClientTimeFormat.Local, 19)]
        [InlineData(ClientTimeFormat.Both, ClientTimeFormat.GMT, 7)]
        [InlineData(ClientTimeFormat.ServerTime, ClientTimeFormat.ServerTime, 12)]
        public void ConvertTime_GoesThroughUtcWithTheServersBias(ClientTimeFormat from, ClientTimeFormat to, int hour)
        {
            // The server is at -2 hours and local is +5. From noon: GMT to Local is 17, GMT to
            // ServerTime is 10, ServerTime to Local is 14 UTC plus 5, which is 19. Both reads as
            // Local, giving 7.
            DateTime converted = ApplicationTimeFormat.ConvertTime(Noon, from, to, TimeSpan.FromHours(-2), PlusFive);

            Assert.Equal(Noon.Date.AddHours(hour), converted);
        }

        [Fact]
        public void ConvertTime_WithoutARecorderServerTimeIsTheLocalClock()
        {
            // Without a recorder bias, server time is local time. GMT noon becomes 17, and
            // ServerTime to Local changes nothing.
            Assert.Equal(Noon.AddHours(5), ApplicationTimeFormat.ConvertTime(Noon, ClientTimeFormat.GMT, ClientTimeFormat.ServerTime, null, PlusFive));
            Assert.Equal(Noon, ApplicationTimeFormat.ConvertTime(Noon, ClientTimeFormat.ServerTime, ClientTimeFormat.Local, null, PlusFive));
        }

        [Fact]
        public void SelectedTimeFormat_RaisesTheChangeOnlyForAnotherValue()
        {
            // The selected format is static and shared, so it is put back in the finally block for
            // the other tests.
            ClientTimeFormat before = ApplicationTimeFormat.SelectedTimeFormat;
            int raised = 0;
            EventHandler count = (sender, e) => raised++;
            ApplicationTimeFormat.SelectedTimeFormatChanged += count;
            try
            {
                ApplicationTimeFormat.SelectedTimeFormat = ClientTimeFormat.GMT;
                ApplicationTimeFormat.SelectedTimeFormat = ClientTimeFormat.UTC;
                ApplicationTimeFormat.SelectedTimeFormat = ClientTimeFormat.ServerTime;
                // Only a set that changes the value raises the event, so one of the three sets
                // counts for nothing.
                Assert.Equal(2, raised);
            }
            finally
            {
                ApplicationTimeFormat.SelectedTimeFormatChanged -= count;
                ApplicationTimeFormat.SelectedTimeFormat = before;
            }
        }
    }
}
