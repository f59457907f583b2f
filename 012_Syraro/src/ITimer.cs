/*
 * Describes a repeating action with its interval and initial delay.
 */
using System;

namespace Syraro
{
    public interface ITimer
    {
        Action Tick { get; }
        TimeSpan Interval { get; }
        TimeSpan InitialDelay { get; }
    }
}
