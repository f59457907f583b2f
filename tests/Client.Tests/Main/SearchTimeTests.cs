using System;
using Syraro.Tasks.ModifySearch;
using Xunit;

namespace Client.Tests.Main
{
    // The time bias the search's time entry and its modification convert the entered times with
    // (TimeBias): a standard offset, and the daylight offset derived from it.
    public class SearchTimeTests
    {
        [Fact]
        public void EnteredTimesMoveByTheOffsetBothWaysAndKeepTheirKind()
        {
            // A +5:30 offset with no daylight delta turns 12:00 entered into 06:30 UTC. Going to
            // UTC subtracts the offset, and going back to local adds it again.
            TimeBias bias = new TimeBias(new TimeSpan(5, 30, 0), TimeSpan.Zero);
            DateTime entered = new DateTime(2024, 1, 15, 12, 0, 0, DateTimeKind.Unspecified);

            DateTime utc = bias.ToUniversal(entered);
            Assert.Equal(new DateTime(2024, 1, 15, 6, 30, 0), utc);
            Assert.Equal(DateTimeKind.Utc, utc.Kind);

            DateTime local = bias.ToLocal(utc);
            Assert.Equal(entered, local);
            Assert.Equal(DateTimeKind.Local, local.Kind);

            // The GMT bias has a zero offset, so the clock time stays the same and only Kind
            // becomes Utc.
            DateTime gmt = TimeBias.GMTTimeBias.ToUniversal(entered);
            Assert.Equal(entered, gmt);
            Assert.Equal(DateTimeKind.Utc, gmt.Kind);
        }

        [Fact]
        public void TheDaylightOffsetIsTheStandardOneAndTheDeltaAndSettingItMovesTheStandard()
        {
            // Daylight is standard plus delta: −5 h + 1 h = −4 h. Setting daylight to 3 h keeps
            // the 1 h delta and moves standard to 2 h.
            TimeBias bias = new TimeBias(TimeSpan.FromHours(-5), TimeSpan.FromHours(1));
            Assert.Equal(TimeSpan.FromHours(-4), bias.DaylightTimeSpan);

            bias.DaylightTimeSpan = TimeSpan.FromHours(3);
            Assert.Equal(TimeSpan.FromHours(2), bias.StandardTimeSpan);
            Assert.Equal(TimeSpan.FromHours(3), bias.DaylightTimeSpan);
        }
    }
}
