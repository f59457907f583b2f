/*
 * Adds the selected systems; passing the found systems by ref lets the callee replace that list.
 */
using System.Collections.Generic;
using Integral.Common.Net;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    public interface IManageSystems
    {
        void AddSystems(List<IIntegralSystem> pSelectedSystems, ref List<NetworkSystem> pSystemsFound);
    }
}
