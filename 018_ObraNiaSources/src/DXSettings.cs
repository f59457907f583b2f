using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Settings shared by every DX recorder connection in the process.
    /// </summary>
    public static class DXSettings
    {
        static DXSettings()
        {
            // The default wait is 5 seconds, set in the static constructor before any code can
            // read the property.
            DXSettings.NoFrameInterval = TimeSpan.FromSeconds(5);
        }

        /// <summary>
        /// Gets or sets a value indicating amount of time to wait until recording is stopped, when the client application stops receiving frames.
        /// </summary>
        /// <value></value>
        public static TimeSpan NoFrameInterval { get; set; }
    }
}
