using System;

using GardaRia.ServiceReferences;

namespace ObraNia.Sources
{
    /// <summary>
    /// Its camera source type is Unknown; only the seekable copy produced by a search reports File.
    /// </summary>
    [Serializable]
    internal sealed class ArchiveCamera : Camera
    {
        #region Camera Members

        public override CameraSourceType CameraSourceType
        {
            get
            {
                return CameraSourceType.Unknown;
            }
        }

        #endregion

        #region ArchiveCamera Members

        /// <summary>
        /// Constructs an ArchiveCamera object with the Archive source, local name, and identifier.  This method is used by Archive.Streams.
        /// </summary>
        /// <param name="source">Archive source.</param>
        /// <param name="name">Name of the camera.</param>
        /// <param name="number">Identifier of the camera within the archive.</param>
        /// <param name="detected">Value indicating whether or not the camera's video signal is detected.</param>
        internal ArchiveCamera(Archive source, string name, int number, int detected)
            : base(source, name, number, detected)
        {
        }

        #endregion
    }
}
