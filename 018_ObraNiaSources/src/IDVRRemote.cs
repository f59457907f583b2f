namespace ObraNia.Sources
{
    /// <summary>
    /// This interface is used to increment and decrement the number of camera streams that are active.
    /// </summary>
    public interface IRemoteSystem
    {
        /// <summary>
        /// Determines if the remote system can open more camera streams.
        /// </summary>
        bool RemoteModeEnabled { get; set; }

        /// <summary>
        /// This boolean is set based on the RestrictStreams variable in
        /// IClient.IDVR.IRemote interface.
        /// </summary>
        bool RestrictCameraStreams { get; set; }

        /// <summary>
        /// This is set based on the MaxStreams variable in IClient.IDVR.IRemote
        /// interface.
        /// </summary>
        int MaxCameraStreams { get; set; }

        /// <summary>
        /// Counts streams opened through IncrementStreamCount and not yet closed through
        /// DecrementStreamCount; each open must be paired with exactly one close or the count
        /// drifts.
        /// </summary>
        int ActiveCameraStreams { get; }

        /// <summary>
        /// The number of streams that have been opened.
        /// </summary>
        void IncrementStreamCount();

        /// <summary>
        /// Used to notify that a stream was closed.
        /// </summary>
        void DecrementStreamCount();
    }

    public interface IRemoteSource
    {
        int MaxCameraStreams { get; }
        bool IsRemoteSource { get; }
        /// <summary>
        /// Decides whether one more remote stream may open; a caller that gets true must later call
        /// DecrementRemoteStream once for that stream.
        /// </summary>
        bool AllowRemoteStream(IStream pStream);
        void DecrementRemoteStream();
    }
}
