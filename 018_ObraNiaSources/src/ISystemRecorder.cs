/*
 * Exposes a recorder's numeric computer id and address, both read-only.
 */
namespace ObraNia.Sources
{
    internal interface ISystemRecorder
    {
        uint ComputerId
        {
            get;
        }

        string SystemAddress
        {
            get;
        }
    }
}
