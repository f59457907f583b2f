namespace ObraNia.Sources
{
    using System;
    using System.Threading;

    /// <summary>
    /// Plays a tour: shows each item for its dwell time, then the next, round and round, until
    /// stopped. The change of item is told on the synchronization context that started the tour
    /// (the UI thread in the client).
    /// </summary>
    public class TourManager : IDisposable
    {
        private readonly object _lock = new object();
        private Timer _timer;
        private SynchronizationContext _context;
        private int _index = -1;
        private bool _running;
        private bool _disposed;

        public TourManager()
        {
        }

        public TourManager(Tour tour)
        {
            Tour = tour;
        }

        /// <summary>
        /// Gets or sets the tour played.
        /// </summary>
        public Tour Tour { get; protected set; }

        /// <summary>
        /// Gets the item on screen (null before the tour has started).
        /// </summary>
        public TourItem CurrentItem { get; private set; }

        /// <summary>
        /// Gets whether the tour stands still (stopped or not yet started).
        /// </summary>
        public bool IsPaused
        {
            get { lock (_lock) return !_running; }
        }

        /// <summary>
        /// Starts (or resumes) the tour: the next item is shown at once.
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);
                if (_running)
                    return;
                if (Tour == null || Tour.Items.Count == 0)
                    throw new InvalidOperationException("The tour has no items.");

                _running = true;
                _context = SynchronizationContext.Current;
                if (_timer == null)
                    _timer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
            }
            Advance();
        }

        /// <summary>
        /// Stops the tour on the item shown.
        /// </summary>
        public void Stop()
        {
            lock (_lock)
            {
                _running = false;
                if (_timer != null)
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void OnTimer(object state)
        {
            SynchronizationContext context;
            lock (_lock)
            {
                if (!_running)
                    return;
                context = _context;
            }

            if (context != null)
                context.Post(s => Advance(), null);
            else
                Advance();
        }

        private void Advance()
        {
            TourItem item;
            lock (_lock)
            {
                if (!_running || Tour == null || Tour.Items.Count == 0)
                    return;

                _index = (_index + 1) % Tour.Items.Count;
                item = Tour.Items[_index];
                CurrentItem = item;
            }

            OnCurrentItemChanged();

            lock (_lock)
            {
                if (_running && _timer != null)
                {
                    long dwell = (long)Math.Max(1, item.DwellTime.TotalMilliseconds);
                    _timer.Change(Math.Min(dwell, int.MaxValue - 1), Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Called when the next item is shown; raises <see cref="CurrentItemChanged"/>.
        /// </summary>
        protected virtual void OnCurrentItemChanged()
        {
            EventHandler handler = CurrentItemChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public event EventHandler CurrentItemChanged;

        public void Dispose()
        {
            OnDispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnDispose(bool disposing)
        {
            lock (_lock)
            {
                _running = false;
                _disposed = true;
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }
    }
}
