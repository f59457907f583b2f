using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
	/// <summary>
	/// This class describes details of system folders available.
	/// </summary>
	[DataContract(Namespace="http://Integral.ArchiveUtility")]
	public class Folder
	{
        /// <summary>
        /// A transferable description of a folder; nothing here checks that the path, parent and
        /// subfolders agree.
        /// </summary>
        private string name;
        private string path;
        /// <summary>
        /// Exists is a reported flag, so a folder may be sent with Exists false and other fields
        /// empty.
        /// </summary>
        private bool exists;
        private bool isRootFolder;
        private string driveName;
        private string parentFolderPath;
        /// <summary>
        /// Subfolders are sent as full paths rather than nested Folder objects, keeping each
        /// message one level deep; the array may be null.
        /// </summary>
        private string[] subFolderPaths;

        /// <summary>
        /// Gets or sets the name of the folder in this instance.
        /// </summary>
        [DataMember]
        public string Name 
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the full path of the folder in this instance.
        /// </summary>
        [DataMember]
        public string Path 
        {
            get { return this.path; }
            set { this.path = value; }
        }

        /// <summary>
        /// Gets or sets the existence status of the folder in this instance.
        /// </summary>
        [DataMember]
        public bool Exists 
        {
            get { return this.exists; }
            set { this.exists = value; }
        }

        /// <summary>
        /// Gets or sets the root folder status of this instance.
        /// </summary>
        [DataMember]
        public bool IsRootFolder 
        {
            get { return this.isRootFolder; }
            set { this.isRootFolder = value; }
        }

        /// <summary>
        /// Gets or sets the drive name of this instance.
        /// </summary>
        [DataMember]
        public string DriveName 
        {
            get { return this.driveName; }
            set { this.driveName = value; }
        }

        /// <summary>
        /// Gets or sets the parent folder path of this instance.
        /// </summary>
        [DataMember]
        public string ParentFolderPath 
        {
            get { return this.parentFolderPath; }
            set { this.parentFolderPath = value; }
        }

        /// <summary>
        /// Gets or sets the sub folder(s) of this instance.
        /// </summary>
        [DataMember]
        public String[] SubFolderPaths 
        {
            get { return this.subFolderPaths; }
            set { this.subFolderPaths = value; }
        }
    }
}
