namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using DSGraphSupport;
    using IntegralBaseSampleProvider;

    /// <summary>
    /// The playback clock for recorded streams that carry no timing of their own. It keeps one
    /// position on the timeline of all its streams (from the earliest start to the latest end)
    /// and moves it with the wall clock at the play rate; each stream's provider is wrapped in a
    /// <see cref="StreamingSampleProvider"/> that hands on only the samples the clock has reached,
    /// and the clock's play, pause and seeks are passed on to its transport.
    /// </summary>
    internal sealed class SyncManager : IDisposable
    {
        /// <summary>
        /// One step of <see cref="SampleAdvance"/>: a frame at 30 frames a second.
        /// </summary>
        internal static readonly TimeSpan SampleStep = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 30);

        private readonly object _lock = new object();
        private readonly List<StreamRenderInfo> _streams = new List<StreamRenderInfo>();
        private readonly Stopwatch _watch = Stopwatch.StartNew();
        private Timer _endTimer;
        private TimeSpan _anchorPosition;
        private TimeSpan _anchorWatch;
        private double _rate = 1.0;
        private bool _isRunning;
        private bool _isClockEnabled = true;
        private TimeSpan? _stopPosition;
        private int _seekCount;
        private bool _disposed;

        public SyncManager()
        {
            IsSynchronized = true;
            _endTimer = new Timer(OnEndTimer, null, Timeout.Infinite, Timeout.Infinite);
        }

        #region Streams

        /// <summary>
        /// Adds a stream to the clock and wraps its provider.
        /// </summary>
        public DSGSReturnCodes Add(StreamRenderInfo sri)
        {
            if (sri == null)
                return DSGSReturnCodes.DSGSInvalidParameter;

            lock (_lock)
            {
                if (_streams.Contains(sri))
                    return DSGSReturnCodes.DSGSError;

                TimeSpan position = CurrentPositionCore();
                DateTime oldStart = TimeStart;

                if (sri.Provider != null && !(sri.Provider is StreamingSampleProvider))
                    sri.Provider = new StreamingSampleProvider(sri.Provider, this);

                _streams.Add(sri);

                // The absolute time shown stays the same when an earlier stream moves the start.
                if (oldStart != DateTime.MinValue)
                    SetPositionCore(position + (oldStart - TimeStart));

                // A provider that plays as it is told joins the clock where it stands.
                ISimpleTransport transport = sri.Provider as ISimpleTransport;
                if (transport != null)
                {
                    transport.SetPosition(ToFileTime(CurrentPositionCore()), 1);
                    if (_isRunning)
                        transport.Play(_rate);
                }
            }

            return DSGSReturnCodes.DSGSNoError;
        }

        /// <summary>
        /// Removes a stream from the clock and gives it back its own provider.
        /// </summary>
        public DSGSReturnCodes Remove(StreamRenderInfo sri)
        {
            if (sri == null)
                return DSGSReturnCodes.DSGSInvalidParameter;

            lock (_lock)
            {
                if (!_streams.Remove(sri))
                    return DSGSReturnCodes.DSGSError;

                StreamingSampleProvider provider = sri.Provider as StreamingSampleProvider;
                if (provider != null && provider.SyncControl.Manager == this)
                    sri.Provider = provider.SyncControl.LowerProvider;
            }

            return DSGSReturnCodes.DSGSNoError;
        }

        /// <summary>
        /// Gets the earliest start of the streams (MinValue with none).
        /// </summary>
        public DateTime TimeStart
        {
            get
            {
                lock (_lock)
                {
                    DateTime start = DateTime.MaxValue;
                    foreach (StreamRenderInfo sri in _streams)
                    {
                        ISeekableStream stream = sri.Stream as ISeekableStream;
                        if (stream != null && stream.TimeStart < start)
                            start = stream.TimeStart;
                    }
                    return start == DateTime.MaxValue ? DateTime.MinValue : start;
                }
            }
        }

        /// <summary>
        /// Gets the latest end of the streams (MinValue with none).
        /// </summary>
        public DateTime TimeEnd
        {
            get
            {
                lock (_lock)
                {
                    DateTime end = DateTime.MinValue;
                    foreach (StreamRenderInfo sri in _streams)
                    {
                        ISeekableStream stream = sri.Stream as ISeekableStream;
                        if (stream != null && stream.TimeEnd > end)
                            end = stream.TimeEnd;
                    }
                    return end;
                }
            }
        }

        #endregion

        #region Clock

        public TimeSpan Duration
        {
            get
            {
                DateTime start = TimeStart;
                DateTime end = TimeEnd;
                return end > start ? end - start : TimeSpan.Zero;
            }
        }

        public TimeSpan CurrentPosition
        {
            get { lock (_lock) return CurrentPositionCore(); }
            set { lock (_lock) Seek(value); }
        }

        /// <summary>
        /// Gets how many times the position was moved other than by playing; a stream's provider
        /// finds its place again when this changes.
        /// </summary>
        internal int SeekCount
        {
            get { lock (_lock) return _seekCount; }
        }

        public DateTime AbsolutePosition
        {
            get { return ConvertAdjustedTimeToAbsoluteTime(CurrentPosition); }
        }

        /// <summary>
        /// Gets the position as a UTC file time, as the providers stamp their samples.
        /// </summary>
        internal long PositionFileTime
        {
            get { lock (_lock) return ToFileTime(CurrentPositionCore()); }
        }

        public double Rate
        {
            get { lock (_lock) return _rate; }
        }

        public bool IsRunning
        {
            get { lock (_lock) { CurrentPositionCore(); return _isRunning; } }
        }

        /// <summary>
        /// Gets or sets whether the position follows the wall clock; while false (an export) the
        /// position stands and every sample is handed on.
        /// </summary>
        public bool IsClockEnabled
        {
            get { lock (_lock) return _isClockEnabled; }
            set
            {
                lock (_lock)
                {
                    TimeSpan position = CurrentPositionCore();
                    _isClockEnabled = value;
                    SetPositionCore(position);
                }
            }
        }

        public bool IsExporting { get; set; }
        public bool IsSynchronized { get; set; }
        public bool SkipFramePlayback { get; set; }
        public bool EnableScrunchMode { get; set; }

        /// <summary>
        /// Sets a position at which forward playback ends; a running clock looks again when it is
        /// reached.
        /// </summary>
        public TimeSpan StopPosition
        {
            set
            {
                lock (_lock)
                {
                    TimeSpan position = CurrentPositionCore();
                    _stopPosition = value;
                    SetPositionCore(position);
                }
            }
        }

        public TimeSpan ConvertAbsoluteTimeToAdjustedTime(DateTime absTime)
        {
            return absTime - TimeStart;
        }

        public DateTime ConvertAdjustedTimeToAbsoluteTime(TimeSpan adjustedTime)
        {
            DateTime start = TimeStart;
            if (start == DateTime.MinValue)
                return DateTime.MinValue;
            return start + adjustedTime;
        }

        public TransportReturnCodes Play(double rate)
        {
            if (rate == 0 || double.IsNaN(rate) || double.IsInfinity(rate))
                return TransportReturnCodes.Error;

            lock (_lock)
            {
                TimeSpan position = CurrentPositionCore();
                _rate = rate;
                _isRunning = true;
                SetPositionCore(position);
                Tell(t => t.Play(rate));
            }
            return TransportReturnCodes.NoError;
        }

        public TransportReturnCodes Pause()
        {
            lock (_lock)
            {
                TimeSpan position = CurrentPositionCore();
                _isRunning = false;
                SetPositionCore(position);
                Tell(t => t.Pause());
            }
            return TransportReturnCodes.NoError;
        }

        public TransportReturnCodes Stop()
        {
            lock (_lock)
            {
                _isRunning = false;
                _rate = 1.0;
                Seek(TimeSpan.Zero);
            }
            return TransportReturnCodes.NoError;
        }

        public TransportReturnCodes PlayReverse()
        {
            return Play(-1.0);
        }

        /// <summary>
        /// Doubles a forward rate; from a stand or reverse play starts at 2.
        /// </summary>
        public TransportReturnCodes PlayFastForward()
        {
            double rate = Rate;
            return Play(rate <= 0 || !IsRunning ? 2.0 : rate * 2);
        }

        /// <summary>
        /// Doubles a reverse rate; from a stand or forward play starts at -2.
        /// </summary>
        public TransportReturnCodes PlayFastReverse()
        {
            double rate = Rate;
            return Play(rate >= 0 || !IsRunning ? -2.0 : rate * 2);
        }

        public TransportReturnCodes PlayBOF()
        {
            lock (_lock) Seek(TimeSpan.Zero);
            return TransportReturnCodes.NoError;
        }

        public TransportReturnCodes PlayEOF()
        {
            lock (_lock) Seek(Duration);
            return TransportReturnCodes.NoError;
        }

        /// <summary>
        /// Pauses and moves one frame forward or back.
        /// </summary>
        public TransportReturnCodes SampleAdvance(bool forward)
        {
            lock (_lock)
            {
                TimeSpan position = CurrentPositionCore();
                _isRunning = false;
                Seek(forward ? position + SampleStep : position - SampleStep);
            }
            return TransportReturnCodes.NoError;
        }

        public TransportReturnCodes SetCurrentPositionFinal(TimeSpan currentPosition)
        {
            if (currentPosition < TimeSpan.Zero || currentPosition > Duration)
                return TransportReturnCodes.Error;

            CurrentPosition = currentPosition;
            return TransportReturnCodes.NoError;
        }

        /// <summary>
        /// Gets whether a sample stamped <paramref name="sampleTime"/> (a UTC file time, as the
        /// providers stamp their samples) is due: always while the clock does not run the show,
        /// else once the position has reached it.
        /// </summary>
        public bool IsSampleDue(long sampleTime)
        {
            if (!IsSynchronized || !IsClockEnabled || IsExporting)
                return true;

            return HasReached(sampleTime);
        }

        /// <summary>
        /// Gets whether the position has reached the UTC file time <paramref name="sampleTime"/>
        /// in the direction of play.
        /// </summary>
        internal bool HasReached(long sampleTime)
        {
            lock (_lock)
            {
                long position = ToFileTime(CurrentPositionCore());
                return _rate >= 0 ? sampleTime <= position : sampleTime >= position;
            }
        }

        /// <summary>
        /// With EnableScrunchMode, a running clock does not wait through a gap in which no stream
        /// has a sample: it moves on to the first sample ahead in the direction of play.
        /// </summary>
        internal void Scrunch()
        {
            lock (_lock)
            {
                if (!EnableScrunchMode || !_isRunning || !_isClockEnabled || IsExporting)
                    return;

                bool forward = _rate > 0;
                long position = ToFileTime(CurrentPositionCore());
                long? ahead = null;
                foreach (StreamRenderInfo sri in _streams)
                {
                    StreamingSampleProvider provider = sri.Provider as StreamingSampleProvider;
                    long? next = provider != null ? provider.NextSampleTime(forward) : null;
                    if (!next.HasValue)
                        continue;
                    if (forward ? next.Value <= position : next.Value >= position)
                        return;
                    if (!ahead.HasValue || (forward ? next.Value < ahead.Value : next.Value > ahead.Value))
                        ahead = next;
                }

                if (ahead.HasValue)
                    SetPositionCore(TimeSpan.FromTicks(ahead.Value - ToFileTime(TimeSpan.Zero)));
            }
        }

        public event EventHandler PlaybackComplete;

        private long ToFileTime(TimeSpan adjustedTime)
        {
            DateTime start = TimeStart;
            return start == DateTime.MinValue ? 0 : (start + adjustedTime).ToFileTimeUtc();
        }

        private TimeSpan CurrentPositionCore()
        {
            TimeSpan position = _anchorPosition;
            if (_isRunning && _isClockEnabled)
            {
                TimeSpan elapsed = _watch.Elapsed - _anchorWatch;
                position += TimeSpan.FromTicks((long)(elapsed.Ticks * _rate));
            }

            TimeSpan end = EndPosition;

            if (_isRunning && ((_rate > 0 && position >= end) || (_rate < 0 && position <= TimeSpan.Zero)))
            {
                // The end (or the start in reverse) is reached: the clock stops there.
                position = _rate > 0 ? end : TimeSpan.Zero;
                _isRunning = false;
                _anchorPosition = position;
                _anchorWatch = _watch.Elapsed;
                ThreadPool.QueueUserWorkItem(state => RaisePlaybackComplete());
            }

            return Clamp(position);
        }

        /// <summary>
        /// Gets where forward play ends: the stop position when it comes before the end.
        /// </summary>
        private TimeSpan EndPosition
        {
            get
            {
                TimeSpan end = Duration;
                return _stopPosition.HasValue && _stopPosition.Value < end && _rate > 0 ? _stopPosition.Value : end;
            }
        }

        private void Seek(TimeSpan position)
        {
            _seekCount++;
            SetPositionCore(position);
            Tell(t => t.SetPosition(ToFileTime(_anchorPosition), 1));
        }

        /// <summary>
        /// Passes a transport command on to each stream's provider: a DX search or Endura provider
        /// reads nothing until it is told to play, pause or move.
        /// </summary>
        private void Tell(Func<ISimpleTransport, DSGSReturnCodes> command)
        {
            foreach (StreamRenderInfo sri in _streams)
            {
                ISimpleTransport transport = sri.Provider as ISimpleTransport;
                if (transport != null)
                    command(transport);
            }
        }

        private void SetPositionCore(TimeSpan position)
        {
            _anchorPosition = Clamp(position);
            _anchorWatch = _watch.Elapsed;

            if (_disposed)
                return;

            // While running, a timer looks again when the end should be reached.
            if (_isRunning && _isClockEnabled)
            {
                TimeSpan end = _rate > 0 ? EndPosition - _anchorPosition : _anchorPosition;
                long due = (long)Math.Max(0, end.TotalMilliseconds / Math.Abs(_rate)) + 1;
                _endTimer.Change(Math.Min(due, int.MaxValue - 1), Timeout.Infinite);
            }
            else
            {
                _endTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private TimeSpan Clamp(TimeSpan position)
        {
            if (position < TimeSpan.Zero)
                return TimeSpan.Zero;
            TimeSpan duration = Duration;
            return position > duration ? duration : position;
        }

        private void OnEndTimer(object state)
        {
            lock (_lock)
            {
                if (_disposed)
                    return;
                TimeSpan position = CurrentPositionCore();
                if (_isRunning)
                    SetPositionCore(position);
            }
        }

        private void RaisePlaybackComplete()
        {
            EventHandler handler = PlaybackComplete;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        public void Dispose()
        {
            lock (_lock)
            {
                if (_disposed)
                    return;
                _disposed = true;
                _isRunning = false;

                foreach (StreamRenderInfo sri in _streams)
                {
                    StreamingSampleProvider provider = sri.Provider as StreamingSampleProvider;
                    if (provider != null && provider.SyncControl.Manager == this)
                        sri.Provider = provider.SyncControl.LowerProvider;
                }
                _streams.Clear();
                _endTimer.Dispose();
            }
        }
    }
}
