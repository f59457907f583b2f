/*
 * Handler called with a sender and the main instruction text for a restart notice.
 */
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using ObraNia.Context;
using ObraNia.Sources;
using Integral.Common.Persistence;
using Syraro.Timers;

namespace Syraro.Tasks.Setup.Settings
{
    public delegate void InformRestartHandler(object sender, string mainInstruction);
}
