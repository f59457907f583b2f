/*
 * Runs time-range searches over one archive for the base search-provider framework. Input streams
 * are filtered so that only first-generation, numbered streams of that archive are accepted.
 * OnSearch then has the archive build seekable copies and tags each copy with this provider. A
 * copy's CreateProvider later calls back here to get a sample provider from the archive. The
 * search finishes inside OnSearch, which reports full progress and invokes the callback before
 * returning.
 */
using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a locally provided search operation and properties on an archive.
    /// </summary>
    class ArchiveSearchProvider : SearchProviderBase
    {
        #region ArchiveSearchProvider Members

        /// <summary>
        /// Constructs a ArchiveSearchProvider using the specified archive.
        /// </summary>
        /// <param name="originalArchive">Archive to search.</param>
        public ArchiveSearchProvider(Archive originalArchive)
        {
            if (originalArchive == null)
                throw new ArgumentNullException("originalArchive");

            _originalArchive = originalArchive;
            // Result streams report the archive itself as their source, so the ownership check in
            // the archive's CreateSampleProvider passes for them.
            OutputStreamsSource = _originalArchive;
        }

        #endregion

        #region Protected _SearchProviderBase Members

        /// <summary>
        /// Rejects derived streams (Generation above 0), streams with a negative number, and
        /// streams of any other source.
        /// </summary>
        protected override bool OnBeforeInputStreamAdded(IStream stream)
        {
            // We only process our source streams at creation level only
            if (stream.Generation > 0)
                return false;

            // That means the source stream must be a concrete one
            if (stream.Number < 0)
                return false;

            // We only process our archive source
            return object.Equals(stream.Source, _originalArchive);
        }
        protected override bool OnSearch(Action<StreamCollection, Exception> callback)
        {
            if (_originalArchive == null)
                return false;

            // With no inputs it returns false and never calls the callback.
            if (InputStreams.Count == 0)
                return false;

            StreamCollection results = new StreamCollection();
            _originalArchive.Search(StartTime, EndTime, InputStreams, results);

            foreach (IStream stream in results)
            {
                if (stream is ArchiveSeekableCamera)
                {
                    ArchiveSeekableCamera camera = stream as ArchiveSeekableCamera;
                    // The back-reference lets the stream's CreateProvider reach
                    // CreateSampleProvider; it is not serialized with the stream.
                    camera.SearchProvider = this;
                    camera.Source = OutputStreamsSource;
                }
                else if (stream is ArchiveSeekableAudioChannel)
                {
                    ArchiveSeekableAudioChannel audioChannel = stream as ArchiveSeekableAudioChannel;
                    audioChannel.SearchProvider = this;
                    audioChannel.Source = OutputStreamsSource;
                }
            }
            // Progress jumps straight to 100 because the search has already completed
            // synchronously, and the exception argument passed here is null.
            PostSearchProgressChanged(100);
            callback(results, null);
            return true;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region ArchiveSearchProvider Members

        internal IntegralBaseSampleProvider.IIntegralSampleProvider2 CreateSampleProvider(IStream stream)
        {
            if (_originalArchive == null)
                return null;

            return _originalArchive.CreateSampleProvider(stream);
        }

        #endregion

        #region ArchiveSearchProvider Fields

        Archive _originalArchive;

        #endregion
    }
}
