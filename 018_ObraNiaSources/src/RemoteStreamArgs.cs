using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Completes a render in which a remote camera stream was refused because its system already
    /// shows as many remote camera streams as it allows.
    /// </summary>
    public class RemoteStreamArgs : EventArgs
    {
        public RemoteStreamArgs(int maxRemoteStreamsAllowed)
        {
            MaxRemoteStreamsAllowed = maxRemoteStreamsAllowed;
        }

        /// <summary>
        /// Gets the number of remote camera streams the system allows.
        /// </summary>
        public int MaxRemoteStreamsAllowed { get; private set; }
    }
}
