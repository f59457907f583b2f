/*
 * A camera produced by an archive search: it carries the archive's stored stream info and a link
 * to the search provider that created it. Rendering asks that provider for a sample provider,
 * which the archive builds from the stream info's file segments.
 */
using System;

using GardaRia.ServiceReferences;
using Integral.Archiving.Storage;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a locally searchable camera from a remote LocalArchive (being searched locally).
    /// </summary>
    [Serializable]
    internal sealed class ArchiveSeekableCamera : SeekableCamera
    {
        #region SeekableCamera Members

        /// <summary>
        /// The render parameter is ignored. Without a search provider, as before a search sets it
        /// or after deserialization, the result is null.
        /// </summary>
        internal override object CreateProvider(RenderParameter parameter)
        {
            if (_searchProvider != null)
                return _searchProvider.CreateSampleProvider(this);
            return null;
        }

        #endregion

        #region ArchiveSeekableCamera Members

        /// <summary>
        /// Constructs an ArchiveSeekableCamera object using the specified original camera.
        /// </summary>
        /// <param name="originalCamera">Original camera from source.</param>
        public ArchiveSeekableCamera(ArchiveCamera originalCamera)
            : base(originalCamera)
        {
        }

        #endregion

        #region ArchiveSeekableCamera Properties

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
        /// <summary>
        /// Reports File, unlike the ArchiveCamera it was copied from, which reports Unknown.
        /// </summary>
        public override CameraSourceType CameraSourceType
        {
            get
            {
                return CameraSourceType.File;
            }
        }

        #endregion

        #region ArchiveSeekableCamera Fields

        /// <summary>
        /// Excluded from serialization; the stream info field below is serialized with the camera.
        /// </summary>
        [NonSerialized]
        ArchiveSearchProvider _searchProvider;
        ArchiveStreamInfo _archiveStream;

        #endregion
    }
}
