/*
 * Handler signature for authentication progress notifications, taking the sender and its progress
 * arguments.
 */
namespace ObraNia.Sources
{
    public delegate void AuthenticateProgressEventHandler(object sender, AuthenticateProgressEventArgs e);
}
