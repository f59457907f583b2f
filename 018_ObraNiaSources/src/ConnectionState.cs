/*
 * Connection lifecycle states. Negative values are in-progress or not-yet-ready phases, and zero
 * is Disconnected, which is also the default. Positive values are settled states.
 */
namespace ObraNia.Sources
{
    public enum ConnectionState
    {
        ConnectIfAuthentic = -6,
        Authenticating = -5,
        Removing = -4,
        Uninitialized = -3,
        Connecting = -2,
        Disconnecting = -1,
        Disconnected = 0,
        Connected = 1,
        LoggedIn = 2,
        Unreachable = 3,
        Closed = 4,
        Partially_Connected = 5
    }
}
