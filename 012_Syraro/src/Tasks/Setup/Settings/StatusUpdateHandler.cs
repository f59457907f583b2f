/*
 * Handler for status updates that carry an info string and a TimeSpan beside the sender.
 */
using System;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using ObraNia.Context;
using ObraNia.Sources;
using Integral.Common.Persistence;
using Syraro.Timers;

namespace Syraro.Tasks.Setup.Settings
{
    public delegate void StatusUpdateHandler(object sender, string info, TimeSpan ts);
}
