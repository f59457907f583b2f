using System;
using System.IO;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
	/// <summary>
	/// This class describes details of system drives available.
	/// </summary>
	[DataContract(Namespace="http://Integral.ArchiveUtility")]
	public class Drive
	{
        /// <summary>
        /// Mirrors the fields of System.IO.DriveInfo so drive details can be sent over WCF, since
        /// DriveInfo itself is not a data contract.
        /// </summary>
        private string name;
        private string volumeLabel;
        /// <summary>
        /// Uses the System.IO.DriveType enumeration, so its values follow that framework type.
        /// </summary>
        private DriveType driveType;
        private string fileSystem;
        /// <summary>
        /// When a drive is not ready, its label, file system and sizes may be unset.
        /// </summary>
        private bool isReady;
        private long totalSize;
        private long availableFreeSpace;
        /// <summary>
        /// Declared with the String alias; identical to string.
        /// </summary>
        private String rootFolderPath;

        /// <summary>
        /// Gets or sets the name of the drive in this instance.
        /// </summary>
        [DataMember]
        public string Name 
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the drive volume label of this instance.
        /// </summary>
        [DataMember]
        public string VolumeLabel 
        {
            get { return this.volumeLabel; }
            set { this.volumeLabel = value; }
        }

        /// <summary>
        /// Gets or sets the type of this instnace.
        /// </summary>
        [DataMember]
        public DriveType DriveType 
        {
            get { return this.driveType; }
            set { this.driveType = value; }
        }

        /// <summary>
        /// Gets or sets the file system of this instance.
        /// </summary>
        [DataMember]
        public string FileSystem 
        {
            get { return this.fileSystem; }
            set { this.fileSystem = value; }
        }

        /// <summary>
        /// Gets or sets the ready status of the drive in this instance.
        /// </summary>
        [DataMember]
        public bool IsReady 
        {
            get { return this.isReady; }
            set { this.isReady = value; }
        }

        /// <summary>
        /// Gets or sets the total storage space of the drive in this instance.
        /// </summary>
        [DataMember]
        public long TotalSize 
        {
            get { return this.totalSize; }
            set { this.totalSize = value; }
        }

        /// <summary>
        /// Gets or sets the available free space on the drive in this instance.
        /// </summary>
        [DataMember]
        public long AvailableFreeSpace 
        {
            get { return this.availableFreeSpace; }
            set { this.availableFreeSpace = value; }
        }

        /// <summary>
        /// Gets or sets the root folder path of the drive in this instance.
        /// </summary>
        [DataMember]
        public string RootFolderPath
        {
            get { return this.rootFolderPath; }
            set { this.rootFolderPath = value; }
        }
    }
}
