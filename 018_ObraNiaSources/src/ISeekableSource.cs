using System;
using System.Drawing;
using Integral.Common.Utility;

namespace ObraNia.Sources
{
    /// <summary>
    /// Raised when playback reaches the end of the recording.
    /// </summary>
    public delegate void PlaybackCompleteEventHandler(object sender, EventArgs e);
 
    /// <summary>
    /// This interface is common to DsdvrFile and SearchProvider. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// It describes items that are common to files and search results.
    /// </para>
    /// </remarks>
    public interface ISeekableSource : ISource, ITransport, IExport, ISmartSearch, ISmartSearchData, ISampleAuthentication, IStreamPlayerQuality
    {
        /// <summary>
        /// Gets the Transport interface for the datasource
        /// </summary>
        /// <remarks>
        /// <para>
        /// This Source-level interface, is unlike the Stream-level transport interface available in 
        /// StreamPlayers.  This is not a Net-config client-only interface, and can be used
        /// by Net-config to properly update the Net-config clients.
        /// </para>
        /// </remarks>
        /// <example>
        /// <para>
        /// Example using the Transport interface of an Archive-derived Source (e.g. File):
        /// </para>
        /// <code>
        /// ISeekableSource source = (ISeekableSource)CreateSource(SourceType.File, filename);
        /// //Set Transport Postion
        /// source.Transport.Position = source.Transport.Duration;
        /// //make sure playback is not started
        /// if(source.Transport.Rate == 0)
        /// {
        ///       //Play the Recording at 5x
        ///       source.Transport.Play(5);
        /// }
        /// </code>
        /// </example>
        ITransport Transport
        {
            get;
        }

        /// <summary>
        /// Raised when the source's playback finishes.
        /// </summary>
        event PlaybackCompleteEventHandler PlaybackComplete;

        /// <summary>
        /// Minimum time in MS between samples.
        /// </summary>
        int MinimumTimeBetweenSamples
        { get; set; }
    }
    /// <summary>
    /// TimeStart and TimeEnd bound the recording; SampleCount counts all frames whatever their
    /// type.
    /// </summary>
    public interface ISeekableStream
    {
        DateTime TimeStart { get; }

        DateTime TimeEnd { get; }
        
        /// <summary>
        /// Gets total number of frames
        /// </summary>
        int SampleCount { get; }

        /// <summary>
        /// This status may be stale; the source-level Authenticate flow gives the current one.
        /// </summary>
        [Obsolete("Use SeekableSource.Authenticate and SeekableSource.AuthenticateComplete to determine Authentication Status")]
        AuthenticationStatus AuthenticationStatus { get; }

        /// <summary>
        /// Gets collection of timestamps with corruption events
        /// </summary>
        DateTime[] CorruptSamples { get; }
    }

    /// <summary>
    /// SmartSearchResolution is the size of the motion grid, not the video size.
    /// </summary>
    public interface ISeekableCamera : ICamera, ISeekableStream
    {
        int TriggerFlags { get; set; }

        bool SmartSearchSupported { get; }
        Size SmartSearchResolution { get; }

        /// <summary>
        /// sampleTypes may combine several SampleTypes bits; the count covers all of them.
        /// </summary>
        int SampleCountBySampleType(SampleTypes sampleTypes);

    }
}
