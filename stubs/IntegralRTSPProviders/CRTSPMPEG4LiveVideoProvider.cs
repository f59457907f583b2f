// Stands in for CRTSPMPEG4LiveVideoProvider of the IntegralRTSPProviders COM interop: the native
// RTP receiver that depacketises an MPEG-4/H.264 video stream and gives its frames to the graph as
// a sample provider. Only the interface the built code reads a frame through is here; the native
// receiver (its coclass) is not, and nothing in the build creates one.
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
    }
}
