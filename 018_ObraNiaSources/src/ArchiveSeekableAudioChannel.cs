using System;

using GardaRia.ServiceReferences;
using Integral.Archiving.Storage;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a locally searchable audio channel from a remote LocalArchive (which is being searched locally).
    /// </summary>
    [Serializable]
    internal sealed class ArchiveSeekableAudioChannel : SeekableAudioChannel
    {
        #region SeekableAudioChannel Members

        /// <summary>
        /// Returns null until a search has set SearchProvider; the reference is not serialized, so
        /// a deserialized copy also returns null.
        /// </summary>
        internal override object CreateProvider(RenderParameter parameter)
        {
            if (_searchProvider != null)
                return _searchProvider.CreateSampleProvider(this);
            return null;
        }

        #endregion

        #region ArchiveSeekableAudioChannel Members

        /// <summary>
        /// Constructs an ArchiveSeekableAudioChannel object using the specified original audio channel.
        /// </summary>
        /// <param name="originalAudioChannel">Original audio channel from source.</param>
        public ArchiveSeekableAudioChannel(ArchiveAudioChannel originalAudioChannel)
            : base(originalAudioChannel)
        {
        }

        #endregion

        #region ArchiveSeekableAudioChannel Properties

        internal ArchiveSearchProvider SearchProvider
        {
            get
            {
                return _searchProvider;
            }
            set
            {
                _searchProvider = value;
            }
        }
        internal ArchiveStreamInfo ArchiveStream
        {
            get
            {
                return _archiveStream;
            }
            set
            {
                _archiveStream = value;
            }
        }

        #endregion

        #region ArchiveSeekableAudioChannel Fields

        /// <summary>
        /// Not serialized, so a search provider link does not survive serialization.
        /// </summary>
        [NonSerialized]
        ArchiveSearchProvider _searchProvider;
        ArchiveStreamInfo _archiveStream;

        #endregion
    }
}
