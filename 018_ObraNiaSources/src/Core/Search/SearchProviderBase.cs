namespace ObraNia.Sources
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Base of the search providers of the sources: takes the input streams a source accepts,
    /// runs its search for the time range and collects the streams found.
    /// </summary>
    internal abstract class SearchProviderBase : ISearchProvider, IDisposable
    {
        private readonly StreamCollection _inputStreams = new StreamCollection();
        private StreamCollection _outputStreams = new StreamCollection();
        private volatile bool _isBusy;
        private volatile bool _cancellationPending;
        private bool _isDisposed;

        /// <summary>
        /// Gets whether a stream may be searched by this provider.
        /// </summary>
        protected virtual bool OnBeforeInputStreamAdded(IStream stream)
        {
            return stream != null;
        }

        /// <summary>
        /// Runs the search; calls <paramref name="callback"/> with the results or the error and
        /// returns true, or returns false when there is nothing to search.
        /// </summary>
        protected abstract bool OnSearch(Action<StreamCollection, Exception> callback);

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets the streams to search; only the accepted ones (see <see cref="AddInputStream"/>).
        /// </summary>
        public StreamCollection InputStreams
        {
            get { return _inputStreams; }
        }

        public StreamCollection OutputStreams
        {
            get { return _outputStreams; }
        }

        /// <summary>
        /// Gets or sets the source the streams found are given.
        /// </summary>
        public ISource OutputStreamsSource { get; set; }

        public bool IsBusy
        {
            get { return _isBusy; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        /// <summary>
        /// Gets whether the running search was asked to stop.
        /// </summary>
        protected bool CancellationPending
        {
            get { return _cancellationPending; }
        }

        /// <summary>
        /// Adds a stream to search if this provider accepts it; returns whether it did.
        /// </summary>
        internal bool AddInputStream(IStream stream)
        {
            if (_inputStreams.Contains(stream) || !OnBeforeInputStreamAdded(stream))
                return false;
            _inputStreams.Add(stream);
            return true;
        }

        /// <summary>
        /// Searches on the calling thread and raises <see cref="SearchCompleted"/> at the end.
        /// </summary>
        public void Search()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (_isBusy)
                throw new InvalidOperationException("A search is already running.");

            _isBusy = true;
            _cancellationPending = false;

            StreamCollection results = null;
            Exception error = null;
            try
            {
                bool searched = OnSearch((found, e) =>
                {
                    results = found;
                    error = e;
                });
                if (!searched)
                    results = new StreamCollection();
            }
            catch (Exception e)
            {
                error = e;
            }

            _outputStreams = results ?? new StreamCollection();
            bool cancelled = _cancellationPending;
            _isBusy = false;

            AsyncCompletedEventHandler handler = SearchCompleted;
            if (handler != null)
                handler(this, new AsyncCompletedEventArgs(error, cancelled, null));
        }

        public void SearchCancel()
        {
            if (_isBusy)
                _cancellationPending = true;
        }

        /// <summary>
        /// Reports the progress of the running search, in percent.
        /// </summary>
        protected void PostSearchProgressChanged(int progress)
        {
            ProgressChangedEventHandler handler = SearchProgressChanged;
            if (handler != null)
                handler(this, new ProgressChangedEventArgs(progress, null));
        }

        public event AsyncCompletedEventHandler SearchCompleted;
        public event ProgressChangedEventHandler SearchProgressChanged;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            _isDisposed = true;
        }
    }
}
