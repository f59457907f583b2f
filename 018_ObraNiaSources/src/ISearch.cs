/*
 * Defines searches over a seekable source bounded by TimeStart and TimeEnd. ISearch is the public
 * face, with input and output stream collections and both blocking and asynchronous search calls
 * that report through the standard AsyncCompleted and ProgressChanged event types. ISearchProvider
 * is the internal counterpart with the same events. Searchable sources hand out providers typed as
 * object, so callers cast the result.
 */
using System;
using System.ComponentModel;

namespace ObraNia.Sources
{
    /// <summary>
    /// The values step by 0x10000 and are ordinals, not flags: AlarmEvent, 0x30000, equals Time |
    /// AlarmVideo.
    /// </summary>
    [Obsolete("SearchType is obselete. Instead use the ISeekableSource.IncludedSamples property")]
    public enum SearchType
    {
        Time = 0x10000,
        AlarmVideo = 0x20000,
        AlarmEvent = 0x30000,
        MotionEvent = 0x40000,
        MotionVideo = 0x50000,
        MotionAlarmVideo = 0x60000,
    }

    public interface ISearch : ISeekableSource, IDisposable
    {
        int SearchId { get; }

        DateTime TimeStart { get; set; }
        DateTime TimeEnd { get; set; }

        bool ApplySourceTimeOffset { get; set; }

        StreamCollection InputStreams { get; }
        StreamCollection OutputStreams { get; }

        bool IsBusy { get; }

        void PerformSearch();
        void PerformSearchAsync();
        void PerformSearchAsyncCancel();

        event AsyncCompletedEventHandler SearchCompleted;
        event ProgressChangedEventHandler SearchProgressChanged;

        [Obsolete("SearchType is obselete. Instead use the ISeekableSource.IncludedSamples property")]
        SearchType SearchType { get; set; }
    }

    /// <summary>
    /// Mirrors ISearch, but names the bounds StartTime and EndTime and adds a settable source for
    /// the output streams and a disposal flag.
    /// </summary>
    internal interface ISearchProvider
    {
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }

        StreamCollection InputStreams { get; }
        StreamCollection OutputStreams { get; }
        ISource OutputStreamsSource { get; set; }

        bool IsBusy { get; }
        bool IsDisposed { get; }

        void Search();
        void SearchCancel();

        event AsyncCompletedEventHandler SearchCompleted;
        event ProgressChangedEventHandler SearchProgressChanged;
    }

    public interface ISearchableSource : ISource
    {
        object CreateSearchProvider();

        DateTime CurrentUtcTime { get; }
    }

    public interface ISearchableDataSource : IDataSource
    {
        DataFilterCollection Filters { get; }

        object CreateDataSearchProvider();
    }

    /// <summary>
    /// Combines searchable video and data with a network source.
    /// </summary>
    public interface ITransactionalDataSource : ISearchableDataSource, INetworkSource, ISearchableSource
    {
        TimeSpan GetHostBiasForTime(DateTime gmtTime);
    }
}
