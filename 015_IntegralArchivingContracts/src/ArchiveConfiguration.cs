using System;
using Recurrence = Integral.Archiving.Contracts.Recurrence;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Represents the configurable settings for an Archive.
    /// </summary>
    [Serializable]
    public class ArchiveConfiguration
    {
        #region [ Members ]

        // Fields
        private string storageLocation;
        /// <summary>
        /// Refers to the same abstract Recurrence used by UpdateSchedule; being [Serializable],
        /// binary serialization copies the actual subclass.
        /// </summary>
        private Recurrence updateSchedule;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// The location of the archive.
        /// </summary>
        public string StorageLocation
        {
            get
            {
                return storageLocation;
            }
            set
            {
                storageLocation = value;
            }
        }

        /// <summary>
        /// The schedule for updates to the archive.
        /// </summary>
        public Recurrence UpdateSchedule
        {
            get
            {
                return updateSchedule;
            }
            set
            {
                updateSchedule = value;
            }
        }

        #endregion
    }
}
