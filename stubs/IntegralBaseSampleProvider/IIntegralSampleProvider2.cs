// Stands in for IIntegralSampleProvider2 of the IntegralBaseSampleProvider COM interop: the
// interface every sample provider (live, search, file, data) gives the DirectShow graph.
// The flag values of its enums (SampleProviderCapabilities, SampleBufferContentsFlags) are this
// stand-in's own, not the native interop's.
using System;
using DSGraphSupport;

namespace IntegralBaseSampleProvider
{
    public interface IIntegralSampleProvider2
    {
        /// <summary>
        /// Copies sample <paramref name="sampleNumber"/> into the buffer at
        /// <paramref name="ptrSampleBuffer"/>; gives the bytes written, where the extra data
        /// starts, whether the media type changed, and the sample time.
        /// </summary>
        DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime);

        int GetSampleCount();

        /// <summary>
        /// Gives the time (long[]) and record flags (int[]) of every sample.
        /// </summary>
        DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags);

        DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData);

        void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities);

        string GetStreamName();

        StreamTypes GetStreamType();
    }

    /// <summary>
    /// What a sample provider can do (bit flags; the values are this stand-in's own).
    /// </summary>
    [Flags]
    public enum SampleProviderCapabilities
    {
        None = 0,
        /// <summary>None, as the live and clip providers and WpfStreamPlayer name it.</summary>
        SPC_NONE = None,
        DSGS_SPC_NONE = None,
        DSGS_CAPS_NONE = None,
        Capability_Search = 1,
        /// <summary>Capability_Search, as MJPEGProvider names it.</summary>
        PROVIDER_CAPS_STREAMSEARCH = Capability_Search,
        SPC_TRICKPLAYSTANDARD = 2,
        SPC_LIVE = 4,
        /// <summary>The provider gives its samples in time order, accurate to the graph's clock.</summary>
        SupportsSortedSamples = 8,
        /// <summary>The provider's samples carry the timing the graph plays them by.</summary>
        SPC_TIME_PROVIDER = 16
    }

    /// <summary>
    /// What a sample holds, given as its record flags (the values are this stand-in's own).
    /// </summary>
    [Flags]
    public enum SampleBufferContentsFlags
    {
        SBCF_TDMARKER = 0x100,
        SBCF_EVENTMARKER = 0x200
    }

    /// <summary>
    /// Playback control of a search sample provider: pause, play at a rate (negative plays
    /// back), and move to a position (final when the seek is done).
    /// </summary>
    public interface ISimpleTransport
    {
        DSGSReturnCodes Pause();
        DSGSReturnCodes Play(double dRate);
        DSGSReturnCodes SetPosition(long Position, int Final);
    }

    /// <summary>
    /// A provider that must connect to its source before its samples can be read.
    /// </summary>
    public interface IIntegralConnectingProvider
    {
        void ConnectToSource();
    }
}
