using System;
using System.Linq;
using System.Threading;
using DSGraphSupport;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // Sources register in the process-wide SourceCollection.Instance, so these tests run one at a time.
    [Collection("Sources")]
    public class SyncManagerTests
    {
        static readonly DateTime Start = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The camera and the default provider both cover from..to past Start.
        /// </summary>
        static StreamRenderInfo Info(TimeSpan from, TimeSpan to, object provider = null)
        {
            var camera = new TestCamera(null, "cam", 1, Start + from, Start + to);
            return new StreamRenderInfo(camera, new RenderParameter(), null) { Provider = provider ?? new TimedProvider(Start + from, Start + to) };
        }

        // Asks for the graph's next sample as the graph does, whatever the number.
        static DSGSReturnCodes Next(StreamRenderInfo info, out DateTime time)
        {
            int written, extra, changed;
            long stamp = 0;
            // The sample number is always 0 and stamp starts at 0; the time comes back only
            // through stamp.
            var result = ((StreamingSampleProvider)info.Provider).GetSample(0, 0, 0, out written, out extra, out changed, ref stamp);
            // MinValue marks any result other than a sample.
            time = result == DSGSReturnCodes.DSGSNoError ? DateTime.FromFileTimeUtc(stamp) : DateTime.MinValue;
            return result;
        }

        static DateTime[] Seconds(params int[] seconds)
        {
            return Array.ConvertAll(seconds, s => Start.AddSeconds(s));
        }

        [Fact]
        public void TheTimelineRunsFromTheEarliestStartToTheLatestEnd()
        {
            using (var sync = new SyncManager())
            {
                // The timeline starts at 0 s (the second stream's start) and ends at 40 s (the
                // first stream's end).
                sync.Add(Info(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(40)));
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromSeconds(30)));

                Assert.Equal(TimeSpan.FromSeconds(40), sync.Duration);
                sync.CurrentPosition = TimeSpan.FromSeconds(5);
                Assert.Equal(Start.AddSeconds(5), sync.AbsolutePosition);
                // Absolute times are measured from Start, the earliest stream start: Start + 7 s
                // gives 7 s.
                Assert.Equal(TimeSpan.FromSeconds(7), sync.ConvertAbsoluteTimeToAdjustedTime(Start.AddSeconds(7)));
            }
        }

        [Fact]
        public void PlayMovesThePositionAtTheRateAndPauseHoldsIt()
        {
            using (var sync = new SyncManager())
            {
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromMinutes(10)));

                // Started before Play, so 4 x elapsed is an upper bound on how far the clock can
                // have moved.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                Assert.Equal(TransportReturnCodes.NoError, sync.Play(4.0));
                Thread.Sleep(500);
                Assert.Equal(TransportReturnCodes.NoError, sync.Pause());
                double elapsed = watch.Elapsed.TotalMilliseconds;
                TimeSpan paused = sync.CurrentPosition;

                // 500 ms at rate 4 is 2000 ms; the lower bound of 1600 leaves room for timer
                // slack.
                Assert.InRange(paused.TotalMilliseconds, 1600, 4 * elapsed + 100);
                Assert.False(sync.IsRunning);
                // After waiting 200 ms the position must not have moved while paused.
                Thread.Sleep(200);
                Assert.Equal(paused, sync.CurrentPosition);
            }
        }

        [Fact]
        public void ReversePlayMovesBack()
        {
            using (var sync = new SyncManager())
            {
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromMinutes(10)));
                sync.CurrentPosition = TimeSpan.FromMinutes(5);

                sync.PlayReverse();
                Thread.Sleep(300);

                Assert.True(sync.CurrentPosition < TimeSpan.FromMinutes(5));
                Assert.Equal(-1.0, sync.Rate);
            }
        }

        [Theory]
        [InlineData(0.0)]
        [InlineData(double.NaN)]
        public void ARateThatDoesNotMoveIsRefused(double rate)
        {
            using (var sync = new SyncManager())
            {
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromMinutes(1)));
                // A rate of 0 does not move the clock, and NaN is no rate at all; both are refused
                // and the clock stays stopped.
                Assert.Equal(TransportReturnCodes.Error, sync.Play(rate));
                Assert.False(sync.IsRunning);
            }
        }

        [Fact]
        public void FastForwardAndFastReverseDoubleTheRate()
        {
            using (var sync = new SyncManager())
            {
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromHours(1)));

                // Each fast-forward doubles the rate from 1; the first fast-reverse flips the sign
                // and starts again at -2.
                sync.PlayFastForward();
                Assert.Equal(2.0, sync.Rate);
                sync.PlayFastForward();
                Assert.Equal(4.0, sync.Rate);
                sync.PlayFastReverse();
                Assert.Equal(-2.0, sync.Rate);
                sync.PlayFastReverse();
                Assert.Equal(-4.0, sync.Rate);
            }
        }

        [Theory]
        [InlineData(-5, 0)]
        [InlineData(25, 25)]
        [InlineData(90, 60)]
        public void SeekingStaysInsideTheTimeline(int seconds, int expected)
        {
            using (var sync = new SyncManager())
            {
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromSeconds(60)));
                // Setting the position clamps it to 0..60 s: -5 gives 0 and 90 gives 60.
                sync.CurrentPosition = TimeSpan.FromSeconds(seconds);
                Assert.Equal(TimeSpan.FromSeconds(expected), sync.CurrentPosition);
            }
        }

        [Fact]
        public void SeekEndsStopAndSampleSteps()
        {
            using (var sync = new SyncManager())
            {
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromSeconds(60)));

                sync.PlayEOF();
                Assert.Equal(TimeSpan.FromSeconds(60), sync.CurrentPosition);
                // Unlike CurrentPosition, SetCurrentPositionFinal refuses a time past the end
                // instead of clamping it.
                Assert.Equal(TransportReturnCodes.Error, sync.SetCurrentPositionFinal(TimeSpan.FromSeconds(61)));

                // false steps back, here one SampleStep from the end.
                sync.SampleAdvance(false);
                Assert.Equal(TimeSpan.FromSeconds(60) - SyncManager.SampleStep, sync.CurrentPosition);

                sync.Play(1.0);
                // Stop returns the position to the start.
                sync.Stop();
                Assert.Equal(TimeSpan.Zero, sync.CurrentPosition);
                Assert.False(sync.IsRunning);
            }
        }

        [Fact]
        public void ReachingTheEndStopsTheClockAndTellsPlaybackComplete()
        {
            using (var sync = new SyncManager())
            using (var completed = new ManualResetEvent(false))
            {
                // A 300 ms timeline at rate 1 ends quickly; 30 s only bounds the wait.
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromMilliseconds(300)));
                sync.PlaybackComplete += (s, e) => completed.Set();

                sync.Play(1.0);

                Assert.True(completed.WaitOne(30000));
                Assert.False(sync.IsRunning);
                Assert.Equal(sync.Duration, sync.CurrentPosition);
            }
        }

        // A stop position set while the clock runs ends play there, with no one reading the clock.
        [Fact]
        public void AStopPositionEndsForwardPlayThere()
        {
            using (var sync = new SyncManager())
            using (var completed = new ManualResetEvent(false))
            {
                sync.Add(Info(TimeSpan.Zero, TimeSpan.FromMinutes(1)));
                sync.PlaybackComplete += (s, e) => completed.Set();

                sync.Play(1.0);
                // Set after Play, while the clock is already running.
                sync.StopPosition = TimeSpan.FromMilliseconds(200);

                Assert.True(completed.WaitOne(20000));
                Assert.False(sync.IsRunning);
                Assert.Equal(TimeSpan.FromMilliseconds(200), sync.CurrentPosition);
            }
        }

        // A clocked stream's provider is wrapped while it is on the clock, and given back after.
        [Fact]
        public void AddWrapsTheProviderAndRemoveGivesItBack()
        {
            var lower = new TimedProvider(Start);
            var info = Info(TimeSpan.Zero, TimeSpan.FromMinutes(1), lower);
            using (var sync = new SyncManager())
            {
                Assert.Equal(DSGSReturnCodes.DSGSNoError, sync.Add(info));
                var wrapped = Assert.IsType<StreamingSampleProvider>(info.Provider);
                Assert.Same(lower, wrapped.SyncControl.LowerProvider);

                // A stream already on the clock is refused; a second Remove and a null stream are
                // refused too.
                Assert.Equal(DSGSReturnCodes.DSGSError, sync.Add(info));

                Assert.Equal(DSGSReturnCodes.DSGSNoError, sync.Remove(info));
                Assert.Same(lower, info.Provider);
                Assert.Equal(DSGSReturnCodes.DSGSError, sync.Remove(info));
                Assert.Equal(DSGSReturnCodes.DSGSInvalidParameter, sync.Add(null));
            }
        }

        [Fact]
        public void ASampleIsDueOnceTheClockHasReachedItInTheDirectionOfPlay()
        {
            var info = Info(TimeSpan.Zero, TimeSpan.FromMinutes(1));
            using (var sync = new SyncManager())
            {
                sync.Add(info);
                var provider = (StreamingSampleProvider)info.Provider;
                sync.CurrentPosition = TimeSpan.FromSeconds(30);

                // One second either side of the 30 s position.
                long before = Start.AddSeconds(29).ToFileTimeUtc(), after = Start.AddSeconds(31).ToFileTimeUtc();
                Assert.True(provider.IsSampleDue(before));
                Assert.False(provider.IsSampleDue(after));

                sync.PlayReverse();
                // Pausing keeps the reverse direction, so 31 s now counts as reached; with the
                // clock disabled every sample is due.
                sync.Pause();
                Assert.True(provider.IsSampleDue(after));

                sync.IsClockEnabled = false;
                Assert.True(provider.IsSampleDue(before));
            }
        }
    
        // The graph reads the wrapped provider: after a seek it gets the sample the position has
        // reached, then each next sample once the clock reaches it, then the end of the stream.
        [Fact]
        public void TheGraphGetsEachSampleOnceTheClockReachesIt()
        {
            // Samples at 0, 1, 2 and 3 s are indices 0 to 3.
            var lower = new TimedProvider(Seconds(0, 1, 2, 3));
            var info = Info(TimeSpan.Zero, TimeSpan.FromSeconds(3), lower);
            using (var sync = new SyncManager())
            {
                sync.Add(info);
                DateTime time;

                sync.CurrentPosition = TimeSpan.FromSeconds(1.5);
                // At 1.5 s the sample reached is the one at 1 s; the next, at 2 s, is still ahead
                // of the clock.
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(Start.AddSeconds(1), time);
                Assert.Equal(DSGSReturnCodes.DSGSProviderPendingVideo, Next(info, out time));

                sync.CurrentPosition = TimeSpan.FromSeconds(2);
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(Start.AddSeconds(2), time);

                sync.PlayEOF();
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(DSGSReturnCodes.DSGSEndOfStream, Next(info, out time));
                // The sample at 0 s is never read, because the first read follows the seek to 1.5
                // s.
                Assert.Equal(new[] { 1, 2, 3 }, lower.Read.ToArray());
            }
        }

        // Once the clock has run past several samples, the graph gets each of them in turn, or with
        // SkipFramePlayback only the last one reached.
        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 4)]
        public void SkipFramePlaybackHandsOnTheLastSampleReached(bool skip, int expected)
        {
            // At rate 100 the 4 s timeline is over in about 40 ms, well before the second read.
            var info = Info(TimeSpan.Zero, TimeSpan.FromSeconds(4), new TimedProvider(Seconds(0, 1, 2, 3, 4)));
            using (var sync = new SyncManager())
            using (var completed = new ManualResetEvent(false))
            {
                sync.Add(info);
                sync.PlaybackComplete += (s, e) => completed.Set();
                sync.SkipFramePlayback = skip;
                DateTime time;
                // Hands on the sample at 0 s before play starts.
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));

                sync.Play(100.0);
                Assert.True(completed.WaitOne(20000));

                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(Start.AddSeconds(expected), time);
            }
        }

        // In scrunch mode the clock does not wait through a gap in the recording.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ScrunchModeSkipsAGapWithNoSamples(bool scrunch)
        {
            // Two samples half an hour apart inside a one-hour timeline.
            var info = Info(TimeSpan.Zero, TimeSpan.FromHours(1), new TimedProvider(Seconds(0, 1800)));
            using (var sync = new SyncManager())
            {
                sync.Add(info);
                sync.EnableScrunchMode = scrunch;
                DateTime time;
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));

                sync.Play(1.0);
                Assert.Equal(DSGSReturnCodes.DSGSProviderPendingVideo, Next(info, out time));

                // At rate 1 the clock alone would need 30 minutes to get to 1800 s, so only
                // scrunch mode can be there this soon.
                Assert.Equal(scrunch, sync.CurrentPosition >= TimeSpan.FromSeconds(1800));
                Assert.Equal(scrunch ? DSGSReturnCodes.DSGSNoError : DSGSReturnCodes.DSGSProviderPendingVideo, Next(info, out time));
            }
        }

        // A provider with no numbered samples (a DX search or Endura one) is asked the way it
        // answers: after a seek for the key frame closest to the position, then for the sample next
        // to the last one handed on in the direction of play, which is held until the clock
        // reaches it.
        [Fact]
        public void AProviderAnsweringByDirectionIsAskedForTheSampleNextToTheLastOne()
        {
            var lower = new DirectionProvider(Seconds(0, 1, 2, 3));
            var info = Info(TimeSpan.Zero, TimeSpan.FromSeconds(3), lower);
            using (var sync = new SyncManager())
            {
                sync.Add(info);
                DateTime time;

                sync.CurrentPosition = TimeSpan.FromSeconds(1.2);
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(Start.AddSeconds(1), time);
                Assert.Equal(DSGSReturnCodes.DSGSProviderPendingVideo, Next(info, out time));
                Assert.Equal(DSGSReturnCodes.DSGSProviderPendingVideo, Next(info, out time));

                // With the clock disabled, samples are handed on without waiting for the position.
                sync.IsClockEnabled = false;
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(Start.AddSeconds(2), time);
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(Start.AddSeconds(3), time);

                sync.IsClockEnabled = true;
                // Reverse then pause: the next sample is asked for backwards from 3 s.
                sync.PlayReverse();
                sync.Pause();
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(Start.AddSeconds(2), time);

                // Six reads make four asks. Keys give the direction: 0 for the seek to 1.2 s, 1
                // forward from the last sample handed on, -1 backwards from 3 s.
                Assert.Equal(new[] { 0, 1, 1, -1 }, lower.Asked.Select(a => a.Key).ToArray());
                Assert.Equal(new[] { Start.AddSeconds(1.2), Start.AddSeconds(1), Start.AddSeconds(2), Start.AddSeconds(3) },
                    lower.Asked.Select(a => DateTime.FromFileTimeUtc(a.Value)).ToArray());
            }
        }

        // A provider that plays as its transport is told (a DX search or Endura one) is told, under
        // its wrapper, where the clock stands when it joins it (so it gives its frame there), and
        // the clock's play, pause and seeks.
        [Fact]
        public void TheClocksTransportReachesTheProviderUnderTheWrapper()
        {
            var lower = new DirectionProvider(Seconds(0, 1, 2));
            var info = Info(TimeSpan.Zero, TimeSpan.FromSeconds(2), lower);
            using (var sync = new SyncManager())
            {
                sync.Add(info);
                DateTime time;
                // The first read gives the frame at Start, where the clock stood when the stream
                // joined it.
                Assert.Equal(DSGSReturnCodes.DSGSNoError, Next(info, out time));
                Assert.Equal(Start, time);

                sync.Play(2.0);
                sync.Pause();
                sync.CurrentPosition = TimeSpan.FromSeconds(1);

                Assert.Equal(new[] { "SetPosition " + Start.ToFileTimeUtc() + " 1", "Play 2", "Pause", "SetPosition " + Start.AddSeconds(1).ToFileTimeUtc() + " 1" }, lower.Told);
            }
        }
    }
}
