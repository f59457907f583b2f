using System;
using System.Runtime.Serialization;
using Integral.Archiving;

namespace Integral.Archiving.Contracts
{
	/// <summary>
	/// This class describes current details of archiving including updates scheduling and
	/// operation status of current and last update operation.
	/// </summary>
	[DataContract(Namespace="http://Integral.ArchiveUtility")]
	public class ArchiveStatus
	{
		#region [ Members ]

        /// <summary>
        /// A snapshot for display; the numbers are not kept consistent with each other by this
        /// type.
        /// </summary>
        private string storageLocation;
        private long size;
        private long availableSpace;
        /// <summary>
        /// Free space on the volume can differ from the archive's own available space, which may be
        /// capped separately.
        /// </summary>
        private long storageFreeSpace;
        private DateTime nextUpdateTime;
        /// <summary>
        /// Either operation status may be null, for example before any update has run or when
        /// nothing is executing.
        /// </summary>
        private ArchiveOperationStatus lastUpdateStatus;
        private ArchiveOperationStatus currentOpStatus;

		#endregion

		#region [ Properties ]
 
		/// <summary>
		/// Gets or sets the root storage location of the archive in this instance.
		/// </summary>
		[DataMember]
        public string StorageLocation 
        {
            get { return this.storageLocation; }
            set { this.storageLocation = value; }
        }

		/// <summary>
		/// Gets or sets the current size (in bytes) of the archive in this instance.
		/// </summary>
		[DataMember]
        public long Size 
        {
            get { return this.size; }
            set { this.size = value; }
        }

		/// <summary>
		/// Gets or sets the space available (in bytes) for expansion of the archive in this instance.
		/// </summary>
		[DataMember]
        public long AvailableSpace 
        {
            get { return this.availableSpace; }
            set { this.availableSpace = value; }
        }

		/// <summary>
		/// Gets or sets the free space (in bytes) available on the archive storage volume for the archive in this instance.
		/// </summary>
		[DataMember]
        public long StorageFreeSpace 
        {
            get { return this.storageFreeSpace; }
            set { this.storageFreeSpace = value; }
        }

		/// <summary>
		/// Gets or sets the next update times of the archive in this instance.
		/// </summary>
		[DataMember]
        public DateTime NextUpdateTime 
        {
            get { return this.nextUpdateTime; }
            set { this.nextUpdateTime = value; }
        }

		/// <summary>
		/// Gets or sets the status of the last update operation of the archive in this instance.
		/// </summary>
		[DataMember]
        public ArchiveOperationStatus LastUpdateStatus 
        {
            get { return this.lastUpdateStatus; }
            set { this.lastUpdateStatus = value; }
        }

        /// <summary>
        /// Gets or sets the logged status that represents the operation currently being executed by the archive in this instance.
        /// </summary>
        [DataMember]
        public ArchiveOperationStatus CurrentOperationStatus 
        {
            get { return this.currentOpStatus; }
            set { this.currentOpStatus = value; }
        }

		#endregion
    }
}
