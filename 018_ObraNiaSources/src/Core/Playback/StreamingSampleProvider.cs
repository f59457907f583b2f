namespace ObraNia.Sources
{
    using System;

    /// <summary>
    /// Wraps a stream's sample provider while a <see cref="SyncManager"/> clocks the playback:
    /// samples of the lower provider are handed on once the clock has reached them.
    /// </summary>
    internal class StreamingSampleProvider : IDisposable
    {
        /// <summary>
        /// The provider underneath and the clock it follows.
        /// </summary>
        internal sealed class SyncControlInfo
        {
            internal SyncControlInfo(object lowerProvider, SyncManager manager)
            {
                LowerProvider = lowerProvider;
                Manager = manager;
            }

            public object LowerProvider { get; private set; }
            public SyncManager Manager { get; private set; }
        }

        public StreamingSampleProvider(object lowerProvider, SyncManager manager)
        {
            if (lowerProvider == null)
                throw new ArgumentNullException("lowerProvider");
            if (manager == null)
                throw new ArgumentNullException("manager");

            SyncControl = new SyncControlInfo(lowerProvider, manager);
        }

        public SyncControlInfo SyncControl { get; private set; }

        /// <summary>
        /// Gets whether the sample stamped <paramref name="sampleTime"/> may be handed on now.
        /// </summary>
        public bool IsSampleDue(long sampleTime)
        {
            return SyncControl.Manager.IsSampleDue(sampleTime);
        }

        public void Dispose()
        {
            IDisposable lower = SyncControl.LowerProvider as IDisposable;
            if (lower != null)
                lower.Dispose();
        }
    }
}
