/*
 * Declares the contract for a pool that runs Job objects, the JobState values a job can hold, and
 * a parameterless bool delegate; the pool is IDisposable, so its owner disposes it.
 */
using System;

namespace ObraNia.Sources.Core.Threading
{
    internal delegate bool WaitConditionMethod();

    internal enum JobState
    {
        /// <summary>
        /// None is zero, so a JobState field that was never assigned reads as None.
        /// </summary>
        None = 0,
        Pending,
        InProgress,
        Cancelled,
        Successful,
        Failed
    }
    
    internal interface ICustomThreadPool : IDisposable
    {
        void Queue (Job job);
        void CancelAll ();
        void WaitForJobs ();
        void WaitForCurrentJobs ();

        Job[] Jobs { get; }
        int JobCount { get; }
        int JobsRunning { get; }
        int MaxConcurrentJobs { get; set; }
        TimeSpan IdleTimeout { get; set; }
        string Name { get; set; }

        event EventHandler JobComplete;
    }
}
