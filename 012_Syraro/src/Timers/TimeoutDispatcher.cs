using System;
using System.Collections.Generic;
using System.Threading;

namespace Syraro
{
    /// <summary>
    /// Runs the application's repeating jobs (ITimer) on pool threads: each Tick runs first after
    /// its InitialDelay and then every Interval, read again after each run, so a job stops itself
    /// by setting its Interval to zero. A job whose Interval is zero when added never runs.
    /// </summary>
    public class TimeoutDispatcher : IDisposable
    {
        // System.Threading.Timer takes at most 0xFFFFFFFE ms (about 49 days) as a due time.
        private static readonly TimeSpan LongestWait = TimeSpan.FromMilliseconds(uint.MaxValue - 1.0);

        private readonly List<Timer> _timers = new List<Timer>();
        private bool _disposed;

        public void Add(ITimer timer)
        {
            if (timer == null)
                throw new ArgumentNullException("timer");
            if (timer.Interval <= TimeSpan.Zero)
                return;

            lock (_timers)
            {
                if (_disposed)
                    return;
                Timer[] holder = new Timer[1];
                holder[0] = new Timer(state => Run(timer, holder[0]), null, Timeout.Infinite, Timeout.Infinite);
                _timers.Add(holder[0]);
                holder[0].Change(Clamp(timer.InitialDelay), Timeout.InfiniteTimeSpan);
            }
        }

        private void Run(ITimer timer, Timer threadTimer)
        {
            try
            {
                timer.Tick();
            }
            catch (Exception ex)
            {
                Integral.ErrorHandler.EventLogger.DefaultLogger?.WriteEntry(ex);
            }

            lock (_timers)
            {
                if (_disposed)
                    return;
                if (timer.Interval > TimeSpan.Zero)
                {
                    threadTimer.Change(Clamp(timer.Interval), Timeout.InfiniteTimeSpan);
                }
                else
                {
                    _timers.Remove(threadTimer);
                    threadTimer.Dispose();
                }
            }
        }

        private static TimeSpan Clamp(TimeSpan wait)
        {
            if (wait < TimeSpan.Zero)
                return TimeSpan.Zero;
            return wait > LongestWait ? LongestWait : wait;
        }

        public void Dispose()
        {
            lock (_timers)
            {
                _disposed = true;
                foreach (Timer t in _timers)
                    t.Dispose();
                _timers.Clear();
            }
        }
    }
}
