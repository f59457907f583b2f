using System;

namespace ServiceCommon.Threading
{
    /// <summary>
    /// Runs actions on a timer until cleared.
    /// </summary>
    public interface ITimeoutDispatcher
    {
        /// <summary>Runs action every interval, first after one interval.</summary>
        void AddRepeating(Action action, TimeSpan interval);

        /// <summary>Stops every action added so far.</summary>
        void Clear();
    }
}
