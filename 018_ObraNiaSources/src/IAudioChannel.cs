using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents an exposed audio channel from a data source (typically an ice box).
    /// </summary>
    public interface IAudioChannel : IStream, IServiceProvider
    {
        /// <summary>
        /// Gets or sets the record option for the current audio channel.
        /// </summary>
        AudioRecordOption RecordEnable { get; set; }
    }
}
