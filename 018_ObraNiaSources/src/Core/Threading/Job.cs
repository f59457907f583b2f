/*
 * Wraps a delegate as a unit of work that can run inline, on a started thread or through the
 * thread pool, tracking its state, thread, error and return value. Any delegate is adapted to a
 * WaitCallback. A WaitCallback runs directly, while EventHandler, ThreadStart and other delegates
 * go through RunEventHandler, RunThreadStart or RunDelegate, which unpack Data. State moves from
 * None or Pending to InProgress, then to Successful, Failed or Cancelled, and once Cancelled no
 * later change is accepted. State, thread and exception all lock one SyncLock, which OnComplete
 * pulses so Wait callers wake when the job ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ObraNia.Sources.Core.Threading
{
    internal class Job
    {
        public event EventHandler Complete;

        public event EventHandler Error;

        /// <summary>
        /// Guards state, thread and exception, and also serves as the monitor that Wait blocks on
        /// and OnComplete pulses.
        /// </summary>
        private readonly object _syncLock = new object();
        private Thread _currentThread;
        private JobState _jobState;
        private Delegate _realDelegate;
        private WaitCallback _delegate;
        private Exception _exception;
        private string _name = string.Empty;

        protected Job() : this(null)
        {
        }

        public Job(WaitCallback method) : this(method, null)
        {
        }

        public Job(WaitCallback method, object data)
        {
            Data = data;
            Delegate = method;
        }

        public Job(EventHandler method, object sender, EventArgs e)
        {
            // Data becomes the two-element array {sender, e} that RunEventHandler unpacks.
            CreateJob(method, sender, e);
        }

        public static implicit operator Job(WaitCallback method)
        {
            return new Job(method);
        }

        public static implicit operator Job(ThreadStart method)
        {
            // CreateJob returns the same instance, so the job is built and returned in one
            // expression.
            return new Job().CreateJob(method);
        }

        public static implicit operator Job(Delegate method)
        {
            return new Job().CreateJob(method, null);
        }

        public static Job Create(Delegate del, params object[] args)
        {
            // Example: Create(f, 1, "a") stores f as RealDelegate and runs it through RunDelegate
            // with Data {1, "a"}, keeping f's result in ReturnValue.
            return new Job().CreateJob(del, args);
        }

        public void Start()
        {
            // Start bypasses the pool: Queue(false) hands the job to ThreadHelper.StartJob instead
            // of QueueJob.
            Queue(false);
        }

        public void Queue()
        {
            Queue(true);
        }

        public void Queue(bool useThreadPool)
        {
            lock (SyncLock)
            {
                ArgHelper.AssertNotNull(Delegate, "Delegate");
                // Only a job still in None may be queued. A second call, or a call on a cancelled
                // or finished job, throws NotSupportedException.
                ArgHelper.AssertThat(this.State == JobState.None, new System.NotSupportedException());

                if (useThreadPool == true)
                    ThreadHelper.QueueJob(this);

                else
                    ThreadHelper.StartJob(this);
            }
        }

        public virtual void Invoke()
        {
            // A job cancelled before it ran is skipped silently rather than failing the state
            // check below.
            if (this.State == JobState.Cancelled)
                return;

            ArgHelper.AssertNotNull(Delegate, "Delegate");
            ArgHelper.AssertThat(this.State == JobState.None, new System.NotSupportedException());

            // Runs on the calling thread, so Invoke returns only after the delegate does.
            this.RunJob(null);
        }

        public virtual void Cancel()
        {
            lock (SyncLock)
            {
                switch (this.State)
                {
                    case JobState.Cancelled:
                    case JobState.Failed:
                    case JobState.Successful:
                        // Finished jobs keep their final state, so cancelling them has no effect.
                        break;

                    case JobState.None:
                    case JobState.Pending:
                    case JobState.InProgress:
                        {
                            if (this.State == JobState.InProgress && CurrentThread != null)
                            {
                                // A thread never interrupts itself, so a job cancelling itself
                                // only changes state. On another thread, Interrupt makes its
                                // current or next blocking wait throw ThreadInterruptedException,
                                // which RunJob treats as cancellation.
                                if (CurrentThread != Thread.CurrentThread)
                                    CurrentThread.Interrupt();
                            }

                            this.InternalState = JobState.Cancelled;
                            break;
                        }
                }
            }
        }

        public virtual void Wait()
        {
            lock (this.SyncLock)
            {
                // A wait on the job's own thread would never return, since completion happens only
                // after the delegate ends on that thread.
                if (this.CurrentThread == Thread.CurrentThread)
                    return;

                // The PulseAll in OnComplete on this same lock is what wakes waiters.
                ThreadHelper.ConditionalWait(this.SyncLock, new WaitConditionMethod(this.IsNotRunning));
            }
        }

        public virtual bool Wait(TimeSpan timeout)
        {
            bool success = false;

            lock (this.SyncLock)
            {
                if (this.CurrentThread == Thread.CurrentThread)
                {
                    success = true;
                }
                else
                {
                    success = ThreadHelper.ConditionalWait(this.SyncLock, new WaitConditionMethod(this.IsNotRunning), timeout);
                }
            }

            return success;
        }

        protected virtual bool IsNotRunning()
        {
            return (this.IsComplete);
        }

        protected internal virtual void RunJob()
        {
            this.RunJob(null);
        }

        protected internal virtual void RunJob(object notUsed)
        {
            try
            {
                lock (this.SyncLock)
                {
                    // A cancel that landed before this point wins: the state stays Cancelled and
                    // the delegate is skipped, yet Complete still fires from finally.
                    if (this.State != JobState.Cancelled)
                        this.InternalState = JobState.InProgress;

                    // Recorded under the lock so Cancel can find and interrupt this thread.
                    this.InternalThread = Thread.CurrentThread;
                }

                if (this.State != JobState.Cancelled)
                {
                    ArgHelper.AssertNotNull(this.Delegate, "Delegate");
                    this.Delegate(this.Data);
                    // Failed here means RunDelegate already recorded an error. A Cancelled state
                    // is not overwritten, because InternalState ignores writes after cancellation.
                    if (this.State != JobState.Failed)
                        this.InternalState = JobState.Successful;
                }
            }
            catch (ThreadInterruptedException)
            {
                //canceled
            }
            catch (Exception ex)
            {
                this.SetError(ex);
            }
            finally
            {
                // Fires for every outcome, including cancellation and failure, and wakes Wait
                // callers.
                this.OnComplete();
            }

            try
            {
                // Cancel may have interrupted this thread after its last blocking call, leaving an
                // interrupt pending. A short sleep absorbs it here so it does not surface in
                // whatever runs next on the thread.
                if (this.State == JobState.Cancelled)
                    Thread.Sleep(1);
            }
            catch (ThreadInterruptedException)
            {
            }
        }

        protected virtual Job CreateJob(System.Threading.ThreadStart method)
        {
            RealDelegate = method;
            return this;
        }

        protected virtual Job CreateJob(System.EventHandler method, object sender, EventArgs e)
        {
            this.RealDelegate = method;
            this.Data = new object[] { sender, e };
            return this;
        }

        protected virtual Job CreateJob(Delegate method, params object[] args)
        {
            this.RealDelegate = method;
            this.Data = args;
            return this;
        }

        protected virtual void RunThreadStart(object state)
        {
            ((ThreadStart)this.RealDelegate)();
        }

        protected virtual void RunEventHandler(object state)
        {
            object[] args = state as object[];
            EventHandler method = this.RealDelegate as System.EventHandler;
            method(args[0], args[1] as EventArgs);
        }

        protected virtual void RunDelegate(object state)
        {
            object[] args = state as object[];

            try
            {
                // DynamicInvoke wraps exceptions thrown by the target in
                // TargetInvocationException, which is handled below.
                this.ReturnValue = this.RealDelegate.DynamicInvoke(args);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                if (ex.InnerException == null)
                    throw;

                // Rethrown unwrapped so that RunJob's ThreadInterruptedException catch sees a
                // cancellation rather than an error.
                if (ex.InnerException is ThreadInterruptedException)
                    throw new ThreadInterruptedException();

                // Recorded without rethrowing, so RunJob returns normally and, finding the state
                // Failed, leaves it Failed.
                SetError(ex.InnerException);
            }
        }

        protected virtual void SetError(Exception ex)
        {
            lock (SyncLock)
            {
                this.InternalState = JobState.Failed;
                this.InternalException = ex;
            }

            // With a debugger attached, the exception is rethrown here before any Error handler
            // runs.
            ArgHelper.ThrowIfDebugging(ex);
            this.OnError();
        }

        protected internal virtual void OnQueued()
        {
            this.InternalState = JobState.Pending;
        }

        protected virtual void OnComplete()
        {
            try
            {
                EventHandler handler = this.Complete;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            finally
            {
                lock (this.SyncLock)
                {
                    // Sits in finally so waiters are still woken when a Complete handler throws.
                    System.Threading.Monitor.PulseAll(this.SyncLock);
                }
            }
        }

        protected virtual void OnError()
        {
            EventHandler handler = this.Error;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected object SyncLock { get { return _syncLock; } }

        public Thread CurrentThread
        {
            get
            {
                lock (SyncLock)
                {
                    return _currentThread;
                }
            }
        }

        protected Thread InternalThread
        {
            get { return this.CurrentThread; }
            set
            {
                lock (SyncLock)
                {
                    _currentThread = value;
                }
            }
        }

        public string Name { get { return _name; } set { _name = value; } }

        public JobState State
        {
            get
            {
                lock (SyncLock)
                {
                    return _jobState;
                }
            }
        }

        protected JobState InternalState
        {
            get { return this.State; }
            set
            {
                lock (SyncLock)
                {
                    if (_jobState == JobState.Cancelled)
                        return;

                    _jobState = value;
                }
            }
        }

        public bool IsComplete
        {
            get
            {
                JobState state = this.State;
                // None, Pending and InProgress all count as incomplete, so Wait keeps blocking in
                // any of them.
                return (state == JobState.Cancelled
                    || state == JobState.Successful
                    || state == JobState.Failed);
            }
        }

        public Delegate RealDelegate
        {
            get
            {
                // Falls back to Delegate when the job was built from a plain WaitCallback.
                return _realDelegate ?? this.Delegate;
            }
            set
            {
                // The callback can be set only once; if Delegate is already set, this throws
                // ArgumentException.
                ArgHelper.AssertThat(_delegate == null);

                if (value is WaitCallback)
                {
                    this.Delegate = value as WaitCallback;
                }
                else if (value is EventHandler)
                {
                    this.Delegate = new WaitCallback(this.RunEventHandler);
                }
                else if (value is ThreadStart)
                {
                    this.Delegate = new WaitCallback(this.RunThreadStart);
                }
                else
                {
                    // Any other delegate type is invoked by reflection, with Data as its argument
                    // array.
                    this.Delegate = new WaitCallback(this.RunDelegate);
                }

                _realDelegate = value;
            }
        }

        public WaitCallback Delegate
        {
            get { return _delegate; }
            set
            {
                ArgHelper.AssertThat(_delegate == null);
                _delegate = value;
            }
        }

        public object Data { get; set; }

        public object[] Arguments
        {
            // Null unless Data is an object array, as the EventHandler and Delegate CreateJob
            // overloads set it.
            get { return Data as object[]; }
        }

        public object ReturnValue { get; set; }

        public Exception Exception
        {
            get
            {
                lock (SyncLock)
                {
                    return _exception;
                }
            }
        }

        protected Exception InternalException
        {
            get { return this.Exception; }
            set
            {
                lock (SyncLock)
                {
                    _exception = value;
                }
            }
        }
    }
}
