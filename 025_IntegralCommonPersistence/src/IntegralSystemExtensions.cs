using System.Collections.Generic;
using System.Linq;
using ObraNia.Sources;

namespace Integral.Common.Persistence
{
    public static class IntegralSystemExtensions
    {
        /// <summary>
        /// The DigitalSENTRY systems of <paramref name="systems"/>; with
        /// <paramref name="connectedOnly"/>, only those that are connected.
        /// </summary>
        public static IEnumerable<IIntegralSystem> DSOnly(this IEnumerable<IIntegralSystem> systems, bool connectedOnly = false)
        {
            return systems.Where(system => system != null && system.SystemType == SystemType.DigitalSENTRY && (!connectedOnly || system.IsConnected));
        }
    }
}
