// Stands in for CRTSPMPEG4LiveVideoProviderClass, the coclass of the product's native RTP receiver
// (IntegralRTSPProviders). A plain stand-in: a receiver of video from a device is not rebuilt. It
// keeps the stream it is given, opens no socket and receives nothing: the device can't be reached,
// so GetSample reports the source as unavailable, started or not.
using System;
using DSGraphSupport;
using IntegralBaseSampleProvider;

namespace IntegralRTSPProviders
{
    public class CRTSPMPEG4LiveVideoProviderClass : CRTSPMPEG4LiveVideoProvider
    {
        string _url;

        public virtual void SetRTSPPortNumbers(uint rtpPort, uint port2, uint port3, uint port4)
        {
            // Nothing is received, so no port is opened.
        }

        public virtual void SetH264(int h264)
        {
            // Nothing is received, so there is nothing to depacketise.
        }

        public virtual int SetStreamInfo(string url, string username, string password, int port, int options)
        {
            _url = url;
            return 0;
        }

        public virtual void Start()
        {
            // Nothing is received, so no receiving is started.
        }

        public virtual void Stop()
        {
            // Nothing is received, so there is no receiving to stop.
        }

        public virtual DSGSReturnCodes GetSample(int sampleNumber, int ptrSampleBuffer, int sampleBufferSize, out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
        {
            pBytesWrittenToSampleBuffer = 0;
            pExtraDataOffset = -1;
            pMediaTypeChanged = 0;
            return DSGSReturnCodes.DSGSProviderSourceUnavailable;
        }

        public virtual void GetSampleInfo(out int width, out int height, out int value3, out int value4)
        {
            width = height = value3 = value4 = 0;
        }

        public virtual int GetSampleCount()
        {
            return 0;
        }

        public virtual DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            saSampleTimes = new long[0];
            saSampleRecordFlags = new int[0];
            return DSGSReturnCodes.DSGSNoError;
        }

        public virtual DSGSReturnCodes GetSampleMediaInfo(int sampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            saAmMediaType = saMediaFormatBlock = saSampleExtraData = null;
            return DSGSReturnCodes.DSGSProviderNoVideo;
        }

        public virtual void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            pCapabilities = SampleProviderCapabilities.SPC_LIVE;
        }

        public virtual string GetStreamName()
        {
            return _url;
        }

        public virtual StreamTypes GetStreamType()
        {
            return StreamTypes.StreamTypeVideo;
        }
    }
}
