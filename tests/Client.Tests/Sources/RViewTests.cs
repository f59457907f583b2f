using System;
using System.Threading;
using IntegralBaseSampleProvider;
using ObraNia.Sources.Integration.MultiStream;
using Xunit;

namespace Client.Tests.Sources
{
    // The search of a multi-stream camera over test providers: one RecordedProvider per stream,
    // holding the given sample times.
    internal sealed class TestMultiStreamSearch : MultiStreamSearchSampleProvider<RecordedProvider>
    {
        private readonly long[][] _times;

        /// <summary>
        /// The count of arrays is the number of streams. _times is set before Initialize() because
        /// InitializeProvider reads it.
        /// </summary>
        public TestMultiStreamSearch(params long[][] times)
            : base(times.Length)
        {
            _times = times;
            Initialize();
        }

        protected override void InitializeProvider(RecordedProvider provider, int streamId)
        {
            // Stream ids start at 1, so stream 1 takes times[0].
            provider.Times = _times[streamId - 1];
        }

        public RecordedProvider Stream(int streamNumber)
        {
            return GetProvider<RecordedProvider>(streamNumber);
        }
    }

    public class RViewTests
    {
        [Fact]
        public void MultiStreamSearchPlaysTheTimesEveryStreamHoldsOneStreamAfterAnother()
        {
            // Two streams that share the times 100 and 300; only the first holds 200.
            var search = new TestMultiStreamSearch(new long[] { 100, 200, 300 }, new long[] { 100, 300 });
            int written, extra, changed;
            long time = 0;

            Assert.Equal(2, search.GetSampleCount());
            Assert.Equal(4, search.GetSampleCount(-1));

            search.GetSample(1, 0, 0, out written, out extra, out changed, ref time);
            search.GetSample(1, 0, 0, out written, out extra, out changed, ref time);

            // Merged sample 1 is the time 300: sample 2 of the first stream, sample 1 of the second
            // (each stream was read once at sample 0 when the search started).
            Assert.Equal(new[] { 0, 2 }, search.Stream(1).Requested.ToArray());
            Assert.Equal(new[] { 0, 1 }, search.Stream(2).Requested.ToArray());
        }

        /// <summary>
        /// Only completion is signalled; progress reports are ignored.
        /// </summary>
        sealed class CompletionStatus : IIntegralSampleProviderSampleAuthenticationStatus
        {
            public readonly ManualResetEvent Completed = new ManualResetEvent(false);

            public void IntegralSampleProviderSampleAuthenticationProgress(int NumSamples, int NumSamplesAuthentic, int NumSamplesCorrupt) { }
            public void IntegralSampleProviderSampleAuthenticationComplete() { Completed.Set(); }
        }

        // Streams that cannot check their samples are passed over; cancelling once the run is
        // complete leaves them alone.
        [Fact]
        public void AMultiStreamCheckOverStreamsThatCannotCheckCanBeCancelled()
        {
            var search = new TestMultiStreamSearch(new long[] { 100, 200 }, new long[] { 100, 200 });
            var status = new CompletionStatus();

            search.AuthenticateSamples(0, 1, status);
            // The wait is bounded so that a completion that never comes fails the test instead of
            // hanging it.
            Assert.True(status.Completed.WaitOne(20000));

            // Cancelling after the run has completed must not throw.
            search.CancelAuthenticateSamples();
        }

        [Fact]
        public void CombinedStreamIdsLieAboveTheRecorderCamerasAndGiveBackCameraAndStream()
        {
            // The step of 127 checks only the two ends of the camera range, 0 and 127.
            for (int camera = 0; camera < 128; camera += 127)
            {
                for (int stream = 1; stream <= 4; stream++)
                {
                    int combined = MultiStreamSampleProviderBase.ToCombinedId(camera, stream);
                    int streamBack;

                    // Above 128, a combined id cannot be mistaken for a recorder camera number.
                    Assert.True(combined > 128);
                    Assert.Equal(camera, MultiStreamSampleProviderBase.FromCombinedId(combined, out streamBack));
                    Assert.Equal(stream, streamBack);
                }
            }
        }
    }
}
