namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// A search of recorded video: the input streams (live streams of one or more sources) are
    /// searched for a time range by each source's search provider, and the streams found are
    /// the output streams of this source, which plays them together.
    /// </summary>
    public class Search : SeekableSource, ISearch
    {
        /// <summary>
        /// Shared by every Search; the Interlocked increment gives each search its own id even when
        /// searches are created on several threads, the first being 1.
        /// </summary>
        private static int _lastSearchId;

        private readonly int _searchId;
        private readonly StreamCollection _inputStreams = new StreamCollection();
        /// <summary>
        /// Not readonly: each completed run swaps in a whole new collection, so readers see either
        /// the previous results or the new ones, never a half-filled set.
        /// </summary>
        private StreamCollection _outputStreams = new StreamCollection();
        private readonly List<ISearchProvider> _providers = new List<ISearchProvider>();
        private volatile bool _isBusy;
        private volatile bool _cancel;
        private DateTime _timeStart;
        private DateTime _timeEnd;
#pragma warning disable 618
        private SearchType _searchType = SearchType.Time;
#pragma warning restore 618

        public Search()
            : base()
        {
            _searchId = Interlocked.Increment(ref _lastSearchId);
            Name = "Search " + _searchId;
        }

        public override SourceType Type
        {
            get { return SourceType.Search; }
        }

        /// <summary>
        /// Gets the streams found.
        /// </summary>
        public override StreamCollection Streams
        {
            get { return OutputStreams; }
        }

        internal bool IsDisposedSearch
        {
            get { return IsDisposed; }
        }

        public int SearchId
        {
            get { return _searchId; }
        }

        public DateTime TimeStart
        {
            get { return _timeStart; }
            set { _timeStart = value; }
        }

        public DateTime TimeEnd
        {
            get { return _timeEnd; }
            set { _timeEnd = value; }
        }

        /// <summary>
        /// Gets or sets whether the time range is moved by each source's clock offset (its
        /// current UTC time against this computer's).
        /// </summary>
        public bool ApplySourceTimeOffset { get; set; }

        public StreamCollection InputStreams
        {
            get { return _inputStreams; }
        }

        public StreamCollection OutputStreams
        {
            get { return _outputStreams; }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
        }

        [Obsolete("SearchType is obselete. Instead use the ISeekableSource.IncludedSamples property")]
        public SearchType SearchType
        {
            get { return _searchType; }
            set { _searchType = value; }
        }

        /// <summary>
        /// A new search, not yet performed, of the same input streams, time range and options: it
        /// can be edited and run while this one keeps its results.
        /// </summary>
        public Search Clone()
        {
            Search clone = new Search();
            clone._inputStreams.AddRange(_inputStreams);
            clone._timeStart = _timeStart;
            clone._timeEnd = _timeEnd;
            clone._searchType = _searchType;
            clone.ApplySourceTimeOffset = ApplySourceTimeOffset;
            return clone;
        }

        /// <summary>
        /// Searches every input stream through its source's provider and waits for the results.
        /// </summary>
        public void PerformSearch()
        {
            RaiseExceptionIfNecessary();
            if (_isBusy)
                throw new InvalidOperationException("A search is already running.");
            // Equal start and end times pass; only an inverted range is refused.
            if (_timeEnd < _timeStart)
                throw new ArgumentOutOfRangeException("TimeEnd", "The search ends before it starts.");

            _isBusy = true;
            _cancel = false;
            try
            {
                Exception error;
                // Provider errors come back through the out value so every source is still
                // searched; the first error is thrown only after the run ends.
                RunSearch(out error);
                if (error != null)
                    throw error;
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// Searches on a worker thread; <see cref="SearchCompleted"/> tells the end.
        /// </summary>
        public void PerformSearchAsync()
        {
            RaiseExceptionIfNecessary();
            if (_isBusy)
                throw new InvalidOperationException("A search is already running.");

            _isBusy = true;
            _cancel = false;
            // Busy is cleared before SearchCompleted is raised, so a handler may start the next
            // search at once.
            ThreadPool.QueueUserWorkItem(state =>
            {
                Exception error = null;
                try
                {
                    RunSearch(out error);
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    _isBusy = false;
                }

                AsyncCompletedEventHandler handler = SearchCompleted;
                if (handler != null)
                    handler(this, new AsyncCompletedEventArgs(error, _cancel, null));
            });
        }

        public void PerformSearchAsyncCancel()
        {
            _cancel = true;
            // The lock guards the list against RunSearch adding providers on another thread while
            // they are being cancelled.
            lock (_providers)
            {
                foreach (ISearchProvider provider in _providers)
                    provider.SearchCancel();
            }
        }

        private void RunSearch(out Exception error)
        {
            error = null;
            // Providers from the previous run are disposed first; their output streams were
            // already copied into the earlier results.
            DisposeProviders();

            StreamCollection results = new StreamCollection();
            // Streams with no source are skipped, and the rest are grouped so each source gets one
            // provider for all its streams.
            IDictionary<ISource, StreamCollection> bySource = new StreamCollection(_inputStreams.FindAll(s => s.Source != null)).HashBySource();
            int done = 0;

            foreach (KeyValuePair<ISource, StreamCollection> pair in bySource)
            {
                if (_cancel)
                    break;

                ISearchableSource source = pair.Key as ISearchableSource;
                ISearchProvider provider = source != null ? source.CreateSearchProvider() as ISearchProvider : null;
                // A source that is not searchable or gives no provider adds nothing to the results
                // and is not counted in done.
                if (provider == null)
                    continue;

                lock (_providers)
                    _providers.Add(provider);

                // Example: a source clock 30 s ahead of this computer shifts the provider's range
                // 30 s later than TimeStart and TimeEnd.
                TimeSpan offset = ApplySourceTimeOffset ? source.CurrentUtcTime - DateTime.UtcNow : TimeSpan.Zero;
                provider.StartTime = _timeStart + offset;
                provider.EndTime = _timeEnd + offset;
                provider.OutputStreamsSource = this;

                SearchProviderBase providerBase = provider as SearchProviderBase;
                foreach (IStream stream in pair.Value)
                {
                    if (providerBase != null)
                        providerBase.AddInputStream(stream);
                    else
                        provider.InputStreams.Add(stream);
                }

                // A copy of done for the lambda. Progress is spread over the sources: with 4
                // sources, provider 1 at 50 % reports (100 + 50) / 4 = 37.
                int providerIndex = done;
                Exception providerError = null;
                ProgressChangedEventHandler progress = (sender, e) =>
                    OnSearchProgressChanged((providerIndex * 100 + e.ProgressPercentage) / bySource.Count);
                AsyncCompletedEventHandler completed = (sender, e) => providerError = e.Error;
                provider.SearchProgressChanged += progress;
                provider.SearchCompleted += completed;
                try
                {
                    // Search is expected to return only when the provider is done; the handlers
                    // are removed even if it throws, so a reused provider never reports into this
                    // run.
                    provider.Search();
                }
                finally
                {
                    provider.SearchProgressChanged -= progress;
                    provider.SearchCompleted -= completed;
                }

                // Only the first provider error is kept; later ones are dropped.
                if (providerError != null && error == null)
                    error = providerError;

                foreach (IStream stream in provider.OutputStreams)
                {
                    // Found streams without a source are given this search, so they play through
                    // its player.
                    if (stream.Source == null)
                        stream.Source = this;
                    results.Add(stream);
                }
                done++;
            }

            // Replaced even after a cancel, so the output holds what the sources searched so far
            // had found.
            _outputStreams = results;
            OnSearchProgressChanged(100);
        }

        private void OnSearchProgressChanged(int progress)
        {
            ProgressChangedEventHandler handler = SearchProgressChanged;
            if (handler != null)
                handler(this, new ProgressChangedEventArgs(Math.Min(100, progress), null));
        }

        private void DisposeProviders()
        {
            lock (_providers)
            {
                foreach (ISearchProvider provider in _providers)
                {
                    IDisposable disposable = provider as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
                _providers.Clear();
            }
        }

        public event AsyncCompletedEventHandler SearchCompleted;
        public event ProgressChangedEventHandler SearchProgressChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancel first so a running provider stops before it is disposed.
                PerformSearchAsyncCancel();
                DisposeProviders();
            }
            base.Dispose(disposing);
        }
    }
}
