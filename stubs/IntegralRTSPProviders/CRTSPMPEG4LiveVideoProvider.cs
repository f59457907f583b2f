// Stands in for CRTSPMPEG4LiveVideoProvider of the IntegralRTSPProviders COM interop: the native
// RTP receiver that depacketises an MPEG-4/H.264 video stream and gives its frames to the graph as
// a sample provider. Only the members the built code calls are here; CRTSPMPEG4LiveVideoProviderClass
// is a plain stand-in for the receiver itself.
using IntegralBaseSampleProvider;

namespace IntegralRTSPProviders
{
    public interface CRTSPMPEG4LiveVideoProvider : IIntegralSampleProvider2
    {
        /// <summary>
        /// Describes the frame last read by GetSample: its width and height, then two more values
        /// (DranetiaEnduraSample reads them as the frame type and where the frame's user data
        /// starts in the sample buffer; DranetiaEnduraSearchVideoProvider as the visible width and
        /// height).
        /// </summary>
        void GetSampleInfo(out int width, out int height, out int value3, out int value4);

        /// <summary>The local port the RTP data arrives on (0 for the others: not set).</summary>
        void SetRTSPPortNumbers(uint rtpPort, uint port2, uint port3, uint port4);

        /// <summary>Nonzero: the stream is H.264 rather than MPEG-4.</summary>
        void SetH264(int h264);

        /// <summary>The stream to receive (an rtp:// URL) and its login; 0 when accepted.</summary>
        int SetStreamInfo(string url, string username, string password, int port, int options);

        void Start();

        void Stop();
    }
}
