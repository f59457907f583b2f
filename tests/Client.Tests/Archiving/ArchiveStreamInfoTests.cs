using System;
using Integral.Archiving.Storage;
using Xunit;

namespace Client.Tests.Archiving
{
    public class ArchiveStreamInfoTests
    {
        /// <summary>
        /// T gives FILETIME ticks (100 ns units, UTC) for a clock time on one fixed day, so only
        /// the hour and minute vary.
        /// </summary>
        private static long T(int hour, int minute)
        {
            return new DateTime(2020, 1, 1, hour, minute, 0, DateTimeKind.Utc).ToFileTimeUtc();
        }

        [Theory]
        // Segments reaching past both ends of the search are clipped to it.
        [InlineData(9, 30, 11, 15, 10, 0, 11, 0)]
        // Segments inside the search give their own range.
        [InlineData(10, 5, 10, 50, 10, 5, 10, 50)]
        public void TimeRangeIsTheSegmentsWithinTheSearch(int fh, int fm, int lh, int lm, int eh, int em, int xh, int xm)
        {
            // The search runs from 10:00 to 11:00, and the two segments meet at 10:30, so only
            // their outer ends move with the data.
            ArchiveStreamInfo info = new ArchiveStreamInfo(StreamType.Audio, 3, "Mic", T(10, 0), T(11, 0));
            info.AddSegment(new ArchiveStreamSegmentInfo(1, "a.xpa", 0, T(fh, fm), T(10, 30)));
            info.AddSegment(new ArchiveStreamSegmentInfo(2, "b.xpa", 0, T(10, 30), T(lh, lm)));

            Assert.Equal(T(eh, em), info.FirstSampleTime);
            Assert.Equal(T(xh, xm), info.LastSampleTime);
        }

        [Fact]
        public void WithoutSegmentsTheRangeIsTheSearch()
        {
            ArchiveStreamInfo info = new ArchiveStreamInfo(StreamType.Video, 1, "Cam", T(10, 0), T(11, 0));

            Assert.Empty(info.Segments);
            Assert.Equal(T(10, 0), info.FirstSampleTime);
            Assert.Equal(T(11, 0), info.LastSampleTime);
        }
    }
}
