/*
 * Authentication state of an item; Unknown is zero and therefore the default value.
 */
namespace ObraNia.Sources
{
    public enum AuthenticationStatus
    {
        Unknown = 0,
        NotTested = 1,
        Authentic = 2,
        Corrupt = 3,
        NotSupported = 4
    }
}
