using System;
using System.Threading;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // A recorded provider that checks its samples: it reports progress and completion to the
    // status object on another thread, finding the given number corrupt; holding back, it waits
    // until it is cancelled.
    internal sealed class AuthenticatingProvider : TimedProvider, IIntegralSampleProviderSampleAuthentication
    {
        public int Corrupt;
        public bool HoldBack;
        public readonly ManualResetEvent Started = new ManualResetEvent(false);
        public readonly ManualResetEvent Cancelled = new ManualResetEvent(false);
        /// <summary>
        /// Stays 0 until the worker reports, so results taken before completion count no samples.
        /// </summary>
        int _checked;

        public AuthenticatingProvider() : base(DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow) { }

        public DSGSReturnCodes AuthenticateSamples(int StartingSampleNumber, int EndingSampleNumber, object SampleAuthenticationStatus)
        {
            var status = (IIntegralSampleProviderSampleAuthenticationStatus)SampleAuthenticationStatus;
            // The range is inclusive: samples 1 to 10 give a count of 10.
            int count = EndingSampleNumber - StartingSampleNumber + 1;
            // Set before anything is queued, so a waiting test knows the run has reached this
            // provider.
            Started.Set();
            // Reporting from a pool thread makes the callbacks arrive after AuthenticateSamples
            // returns, as they would from a real provider.
            ThreadPool.QueueUserWorkItem(state =>
            {
                // A held-back check never reports, so only a cancel ends the run.
                if (HoldBack)
                    return;
                status.IntegralSampleProviderSampleAuthenticationProgress(count, count - Corrupt, Corrupt);
                // Set before the completion call, so a completion handler that asks for the
                // results already sees the count.
                _checked = count;
                status.IntegralSampleProviderSampleAuthenticationComplete();
            });
            return DSGSReturnCodes.DSGSNoError;
        }

        public void CancelAuthenticateSamples() { Cancelled.Set(); }

        public DSGSReturnCodes GetAuthenticateSamplesSupported(out int bSampleAuthenticationSupported)
        {
            bSampleAuthenticationSupported = 1;
            return DSGSReturnCodes.DSGSNoError;
        }

        public DSGSReturnCodes GetAuthenticateSamplesResults(out int NumSamples, out int NumSamplesAuthentic, out int NumSamplesCorrupt, out Array saCorruptSampleNumbers)
        {
            NumSamples = _checked;
            // Corrupt samples count only once the check has reported.
            NumSamplesCorrupt = _checked > 0 ? Corrupt : 0;
            NumSamplesAuthentic = NumSamples - NumSamplesCorrupt;
            saCorruptSampleNumbers = new int[0];
            return DSGSReturnCodes.DSGSNoError;
        }
    }

    [Collection("Sources")]
    public class AuthenticationTests
    {
        static StreamRenderInfo Info(object provider)
        {
            var camera = new TestCamera(null, "cam", 1, DateTime.UtcNow, DateTime.UtcNow);
            return new StreamRenderInfo(camera, new RenderParameter(), null) { Provider = provider };
        }

        // Each stream is checked in turn, through the clock's wrapper where there is one; the run
        // ends with one completion that names the streams that cannot be checked, and only then are
        // the results taken: authentic, corrupt, not supported.
        [Fact]
        public void ARunChecksEveryStreamAndTheResultsCountOnlyOnceItIsComplete()
        {
            var plain = Info(new TimedProvider(DateTime.UtcNow));
            var good = Info(new AuthenticatingProvider());
            var bad = Info(new AuthenticatingProvider { Corrupt = 1 });
            using (var manager = new AuthenticationManager())
            using (var sync = new SyncManager())
            using (var done = new ManualResetEvent(false))
            {
                // Only the good stream is in the sync manager, so it alone is checked through the
                // clock's wrapper.
                sync.Add(good);
                foreach (var info in new[] { plain, good, bad })
                    manager.StreamAdd(info);
                AuthenticateCompleteEventArgs result = null;
                int progress = 0;
                manager.AuthenticateProgress += (s, e) => Interlocked.Increment(ref progress);
                manager.AuthenticateComplete += (s, e) => { result = e; done.Set(); };

                Assert.True(manager.IsAuthenticationSupported(good));
                Assert.False(manager.IsAuthenticationSupported(plain));
                Assert.Equal(AuthenticationStatus.NotTested, manager.GetAuthenticationStatus(good));

                manager.Authenticate();

                // The 20-second bound makes a run that never completes fail instead of hanging the
                // suite.
                Assert.True(done.WaitOne(20000));
                Assert.Equal(AuthenticateResults.CompletedSuccessfully, result.AuthenticationResults);
                Assert.Same(plain.Stream, Assert.Single(result.NoAuthenticationStreams));
                // One progress report per checkable stream. The plain provider has no
                // authentication interface, so it reports none.
                Assert.Equal(2, progress);
                Assert.Equal(AuthenticationStatus.Authentic, manager.GetAuthenticationStatus(good));
                Assert.Equal(AuthenticationStatus.Corrupt, manager.GetAuthenticationStatus(bad));
                Assert.Equal(AuthenticationStatus.NotSupported, manager.GetAuthenticationStatus(plain));
            }
        }

        // A stream whose check finds corrupt samples is named corrupt in the completion.
        [Fact]
        public void TheCompletionNamesAStreamWithCorruptSamples()
        {
            var bad = Info(new AuthenticatingProvider { Corrupt = 1 });
            using (var manager = new AuthenticationManager())
            using (var done = new ManualResetEvent(false))
            {
                manager.StreamAdd(bad);
                AuthenticateCompleteEventArgs result = null;
                manager.AuthenticateComplete += (s, e) => { result = e; done.Set(); };

                manager.Authenticate();

                Assert.True(done.WaitOne(20000));
                Assert.Same(bad.Stream, Assert.Single(result.CorruptStreams));
            }
        }

        // A cancelled run stops the provider being checked and leaves the results untested.
        [Fact]
        public void CancellingARunStopsTheProviderAndLeavesTheResultsUntested()
        {
            var provider = new AuthenticatingProvider { HoldBack = true };
            var info = Info(provider);
            using (var manager = new AuthenticationManager())
            {
                manager.StreamAdd(info);
                manager.Authenticate();
                // Cancelling only after the provider has started keeps the cancel from racing the
                // start.
                Assert.True(provider.Started.WaitOne(20000));

                manager.AuthenticateCancel();

                // WaitOne(0) requires the provider to be cancelled by the time AuthenticateCancel
                // returns.
                Assert.True(provider.Cancelled.WaitOne(0));
                Assert.False(manager.AuthenticationRunning);
                Assert.Equal(AuthenticationStatus.NotTested, manager.GetAuthenticationStatus(info));
            }
        }
    }
}
