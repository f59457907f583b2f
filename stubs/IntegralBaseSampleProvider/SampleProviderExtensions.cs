// Stands in for the optional interfaces of the IntegralBaseSampleProvider COM interop that a
// sample provider may also implement: smart search, sample authentication with its status
// callback, and the bandwidth throttle. Only the members 018 calls.
using System;
using DSGraphSupport;

namespace IntegralBaseSampleProvider
{
    /// <summary>
    /// Motion search over a provider's samples: whether it is supported, the block grid, building
    /// the list of frames that match a mask, the matching sample numbers, and cancelling.
    /// </summary>
    public interface IIntegralSampleProviderSmartSearch
    {
        void GetSmartSearchSupported(out int bSmartSearchSupported);
        void GetSmartSearchResolution(out int xBlocks, out int yBlocks);
        DSGSReturnCodes BuildFrameList(int Sensitivity, int NumRequiredMatchingBlocks, Array saSearchMask, object SmartSearchStatus);
        DSGSReturnCodes GetResults(out Array saMatchingSamplesArray);
        void SmartSearchCancel();
    }

    /// <summary>
    /// Checks the samples from one sample number to another; progress and completion go to the
    /// status object (an <see cref="IIntegralSampleProviderSampleAuthenticationStatus"/>).
    /// </summary>
    public interface IIntegralSampleProviderSampleAuthentication
    {
        DSGSReturnCodes AuthenticateSamples(int StartingSampleNumber, int EndingSampleNumber, object SampleAuthenticationStatus);
        void CancelAuthenticateSamples();
        DSGSReturnCodes GetAuthenticateSamplesSupported(out int bSampleAuthenticationSupported);
        DSGSReturnCodes GetAuthenticateSamplesResults(out int NumSamples, out int NumSamplesAuthentic, out int NumSamplesCorrupt, out Array saCorruptSampleNumbers);
    }

    public interface IIntegralSampleProviderSampleAuthenticationStatus
    {
        void IntegralSampleProviderSampleAuthenticationProgress(int NumSamples, int NumSamplesAuthentic, int NumSamplesCorrupt);
        void IntegralSampleProviderSampleAuthenticationComplete();
    }

    /// <summary>
    /// Providers given the same key share one bandwidth allowance.
    /// </summary>
    public interface IBandwidthThrottleProvider
    {
        void SetThrottleKey(string key);
    }
}
