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
        private readonly List<Entry> _timers = new List<Entry>();

        private class Entry
        {
            public Timer Timer;
            public bool Stopped;
        }

        public void AddRepeating(Action action, TimeSpan interval)
        {
            var entry = new Entry();
            lock (_lock)
            {
                _timers.Add(entry);
                entry.Timer = new Timer(state =>
                {
                    if (!Monitor.TryEnter(entry))
                        return;
                    try
                    {
                        // A callback the pool had queued before Clear does nothing.
                        if (!entry.Stopped)
                            action();
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("TimeoutDispatcher: " + ex);
                    }
                    finally
                    {
                        Monitor.Exit(entry);
                    }
                }, null, interval, interval);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                foreach (var entry in _timers)
                {
                    entry.Timer.Dispose();
                    // Waits for a run already in progress to finish, so nothing runs after Clear.
                    lock (entry)
                        entry.Stopped = true;
                }
                _timers.Clear();
            }
        }
    }
}
