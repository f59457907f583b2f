using System;
using System.Threading;
using Syraro;
using Xunit;

namespace Client.Tests.Main
{
    // The application's repeating jobs (the local cache sync timer) run through TimeoutDispatcher.
    public class TimeoutDispatcherTests
    {
        private sealed class Job : ITimer
        {
            public int Runs;
            public int RunsBeforeStop;
            public readonly ManualResetEventSlim Stopped = new ManualResetEventSlim();

            public Action Tick
            {
                get
                {
                    return () =>
                    {
                        // Ticks run on the dispatcher's thread while the test reads Runs, so the
                        // count is incremented atomically. The third run sets Interval to zero,
                        // which stops further runs.
                        if (Interlocked.Increment(ref Runs) == RunsBeforeStop)
                        {
                            Interval = TimeSpan.Zero;
                            Stopped.Set();
                        }
                    };
                }
            }

            public TimeSpan Interval { get; set; }
            public TimeSpan InitialDelay { get; set; }
        }

        [Fact]
        public void JobRunsUntilItSetsItsIntervalToZero()
        {
            using (var dispatcher = new TimeoutDispatcher())
            {
                var repeating = new Job { Interval = TimeSpan.FromMilliseconds(20), RunsBeforeStop = 3 };
                // A zero interval from the start means the job never runs.
                var disabled = new Job { Interval = TimeSpan.Zero };
                dispatcher.Add(repeating);
                dispatcher.Add(disabled);

                Assert.True(repeating.Stopped.Wait(TimeSpan.FromSeconds(30)));
                // Waits past the stop to catch any run after the third.
                Thread.Sleep(200);

                Assert.Equal(3, repeating.Runs);
                Assert.Equal(0, disabled.Runs);
            }
        }
    }
}
