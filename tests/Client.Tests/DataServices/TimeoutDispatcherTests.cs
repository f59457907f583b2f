using System;
using System.Threading;
using ServiceCommon.Threading;
using Xunit;

namespace Client.Tests.DataServices
{
    public class TimeoutDispatcherTests
    {
        [Fact]
        public void AddRepeating_RunsTheActionAgainAndAgain_UntilCleared()
        {
            var dispatcher = new TimeoutDispatcher();
            var runs = 0;
            using (var thirdRun = new ManualResetEventSlim())
            {
                dispatcher.AddRepeating(() => { if (Interlocked.Increment(ref runs) == 3) thirdRun.Set(); }, TimeSpan.FromMilliseconds(20));

                Assert.True(thirdRun.Wait(TimeSpan.FromSeconds(10)));
            }

            // Clear must stop the repeating action. The count read right after Clear is the
            // baseline, and the 200 ms sleep spans ten 20 ms periods in which no further run may
            // land.
            dispatcher.Clear();
            var afterClear = Volatile.Read(ref runs);
            Thread.Sleep(200);

            Assert.Equal(afterClear, Volatile.Read(ref runs));
        }
    }
}
