/*
 * Outcomes of an authentication run; values start at 1, so the zero default matches no member.
 */
namespace ObraNia.Sources
{
    public enum AuthenticateResults
    {
        CompletedSuccessfully = 1,
        Canceled = 2,
        Failed = 3,
        UnableToAuthenticate = 4,
        NoTsBetaLicense = 5
    }
}
