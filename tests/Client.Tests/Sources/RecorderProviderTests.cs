using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // A sample provider of recorded samples at fixed times; it records which sample numbers it
    // is asked for and writes nothing into the buffer.
    internal sealed class RecordedProvider : IIntegralSampleProvider2
    {
        /// <summary>
        /// GetSampleDetails hands out this same array, so the times it reports are exactly these.
        /// </summary>
        public long[] Times;
        /// <summary>
        /// Every sample number asked of GetSample, in call order.
        /// </summary>
        public List<int> Requested = new List<int>();

        /// <summary>
        /// Leaves pSampleTime as given and writes no bytes, so only the requested index can be
        /// checked.
        /// </summary>
        public DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            Requested.Add(sampleNumber);
            pBytesWrittenToSampleBuffer = 0;
            pExtraDataOffset = 0;
            pMediaTypeChanged = 0;
            return DSGSReturnCodes.DSGSNoError;
        }

        public int GetSampleCount() { return Times.Length; }

        public DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            saSampleTimes = Times;
            // One record flag per time, all zero.
            saSampleRecordFlags = new int[Times.Length];
            return DSGSReturnCodes.DSGSNoError;
        }

        public DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            saAmMediaType = null;
            saMediaFormatBlock = null;
            saSampleExtraData = null;
            return DSGSReturnCodes.DSGSNoError;
        }

        public void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities) { pCapabilities = SampleProviderCapabilities.None; }
        public string GetStreamName() { return "cam"; }
        public StreamTypes GetStreamType() { return StreamTypes.StreamTypeVideo; }
    }

    public class RecorderProviderTests
    {
        [Fact]
        public void ExtendedSearchPlaysFromRecordedIntoLiveSamples()
        {
            var recorded = new RecordedProvider { Times = new long[] { 100, 200, 300 } };
            var search = new ExtendableSearchSampleProvider(recorded);
            // A live provider with no samples of its own, bounded by file time 500.
            var live = new ExtendableLiveSampleProvider(new RecordedProvider { Times = new long[0] }, DateTime.FromFileTimeUtc(500));
            search.SetLiveProvider(live);

            int written, extra, changed;
            long liveTime = 400;
            // Feeding the live provider a sample at 400 gives the search a live sample past the
            // last recorded one at 300.
            Assert.Equal(DSGSReturnCodes.DSGSNoError, live.GetSample(0, 0, 0, out written, out extra, out changed, ref liveTime));

            // Next after 150 is the recorded sample at 200, asked of the recorded provider by index.
            long time = 150;
            Assert.Equal(DSGSReturnCodes.DSGSNoError, search.GetSample(1, 0, 0, out written, out extra, out changed, ref time));
            Assert.Equal(200, time);
            Assert.Equal(new[] { 1 }, recorded.Requested);

            // Next after the last recorded sample is the live one, served from the cache.
            time = 300;
            Assert.Equal(DSGSReturnCodes.DSGSNoError, search.GetSample(1, 0, 0, out written, out extra, out changed, ref time));
            Assert.Equal(400, time);
            // Still only index 1: the live sample did not reach the recorded provider.
            Assert.Equal(new[] { 1 }, recorded.Requested);

            // Past the live provider's end it completes; nothing follows the last sample.
            long late = 600;
            // 600 lies past 500, the bound given to the live provider.
            Assert.Equal(DSGSReturnCodes.DSGSEndOfStream, live.GetSample(0, 0, 0, out written, out extra, out changed, ref late));
            // time is still 400 from the last call, the last sample there is.
            Assert.Equal(DSGSReturnCodes.DSGSEndOfStream, search.GetSample(1, 0, 0, out written, out extra, out changed, ref time));
        }

        [Fact]
        public void CompositeImagePlacesImagesInLayoutOrder()
        {
            // A 2x2 layout in 400 x 300 gives cells of 200 x 150, so (100,75) is the middle of the
            // top-left cell, (300,75) of the top-right and (100,225) of the bottom-left.
            var builder = new CompositeImageBuilder { Layout = LayoutFormat._2x2 };
            using (var red = new Bitmap(40, 30))
            using (var green = new Bitmap(40, 30))
            {
                using (var g = Graphics.FromImage(red)) g.Clear(Color.Red);
                using (var g = Graphics.FromImage(green)) g.Clear(Color.Lime);
                // The bitmaps are disposed before the composite is built, so the test passes only
                // if the builder keeps what it needs from them when they are added.
                Assert.True(builder.AddImageToComposite(red));
                Assert.True(builder.AddImageToComposite(green));
            }

            using (Bitmap composite = builder.GetCompositeImage(400, 300))
            {
                Assert.Equal(Color.Red.ToArgb(), composite.GetPixel(100, 75).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), composite.GetPixel(300, 75).ToArgb());
                // The third cell has no image, so it stays fully transparent.
                Assert.Equal(0, composite.GetPixel(100, 225).A);
            }
        }

        /// <summary>
        /// A 5-minute span and an empty end both give the 15-minute minimum; a 60-minute span is
        /// kept as it is.
        /// </summary>
        [Theory]
        [InlineData("2024-05-01 10:00:00", "2024-05-01 10:05:00", 15)]
        [InlineData("2024-05-01 10:00:00", "", 15)]
        [InlineData("2024-05-01 10:00:00", "2024-05-01 11:00:00", 60)]
        public void ArchiveRowGivesBlockOfAtLeastFifteenMinutes(string start, string end, int minutes)
        {
            var table = new DataTable();
            // StartTime and EndTime are untyped string columns, the way the archive rows carry
            // them.
            table.Columns.Add("StartTime");
            table.Columns.Add("EndTime");
            table.Columns.Add("RecordInfo", typeof(int));
            table.Rows.Add(start, end, (int)VideoRecordInfo.RecordInfoMotion);
            dsServers.dsVideoArchive archive = dsServers.dsVideoArchives.FromDataTable(table)[0];

            var block = new RecordedVideoBlock(archive, new CameraCollection());

            Assert.Equal(DateTimeKind.Utc, block.TimeStart.Kind);
            Assert.Equal(TimeSpan.FromMinutes(minutes), block.TimeEnd - block.TimeStart);
            Assert.Equal(VideoRecordInfo.RecordInfoMotion, block.RecordInfo);
        }
    }
}
