/*
 * Extends IDVRSystem with credential validation and the aggregated event set.
 */
namespace ObraNia.Sources
{
    public interface IDVRSystemEx : IDVRSystem, IEventAggregate
    {
        bool ValidateCredentials(string user, string pass);
    }
}
