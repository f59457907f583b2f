using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
	/// <summary>
	/// This class describes archive settings details.
	/// </summary>
	[DataContract(Namespace="http://Integral.ArchiveUtility")]
	public class ArchiveSettings
	{
        /// <summary>
        /// Settings are carried without validation; an empty name or zero limit is passed on as is.
        /// </summary>
        private string name;
        private DateTime startDate;
        /// <summary>
        /// No unit is stated for the limit here, while the status type reports sizes in bytes.
        /// </summary>
        private long sizeLimit;
        
        /// <summary>
        /// Gets or sets the archive name of this instance.
        /// </summary>
        [DataMember]
        public string Name 
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the start date of the archive in this instance.
        /// </summary>
        [DataMember]
        public System.DateTime StartDate 
        {
            get { return this.startDate; }
            set { this.startDate = value; }
        }

        /// <summary>
        /// Gets or sets the maximum size of the archive in this instance.
        /// </summary>
        [DataMember]
        public long SizeLimit 
        {
            get { return this.sizeLimit; }
            set { this.sizeLimit = value; }
        }
    }
}
