/*
 * Extends the nested ISimpleTransport with the supported rates and the current rate.
 */
namespace ObraNia.Sources
{
    public interface ISimpleTransport2 : IntegralBaseSampleProvider.ISimpleTransport
    {
        double[] SupportedRates { get; }
        double Rate { get; }
    }
}
