/*
 * Runs a bounded set of worker threads that pull jobs from a shared first-in, first-out queue.
 * Each worker is a JobPoolItem whose own control Job runs RunJobPool. That loop takes the next job
 * from _queue, holds it in _current while it runs, and sleeps on the queue's monitor when nothing
 * is queued. Queue adds work, pulses idle workers and may start a worker, up to MaxConcurrentJobs.
 * A worker leaves when its control job is cancelled, when the pool has more workers than the
 * limit, or when it has sat idle past IdleTimeout. _queue.SyncRoot guards the job lists and
 * ThreadsWaiting, and _threads.SyncRoot guards the worker list.
 */
using System;
using System.Threading;
using System.Collections;

namespace ObraNia.Sources.Core.Threading
{
    internal sealed class JobPool : ICustomThreadPool, IDisposable
    {
        public event EventHandler JobComplete;

        /// <summary>
        /// Defaults to two workers and no idle timeout, so idle workers wait indefinitely.
        /// </summary>
        public JobPool(string name)
            : this(name, 2, TimeSpan.Zero)
        { }

        public JobPool(int maxThreads)
            : this(string.Empty, maxThreads, TimeSpan.Zero)
        { }

        public JobPool(int maxThreads, TimeSpan idleTimeout)
            : this(string.Empty, maxThreads, idleTimeout)
        { }

        public JobPool(string name, int maxThreads, TimeSpan idleTimeout)
        {
            this.Name = name;
            this.MaxConcurrentJobs = maxThreads;
            this.IdleTimeout = idleTimeout;
        }

        /// <summary>
        /// Workers, running jobs and not-yet-taken jobs, in that order.
        /// </summary>
        private readonly ArrayList _threads = new ArrayList();
        private readonly ArrayList _current = new ArrayList();
        private readonly ArrayList _queue = new ArrayList();

        private bool _disposing;

        private int ThreadsWaiting { get; set; }

        public void Queue(Job job)
        {
            int count = 0;
            int waiting = 0;

            lock (_queue.SyncRoot)
            {
                _queue.Add(job);
                count = _queue.Count;
                waiting = this.ThreadsWaiting;

                Monitor.PulseAll(_queue.SyncRoot);
            }

            lock (_threads.SyncRoot)
            {
                // Example: with two idle workers and this the only queued job, 1 < 2, so the pulse
                // alone gets it picked up. With no idle workers, 1 >= 0 and a worker is started if
                // the limit allows.
                if (count >= waiting)
                    this.StartJobPoolItem();
            }
        }

        public void Queue(Action action)
        {
            // The job's WaitCallback ignores its state argument.
            this.Queue(new Job(o => action()));
        }

        public void Queue<T>(Action<T> action, T obj)
        {
            this.Queue(new Job(o => action((T)o), obj));
        }

        public void CancelAll()
        {
            lock (_queue.SyncRoot)
            {
                // Cancelling a running job interrupts its worker thread, and cancelled queued jobs
                // are cleared before any worker takes them.
                foreach (Job job in this.Jobs)
                    job.Cancel();

                _queue.Clear();
                _current.Clear();
            }
        }

        // Blocks until all jobs are complete
        public void WaitForJobs()
        {
            Job job = null;
            while (true)
            {
                lock (_queue.SyncRoot)
                {
                    if (_current.Count > 0)
                        job = _current[0] as Job;

                    else if (_queue.Count > 0)
                        job = _queue[0] as Job;

                    else
                        job = null;
                }

                // Returns once both lists are empty or Dispose has begun.
                if (job == null || _disposing == true)
                    break;

                TimeSpan timeout = new TimeSpan(00000005);
                // A timed wait is used rather than Wait() so the loop re-reads the lists and picks
                // up jobs that finish, are added or are cancelled meanwhile.
                job.Wait(timeout);
            }
        }

        public void WaitForCurrentJobs()
        {
            foreach (Job job in this.Jobs)
                job.Wait();
        }

        private void RunJobPool(object data)
        {
            JobPoolItem item = data as JobPoolItem;
            item.LastJobTime = DateTime.Now;

            // Ends only when the worker's own control job is complete, which StopJobPoolItem
            // causes by cancelling it.
            while (item.Job.IsComplete == false)
            {
                Job job = this.GetNextJob();
                if (job != null)
                {
                    job.Invoke();

                    item.LastJobTime = DateTime.Now;
                    this.RemoveCurrentJob(job);
                    this.OnJobComplete(job);
                }
                else
                {
                    this.WaitForNext(item);
                }

                // Checked after every job or wake-up, so lowering MaxConcurrentJobs retires
                // workers as they become free.
                this.CheckThreadCount(item);
            }
        }

        private void CheckThreadCount(JobPoolItem item)
        {
            lock (_threads.SyncRoot)
            {
                // Example: with 4 workers and the limit lowered from 4 to 2, each worker that
                // passes here removes itself until 2 remain.
                if (_threads.Count > this.MaxConcurrentJobs)
                    this.StopJobPoolItem(item);
            }
        }

