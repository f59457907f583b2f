/*
 * Runs a time-range search over recorded RView camera and audio streams, using a private clone of
 * the recorder's connection. Input streams are limited to those of the recorder given at
 * construction. OnSearch clones the connection once and runs the search synchronously, with
 * ProgressCallback reporting progress and reading cancellation, then hands the result collection
 * to the caller's callback. The _isSearching flag, guarded by lock(this), stops Dispose from
 * closing the connection during a search, and the search's finally block repeats the disposal once
 * the search ends.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ObraNia.Sources
{
    sealed class RViewSearchProvider : SearchProviderBase
    {
        RViewSource _originalRecorder;
        RViewConnection _connection;
        bool _isSearching;

        public RViewSearchProvider(RViewSource orginalRecorder)
        {
            if (orginalRecorder == null)
            {
                throw new ArgumentNullException("originalRecorder");
            }

            _originalRecorder = orginalRecorder;
        }

        /// <summary>
        /// True only for camera or audio streams whose Source equals the recorder passed to the
        /// constructor.
        /// </summary>
        protected override bool OnBeforeInputStreamAdded(IStream stream)
        {
            // we only take RViewCamera and Audio streams
            return (stream is RViewCamera || stream is RViewAudioChannel)
                // and only if they are part of our recorder
                && object.Equals(stream.Source, _originalRecorder);
        }

        protected override bool OnSearch(Action<StreamCollection, Exception> callback)
        {
            // Dispose sets the recorder to null, so a search after disposal returns false here.
            if (_originalRecorder == null)
            {
                return false;
            }

            if (InputStreams.Count == 0)
            {
                return false;
            }

            try
            {
                // IsDisposed is checked and the flag is set under the same lock Dispose takes, so
                // either Dispose ran first and the search returns false, or Dispose sees the flag
                // and leaves the connection open.
                lock (this)
                {
                    if (this.IsDisposed)
                    {
                        return false;
                    }

                    _isSearching = true;
                }

                if (_connection == null)
                {
                    // The clone is kept and reused by later searches on this provider.
                    _connection = _originalRecorder.CloneConnection();
                }

                var results = new StreamCollection();
                // If no connection could be cloned, the callback still receives an empty
                // collection and the method returns true.
                if (_connection != null)
                {
                    _connection.PerformSearch(
                        this.StartTime, this.EndTime,
                        this.InputStreams,
                        // filled in by PerformSearch
                        results,
                        // callback allows canceling and performing a progress update
                        this.ProgressCallback);
                }

                PostSearchProgressChanged(100);

                // Reached only when PerformSearch returns normally; an exception from it leaves
                // the method after the finally block, and the callback is not called.
                callback(results, null);

                return true;
            }
            finally
            {
                lock (this)
                {
                    _isSearching = false;
                    // A Dispose that came during the search skipped the connection, so calling it
                    // again now releases it.
                    if (this.IsDisposed)
                    {
                        this.Dispose(true);
                    }
                }
            }
        }

        void ProgressCallback(StreamCollection results, int progress, out bool cancel)
        {
            // cancel is refreshed on every progress report, so the search can stop at the first
            // report after cancellation is requested.
            cancel = this.CancellationPending;
            if (!IsDisposed)
            {
                PostSearchProgressChanged(progress);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed",
            MessageId = "_connection", Justification = "Disposed via Dispose, but the analyzer doesn't grok it.")]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                lock (this)
                {
                    // While a search is running the connection stays open; OnSearch's finally
                    // block disposes again once the search ends.
                    if (!_isSearching)
                    {
                        if (_connection != null)
                        {
                            _connection.Dispose();
                            _connection = null;
                        }
                    }
                }

                _originalRecorder = null;
            }
        }
    }
}
