using System;

namespace Integral.Time
{
    /// <summary>
    /// A window of one duration whose start moves in whole durations from a first start, so that
    /// it resets at every period boundary. For example, a first start of 11:00 with a one-hour
    /// duration gives 11:00-12:00 for an end of 11:30 and 13:00-14:00 for an end of 13:10.
    /// </summary>
    public class DiscreteStartTimeRange : ITimeRange
    {
        private readonly DateTime _start;
        private readonly TimeSpan _duration;

        public DiscreteStartTimeRange(DateTime start, TimeSpan duration)
        {
            _start = start;
            _duration = duration;
        }

        /// <summary>
        /// Sets the window to the period that holds the given end: the start is the last period
        /// boundary at or before the end, and the end is one duration later.
        /// </summary>
        public void GetTimeRange(ref DateTime start, ref DateTime end)
        {
            long periods = (end - _start).Ticks / _duration.Ticks;
            if (end < _start && (end - _start).Ticks % _duration.Ticks != 0)
            {
                // Integer division rounds toward zero; before the first start, round down instead.
                periods--;
            }
            start = _start.AddTicks(periods * _duration.Ticks);
            end = start.Add(_duration);
        }
    }
}
