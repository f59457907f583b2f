namespace ObraNia.Sources
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;

    /// <summary>
    /// Represents a common base implementation for the polling based stream players.
    /// </summary>
    /// <remarks>
    /// Regardless of synchronization information included in the Zenvito Streaming SDK, not all transport channels are
    /// designed to support a specific timing (time stamp) feature.
    /// Examples of such channels is the .NET Remoting IPC channel and the Ethernet based UDP and TCP channels.
    /// </remarks>
    internal abstract class PollingDataProvider : IInternalStreamPlayer, IDisposable
    {
        /// <summary>
        /// Set by Render and cleared by Dispose; null before Render and after Unrender, so every
        /// accessor that reads it must handle null.
        /// </summary>
        private IStreamRenderInfo _info;
        private Timer _poller;
        private TimeSpan _interval;
        private bool _enabled;
        private int elapsedTickCount;

        /// <summary>
        /// Floor for the polling period; the Interval setter clamps anything shorter, including
        /// zero and negative spans, up to this value.
        /// </summary>
        private static readonly TimeSpan _minInterval = TimeSpan.FromMilliseconds(200);

        /// <summary>
        /// Called when the polling thread elapses.
        /// </summary>
        protected abstract void PollingTimerTick();

        #region .ctor

        /// <summary>
        /// The channel argument is only checked for null; the channel actually polled is taken
        /// later from the render info passed to Render.
        /// </summary>
        protected PollingDataProvider(IDataChannel channel, RenderParameter parameter)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            this._interval = TimeSpan.FromMilliseconds(200); // prime the interval

            // The timer is created stopped; polling begins only when Start sets Enabled to true.
            this._poller = new Timer(new TimerCallback(Poller_Elapsed), null,
                TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1)); // created idle.
        }
        #endregion

        #region IInternalStreamPlayer Interface

        /// <summary>
        /// Prepares the player to render the specified info.
        /// </summary>
        /// <param name="info"></param>
        public void Render(IStreamRenderInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this._info = info;

            object value;

            // The frequency may arrive as a TimeSpan or as a boxed int of milliseconds; any other
            // boxed type fails the cast and the current interval is kept.
            if (RenderParameter.TryGetValue("DATA_POLLINGFREQUENCY", out value, info.RenderParameters))
            {
                if (value is TimeSpan)
                {
                    // A new interval is stored only; the running timer keeps its old period until
                    // Enabled changes from false to true.
                    this.Interval = (TimeSpan)value;
                }
                else
                {
                    try
                    {
                        this.Interval = TimeSpan.FromMilliseconds((int)value);
                    }
                    catch (InvalidCastException) { }
                }
            }

            this.OnRender(info);

            // Throws InvalidCastException if the info is not a StreamRenderInfo, after OnRender
            // has already run.
            StreamRenderInfo _info = (StreamRenderInfo)info;
            _info.IsRendered = true;
        }

        /// <summary>
        /// Prepares the player to no longer render the specified info.
        /// </summary>
        /// <param name="info"></param>
        public void Unrender(IStreamRenderInfo info)
        {
            this.OnUnrender(info);
            // Disposing here means the player cannot be rendered again: the timer is gone and
            // Start will no longer resume polling.
            this.Dispose();

            StreamRenderInfo _info = (StreamRenderInfo)info;
            _info.IsRendered = false;
        }

        /// <summary>
        /// Instructs the player to start producing audio/video.
        /// </summary>
        public void Start()
        {
            this.Enabled = true;
        }

        /// <summary>
        /// Instructs the player to stop producing audio/video.
        /// </summary>
        public void Stop()
        {
            this.Enabled = false;
        }

        #endregion

        /// <summary>
        /// Gets the current position in time.
        /// </summary>
        /// <returns></returns>
        public DateTime AbsolutePosition
        {
            get
            {
                // Polling channels carry no timestamps, so the position is always the current UTC
                // wall clock.
                return DateTime.UtcNow;
            }
        }

        #region Protected Members

        /// <summary>
        /// Gets the current render info object.
        /// </summary>
        protected IStreamRenderInfo RenderInfo
        {
            get
            {
                return this._info;
            }
        }

        /// <summary>
        /// Gets the data channel for this implementation.
        /// </summary>
        protected IDataChannel DataChannel
        {
            get
            {
                if (this._info == null)
                {
                    return null;
                }

                return this._info.Stream as IDataChannel;
            }
        }

        /// <summary>
        /// Gets the IntPtr flavored render destination object.
        /// </summary>
        protected object RenderDestination
        {
            get
            {

                if (this._info != null)
                {
                    // An overlay, when present, takes precedence over the plain render
                    // destination.
                    if (this._info.VideoOverlay != null)
                    {
                        return this._info.VideoOverlay;
                    }

                    return this._info.RenderDestination;
                }

                return null;
            }
        }

        protected TimeSpan Interval
        {
            get
            {
                return this._interval;
            }
            set
            {
                if (value < _minInterval)
                {
                    this._interval = _minInterval;
                }
                else
                {
                    this._interval = value;
                }
            }
        }

        protected bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                // Change is only called on a real transition, so repeated Start or Stop calls do
                // not reset the timer phase.
                if (this.Enabled != value)
                {
                    this._enabled = value;

                    Timer poller = this._poller;

                    if (poller != null)
                    {
                        if (this.Enabled)
                        {
                            // Both due time and period equal the interval, so the first tick after
                            // Start comes one full interval later.
                            poller.Change((long)this.Interval.TotalMilliseconds, (long)this.Interval.TotalMilliseconds);
                        }
                        else
                        {
                            // -1 for both values stops the timer without disposing it, so Start
                            // can resume it.
                            poller.Change(-1, -1);
                        }
                    }
                }
            }
        }
        #endregion

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Poller_Elapsed(object state)
        {
            // Read into a local so a concurrent Dispose nulling the field cannot cause a null
            // dereference here.
            Timer poller = this._poller;

            if (poller == null)
                return;

            // Re-entrancy guard: if the previous tick is still running when the timer fires again,
            // this callback returns and the tick is skipped rather than queued.
            if (Interlocked.Increment(ref this.elapsedTickCount) != 1)
                return;

            try
            {
                // Exceptions are traced and swallowed so one failing poll does not end the
                // thread-pool callback with an unhandled exception.
                this.PollingTimerTick();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            // Reset only after the tick finishes; an exception inside PollingTimerTick is caught
            // above, so the counter is always cleared.
            Interlocked.Exchange(ref this.elapsedTickCount, 0);
        }

        #region Virtual Members
        protected virtual void OnRender(IStreamRenderInfo info) { }
        protected virtual void OnUnrender(IStreamRenderInfo info) { }
        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Releases any unmanaged resource(s) associated with this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all unmanaged resources.  Releases all managed resources if the method was called explicitly.
        /// </summary>
        /// <param name="disposing">When <see langword="true"/>, instructs the class to free all managed resources allocated within this wrapper; otherwise only unmanaged resources are freed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path does nothing; only an explicit Dispose releases the timer and
            // render info.
            if (disposing)
            {
                if (this._poller != null)
                {
                    this._poller.Dispose();
                    this._poller = null;
                }

                this._info = null;
                this._enabled = false;
            }
        }

        #endregion
    }
}
