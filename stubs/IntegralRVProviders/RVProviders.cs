// Stands in for the IntegralRVProviders COM interop: the product's native sample providers that
// read a recorder's live video (CRVLiveVideoProviderClass), recorded video
// (CRVSearchVideoProviderClass) and recorded audio (CRVSearchAudioProviderClass) through rview.dll.
// Neither rview.dll nor a recorder is here: a provider keeps the stream it is given and, when the
// graph asks for samples, has none and reports its source as unavailable.
using System;
using DSGraphSupport;
using IntegralBaseSampleProvider;

namespace IntegralRVProviders
{
    public interface IRVLiveVideoProvider
    {
        /// <summary>
        /// Names the recorder (address, user, password, port) and the camera (or combined
        /// multi-stream id) to read; gives 0 when the stream is taken.
        /// </summary>
        int SetStreamInfo(string Address, string Username, string Password, int Port, int StreamChannelNumber);
    }

    /// <summary>
    /// A provider of recorded samples found by a search: the rview.dll connection that holds the
    /// search results, and the camera or audio channel number.
    /// </summary>
    public interface IRVSearchVideoProvider
    {
        void SetStreamInfo(int Connection, int StreamChannelNumber);
    }

    public interface IRVSearchAudioProvider
    {
        void SetStreamInfo(int Connection, int StreamChannelNumber);
    }

    public class CRVLiveVideoProviderClass : RVProvider, IRVLiveVideoProvider, IBandwidthThrottleProvider
    {
        public CRVLiveVideoProviderClass() : base(StreamTypes.StreamTypeVideo, SampleProviderCapabilities.SPC_LIVE) { }

        public int SetStreamInfo(string Address, string Username, string Password, int Port, int StreamChannelNumber)
        {
            if (Address == null)
                throw new ArgumentNullException("Address");

            Channel = StreamChannelNumber;
            return (int)DSGSReturnCodes.DSGSNoError;
        }

        /// <summary>
        /// Live providers given the same key share one bandwidth allowance; with no samples to
        /// send, the stand-in only keeps the key.
        /// </summary>
        public void SetThrottleKey(string key)
        {
            _throttleKey = key;
        }

        string _throttleKey;
    }

    public class CRVSearchVideoProviderClass : RVProvider, IRVSearchVideoProvider
    {
        public CRVSearchVideoProviderClass() : base(StreamTypes.StreamTypeVideo, SampleProviderCapabilities.Capability_Search) { }

        public void SetStreamInfo(int Connection, int StreamChannelNumber)
        {
            Channel = StreamChannelNumber;
        }
    }

    public class CRVSearchAudioProviderClass : RVProvider, IRVSearchAudioProvider
    {
        public CRVSearchAudioProviderClass() : base(StreamTypes.StreamTypeAudio, SampleProviderCapabilities.Capability_Search) { }

        public void SetStreamInfo(int Connection, int StreamChannelNumber)
        {
            Channel = StreamChannelNumber;
        }
    }

    /// <summary>
    /// What the three providers share: the stream's kind and channel, and no samples.
    /// </summary>
    public abstract class RVProvider : IIntegralSampleProvider2
    {
        protected RVProvider(StreamTypes type, SampleProviderCapabilities capabilities)
        {
            _type = type;
            _capabilities = capabilities;
        }

        protected int Channel { get; set; }

        public DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            pBytesWrittenToSampleBuffer = pExtraDataOffset = pMediaTypeChanged = 0;
            return DSGSReturnCodes.DSGSProviderSourceUnavailable;
        }

        public int GetSampleCount()
        {
            return 0;
        }

        public DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            saSampleTimes = new long[0];
            saSampleRecordFlags = new int[0];
            return DSGSReturnCodes.DSGSProviderSourceUnavailable;
        }

        public DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            saAmMediaType = saMediaFormatBlock = saSampleExtraData = null;
            return DSGSReturnCodes.DSGSProviderSourceUnavailable;
        }

        public void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            pCapabilities = _capabilities;
        }

        public string GetStreamName()
        {
            return Channel.ToString();
        }

        public StreamTypes GetStreamType()
        {
            return _type;
        }

        readonly StreamTypes _type;
        readonly SampleProviderCapabilities _capabilities;
    }
}
