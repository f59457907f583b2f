using System;

namespace Integral.Time
{
    /// <summary>
    /// A rule that sets the bounds of a time window. Callers pass in their default window
    /// (e.g. from the last render to now) and the range replaces the bounds it governs.
    /// </summary>
    public interface ITimeRange
    {
        /// <summary>
        /// Replaces the start and/or end of the given window by this range's bounds.
        /// </summary>
        void GetTimeRange(ref DateTime start, ref DateTime end);
    }
}
