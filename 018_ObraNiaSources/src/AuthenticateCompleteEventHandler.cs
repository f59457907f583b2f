/*
 * Handler signature for the authentication-complete notification, taking the sender and its
 * arguments.
 */
namespace ObraNia.Sources
{
    public delegate void AuthenticateCompleteEventHandler(object sender, AuthenticateCompleteEventArgs e);
}
