using System;

namespace Integral.Time
{
    /// <summary>
    /// A window that always starts at one fixed time and runs to the caller's end.
    /// </summary>
    public class FixedStartTimeRange : ITimeRange
    {
        private readonly DateTime _start;

        public FixedStartTimeRange(DateTime start)
        {
            _start = start;
        }

        /// <summary>
        /// Sets the start to the fixed start; the end is left as given.
        /// </summary>
        public void GetTimeRange(ref DateTime start, ref DateTime end)
        {
            start = _start;
        }
    }
}