        private Job GetNextJob()
        {
            lock (_queue.SyncRoot)
            {
                if (_queue.Count > 0)
                {
                    Job job = _queue[0] as Job;
                    _queue.RemoveAt(0);
                    // Moved to _current within the same lock, so the job is never absent from both
                    // lists and JobCount and WaitForJobs stay accurate.
                    _current.Add(job);
                    return job;
                }
            }

            return null;
        }

        private void RemoveCurrentJob(Job job)
        {
            lock (_queue.SyncRoot)
            {
                _current.Remove(job);
            }
        }

        private void WaitForNext(JobPoolItem item)
        {
            bool timedOut = false;

            lock (_queue.SyncRoot)
            {
                try
                {
                    this.ThreadsWaiting++;

                    // Example: with IdleTimeout at 30 s and the last job finished 10 s ago, the
                    // worker waits up to 20 s; at 30 s or more it leaves without waiting.
                    if (this.IdleTimeout > TimeSpan.Zero)
                    {
                        TimeSpan span = item.IdleTime;
                        TimeSpan timeout = this.IdleTimeout;

                        if (span >= timeout)
                            timedOut = true;
                        else
                            Monitor.Wait(_queue.SyncRoot, timeout - span);
                    }
                    else
                        Monitor.Wait(_queue.SyncRoot);
                }
                finally
                {
                    // Decremented in finally so the count stays correct even if the wait is
                    // interrupted.
                    this.ThreadsWaiting--;
                }
            }

            if (timedOut == true)
            {
                this.StopJobPoolItem(item);

                // A job queued while this worker was leaving may have found the pool full, so
                // start a replacement if work is still waiting.
                int count;
                lock (_queue.SyncRoot)
                {
                    count = _queue.Count;
                }

                if (count > 0)
                    this.StartJobPoolItem();
            }
        }

        private void StartJobPoolItem()
        {
            JobPoolItem item;
            lock (_threads.SyncRoot)
            {
                if (_threads.Count >= this.MaxConcurrentJobs)
                    return;

                item = new JobPoolItem(new Job(this.RunJobPool));
                // The control job carries its own JobPoolItem as data, which RunJobPool reads
                // back.
                item.Job.Data = item;
                _threads.Add(item);

                item.Job.Start();
            }
        }

        private void StopJobPoolItem(JobPoolItem item)
        {
            lock (_threads.SyncRoot)
            {
                _threads.Remove(item);
                // Cancelling the control job ends the worker's loop. From another thread, it also
                // interrupts a worker blocked in Monitor.Wait.
                item.Job.Cancel();
            }
        }

        public int CurrentThreads
        {
            get
            {
                lock (_threads.SyncRoot)
                {
                    return _threads.Count;
                }
            }
        }

        public Job[] Jobs
        {
            get
            {
                lock (_queue.SyncRoot)
                {
                    // Running jobs come first, then queued ones in queue order.
                    Job[] jobs = new Job[_queue.Count + _current.Count];
                    _current.CopyTo(jobs, 0);
                    _queue.CopyTo(jobs, _current.Count);

                    return jobs;
                }
            }
        }

        public int JobCount
        {
            get
            {
                lock (_queue.SyncRoot)
                {
                    return _queue.Count + _current.Count;
                }
            }
        }

        public int JobsRunning
        {
            get
            {
                lock (_queue.SyncRoot)
                {
                    return _current.Count;
                }
            }
        }


        private int _maxConcurrentJobs;
        public TimeSpan IdleTimeout { get; set; }

        public int MaxConcurrentJobs
        {
            get { return _maxConcurrentJobs; }
            set
            {
                // A limit of zero or less throws ArgumentOutOfRangeException.
                ArgHelper.AssertGreaterThan(value, "MaxConcurrentJobs", 0);
                _maxConcurrentJobs = value;
            }
        }

        public string Name { get; set; }

        void OnJobComplete(Job job)
        {
            this.RemoveCurrentJob(job);

            EventHandler handler = this.JobComplete;
            if (handler != null)
                handler(job, EventArgs.Empty);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing == false)
                return;

            // Set first so that any running WaitForJobs loop stops waiting.
            _disposing = true;
            this.CancelAll();

            lock (_threads.SyncRoot)
            {
                // Each StopJobPoolItem call removes the item it is given, so the loop ends once
                // every worker has been stopped.
                while (_threads.Count > 0)
                    this.StopJobPoolItem(_threads[0] as JobPoolItem);
            }
        }
        #endregion
    }

    /// <summary>
    /// Pairs a worker's control job with the time of its last activity, from which idle time is
    /// measured.
    /// </summary>
    internal class JobPoolItem
    {
        public JobPoolItem(Job job)
        {
            this.Job = job;
        }

        public DateTime LastJobTime { get; set; }

        public TimeSpan IdleTime
        {
            get
            {
                return DateTime.Now.Subtract(this.LastJobTime);
            }
        }

        public Job Job { get; set; }
    }
}
