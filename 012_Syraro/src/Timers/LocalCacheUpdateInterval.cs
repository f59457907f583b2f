/*
 * Internal choices for how often a local cache updates, valued 0 to 5. Each carries display text
 * in a Description attribute.
 */
using System.ComponentModel;
using ObraNia.Context;
using ObraNia.Sources;
using Integral.Common.Persistence;

namespace Syraro.Timers
{
    internal enum LocalCacheUpdateInterval
    {
        [Description("Disabled")]
        Disabled = 0,

        [Description("On Startup")]
        OnStartup = 1,

        [Description("Hourly")]
        Hourly = 2,

        [Description("Daily")]
        Daily = 3,

        [Description("Weekly")]
        Weekly = 4,

        [Description("Monthly")]
        Monthly = 5
    }
}
