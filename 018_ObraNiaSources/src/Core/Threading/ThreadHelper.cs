namespace ObraNia.Sources.Core.Threading
{
    using System;
    using System.Threading;
    using Integral.ErrorHandler;

    /// <summary>
    /// Contains static helper methods and classes for working with threads and asynchronous operations.
    /// </summary>
    /// <remarks>For internal Zenvito use only</remarks>
    internal class ThreadHelper
    {
        /// <summary>
        /// Holds the combined JobError handlers; the event accessors below update it with a
        /// compare-and-swap loop instead of a lock.
        /// </summary>
        private static UnhandledExceptionEventHandler UnhandledExceptionEvent;

        /// <summary>
        /// When true, every queued job runs at once on the calling thread, whatever thread option
        /// the caller asked for.
        /// </summary>
        public static bool SingleThreaded = false;

        #region Constructors

        private ThreadHelper() { } // Hide constructor

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Starts the Job and always creates a new thread.
        /// </summary>
        /// <param name="job">The job to start.</param>
        /// <returns>The job just started.</returns>
        public static Job StartJob(Job job)
        {
            // Passing false gives each job its own dedicated thread rather than a pool thread.
            return QueueJob(job, false);
        }

        /// <summary>
        /// Queues a job to execute from the thread pool.
        /// </summary>
        /// <param name="job">The job to queue for execution.</param>
        /// <returns>The job just started.</returns>
        public static Job QueueJob(Job job)
        {
            return QueueJob(job, true);
        }

        /// <summary>
        /// Queues a job to execute.
        /// </summary>
        /// <param name="job">The job to queue for execution.</param>
        /// <param name="useThreadPool">A bool signifying whether to run on a new thread or use the thread pool.</param>
        /// <returns>The job to start.</returns>
        public static Job QueueJob(Job job, bool useThreadPool)
        {
            ArgHelper.AssertNotNull(job, "Job");
            // A job may be queued only once, while it is still in the None state; a job that was
            // already queued or run fails this check.
            ArgHelper.AssertThat(job.State == JobState.None);

            // The job is marked as queued before any thread can pick it up, so RunJob never sees a
            // job still in the None state.
            job.OnQueued();
            // The error handler is attached before the job starts, so an exception thrown early in
            // RunJob is still logged and reported.
            job.Error += OnJobError;

            if (SingleThreaded == true)
            {
                // Runs synchronously, so the job has finished and any error has been reported
                // before QueueJob returns.
                job.RunJob(null);
            }
            else if (useThreadPool == true)
            {
                bool rval = ThreadPool.QueueUserWorkItem(job.RunJob);

                // QueueUserWorkItem reports failure through its return value rather than an
                // exception; it is turned into a NotSupportedException here so the caller does not
                // get back a job that will never run.
                if (rval == false)
                {
                    ArgHelper.Break();
                    throw new NotSupportedException();
                }
            }
            else
            {
                Thread thread = new Thread(new ThreadStart(job.RunJob));

                // A new thread keeps its default name when the job name is null or empty.
                if (string.IsNullOrEmpty(job.Name) == false)
                {
                    thread.Name = job.Name;
                }

                thread.Start();
            }

            return job;
        }

        /// <summary>
        /// Pauses the current thread execution until the specified condition is met.
        /// </summary>
        /// <param name="lockObj">The object to monitor.</param>
        /// <param name="condition">The condition that has to be satisfied before continuing execution.</param>
        public static void ConditionalWait(object lockObj, WaitConditionMethod condition)
        {
            // The caller must already hold the monitor on lockObj, because Monitor.Wait throws if
            // the lock is not owned.
            ArgHelper.AssertNotNull(lockObj, "lockObj");
            ArgHelper.AssertNotNull(condition, "condition");

            // The condition is checked again after each wake-up, so a pulse that does not make it
            // true sends the thread back to waiting.
            while (condition() == false)
            {
                System.Threading.Monitor.Wait(lockObj);
            }
        }

        /// <summary>
        /// Pauses the current thread execution until the specified condition is met or the specified timeout is reached.
        /// </summary>
        /// <param name="lockObj">The object to monitor.</param>
        /// <param name="condition">The condition that has to be satisfied before continuing execution.</param>
        /// <param name="timeout">The amount of time to wait before releasing the lock.</param>
        /// <returns>true if the conditioned was met; false if the timeout elapsed.</returns>
        public static bool ConditionalWait(object lockObj, WaitConditionMethod condition, TimeSpan timeout)
        {
            ArgHelper.AssertNotNull(lockObj, "lockObj");
            ArgHelper.AssertNotNull(condition, "condition");
            // A negative timeout is rejected; a zero timeout tests the condition once and returns
            // at once if it is false.
            ArgHelper.AssertGreaterThanEqual(timeout, "timeout", TimeSpan.Zero);

            // The deadline is fixed once here, so repeated wake-ups cannot push it later.
            DateTime dtTimeout = DateTime.Now.Add(timeout);
            bool result = false;

            while ((result = condition()) == false)
            {
                if (DateTime.Now >= dtTimeout)
                {
                    return false;
                }

                // Each wait is given only the time still left before the deadline. For example,
                // with a 5 s timeout and 2 s already spent, the next wait is capped at about 3 s.
                timeout = dtTimeout.Subtract(DateTime.Now);

                // Clamped to zero because the clock can pass the deadline between the check above
                // and this subtraction.
                if (timeout < TimeSpan.Zero)
                {
                    timeout = TimeSpan.Zero;
                }

                System.Threading.Monitor.Wait(lockObj, timeout);
            }

            // Reached only once the condition is true, so the result is always true here.
            return result;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// An event handler called when an individual job encounters an unhandled exception.
        /// </summary>
        public static event UnhandledExceptionEventHandler JobError
        {
            add
            {
                // Lock-free add: the combined delegate is built from a snapshot and published only
                // if no other thread changed the field in the meantime; otherwise the loop retries
                // with the newer value.
                UnhandledExceptionEventHandler temp = UnhandledExceptionEvent;
                UnhandledExceptionEventHandler a;

                do
                {
                    a = temp;
                    UnhandledExceptionEventHandler b = (UnhandledExceptionEventHandler)Delegate.Combine(a, value);
                    temp = Interlocked.CompareExchange(ref UnhandledExceptionEvent, b, a);
                } while (temp != a);
            }
            remove
            {
                // Same compare-and-swap loop as add, so removals that run at the same time as adds
                // are not lost.
                UnhandledExceptionEventHandler temp = UnhandledExceptionEvent;
                UnhandledExceptionEventHandler a;

                do
                {
                    a = temp;
                    UnhandledExceptionEventHandler b = (UnhandledExceptionEventHandler)Delegate.Remove(a, value);
                    temp = Interlocked.CompareExchange(ref UnhandledExceptionEvent, b, a);
                } while (temp != a);
            }
        }

        internal static void OnJobError(object sender, EventArgs e)
        {
            // Errors raised by anything other than a Job are ignored, because there is no job
            // exception to log.
            Job job = sender as Job;

            if (job == null)
            {
                return;
            }

            // The exception is always logged, even when nobody listens to JobError.
            EventLogger.DefaultLogger.WriteEntry(job.Exception);

            // If there is a listener bound to the event, we notify them.
            if (UnhandledExceptionEvent != null)
            {
                // Reported as non-terminating, since a failed job does not end the process.
                UnhandledExceptionEvent(job, new UnhandledExceptionEventArgs(job.Exception, false));
            }
        }

        #endregion
    }
}
