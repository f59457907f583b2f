using System;

using GardaRia.ServiceReferences;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents audio from a remote LocalArchive (being searched locally).
    /// </summary>
    [Serializable]
    internal sealed class ArchiveAudioChannel : AudioChannel
    {
        #region AudioChannel Members

        /// <summary>
        /// Only seekable copies produced by a search can be rendered.
        /// </summary>
        internal override object CreateProvider(RenderParameter parameter)
        {
            throw new NotSupportedException("ArchiveCamera cannot be rendered.");
        }

        #endregion

        #region ArchiveAudioChannel Members

        /// <summary>
        /// Constructs an ArchiveAudioChannel object with the Archive source, local name, and identifier.  This method is used by Archive.Streams.
        /// </summary>
        /// <param name="source">Archive source.</param>
        /// <param name="name">Name of the audio channel.</param>
        /// <param name="number">Identifier of the audio channel within the archive.</param>
        internal ArchiveAudioChannel(Archive source, string name, int number)
            : base(source, name, number)
        {
        }

        #endregion
    }
}
