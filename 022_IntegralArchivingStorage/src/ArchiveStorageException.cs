using System;

namespace Integral.Archiving.Storage
{
    /// <summary>
    /// Raised for archive storage failures. The archive-scoped constructors also keep the name,
    /// unique identifier and storage path of the archive concerned; the message is kept as given.
    /// </summary>
    [Serializable]
    public class ArchiveStorageException : Exception
    {
        private readonly string archiveName;
        private readonly Guid archiveID;
        private readonly string storagePath;

        public ArchiveStorageException()
        {
        }

        public ArchiveStorageException(string message) : base(message)
        {
        }

        public ArchiveStorageException(string message, Exception inner) : base(message, inner)
        {
        }

        public ArchiveStorageException(string message, string archiveName, Guid archiveID, string storagePath)
            : this(message, archiveName, archiveID, storagePath, null)
        {
        }

        public ArchiveStorageException(string message, string archiveName, Guid archiveID, string storagePath, Exception inner)
            : base(message, inner)
        {
            this.archiveName = archiveName;
            this.archiveID = archiveID;
            this.storagePath = storagePath;
        }

        /// <summary>
        /// The name of the archive, or null when the exception names no archive.
        /// </summary>
        public string ArchiveName
        {
            get { return this.archiveName; }
        }

        /// <summary>
        /// The unique identifier of the archive, or Guid.Empty when the exception names no archive.
        /// </summary>
        public Guid ArchiveID
        {
            get { return this.archiveID; }
        }

        /// <summary>
        /// The root folder of the archive, or null when the exception names no archive.
        /// </summary>
        public string StoragePath
        {
            get { return this.storagePath; }
        }
    }
}
