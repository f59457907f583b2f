// Stands in for IIntegralSampleProviderVideoExtension of the IntegralBaseSampleProvider COM interop:
// what a video sample provider tells the graph about a sample's picture beyond its media type.
using DSGraphSupport;

namespace IntegralBaseSampleProvider
{
    public interface IIntegralSampleProviderVideoExtension
    {
        DSGSReturnCodes GetSampleAspectRatio(int SampleNumber, out double pAspectRatio);

        /// <summary>Nonzero when the decoded samples must be deinterlaced.</summary>
        DSGSReturnCodes GetSampleDeinterlaceRequired(int SampleNumber, out int DeinterlaceRequired);

        DSGSReturnCodes GetSampleVideoStandard(int SampleNumber, out int pVideoStandard);
    }
}
