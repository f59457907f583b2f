using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace ServiceCommon.Threading
{
    /// <summary>
    /// Timer-pool implementation of ITimeoutDispatcher. A run of an action never overlaps the
    /// previous run of the same action; an exception from an action is traced and the action keeps
    /// repeating.
    /// </summary>
    public class TimeoutDispatcher : ITimeoutDispatcher
    {
        private readonly object _lock = new object();
        private readonly List<Timer> _timers = new List<Timer>();

        public void AddRepeating(Action action, TimeSpan interval)
        {
            var running = new object();
            lock (_lock)
            {
                _timers.Add(new Timer(state =>
                {
                    if (!Monitor.TryEnter(running))
                        return;
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("TimeoutDispatcher: " + ex);
                    }
                    finally
                    {
                        Monitor.Exit(running);
                    }
                }, null, interval, interval));
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                foreach (var timer in _timers)
                {
                    // Waits for a callback already running to finish, so nothing runs after Clear.
                    using (var done = new ManualResetEvent(false))
                    {
                        if (timer.Dispose(done))
                            done.WaitOne();
                    }
                }
                _timers.Clear();
            }
        }
    }
}
