/*
 * A source reached over the network that also has a Windows authentication toggle.
 */
using System.Security.Principal;

namespace ObraNia.Sources
{
    public interface INetworkSource : ISource, INetworkEndpoint
    {
        bool UseWindowsAuth { get; set; }
    }
}
