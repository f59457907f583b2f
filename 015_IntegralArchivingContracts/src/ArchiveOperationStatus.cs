using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
	/// <summary>
	/// This class is used to communicate the progress status of an archiving operation.
	/// </summary>
	[DataContract(Namespace="http://Integral.ArchiveUtility")]
	public class ArchiveOperationStatus
	{
        /// <summary>
        /// Plain backing fields; only the properties marked DataMember cross the wire, so renaming
        /// a property changes the contract while renaming a field does not.
        /// </summary>
        private long id;
        private ArchiveOperationType type;
        private ArchiveOperationResult result;
        private DateTime scheduledStartTime;
        private DateTime startTime;
        private DateTime endTime;
        /// <summary>
        /// Units of elapsed time are not fixed here; the remaining-time estimate is documented in
        /// decimal minutes.
        /// </summary>
        private double elapsedTime;
        /// <summary>
        /// No range check is made, so values outside 0 to 100 pass through unchanged.
        /// </summary>
        private int percentProgress;
        private double estimatedTimeRemaining;
        /// <summary>
        /// The archive guid is carried alongside the operation so a client can tell which source an
        /// update belongs to.
        /// </summary>
        private Guid archiveGuid;

        /// <summary>
        /// Gets or sets the archive source guid to which this instance applies.
        /// </summary>
        [DataMember]
        public System.Guid ArchiveGuid
        {
            // Exposed as a data member; DataContractSerializer orders members alphabetically
            // unless Order is set, so declaration order here does not affect the payload.
            get { return this.archiveGuid; }
            set { this.archiveGuid = value; }
        }

		/// <summary>
		/// Gets or sets the unique integer identifier of this instance.
		/// </summary>
		[DataMember]
        public long Id 
        {
            get { return this.id; }
            set { this.id = value; }
        }

		/// <summary>
		/// Gets or sets the type of this instance.
		/// </summary>
		[DataMember]
        public ArchiveOperationType Type 
        {
            get { return this.type; }
            set { this.type = value; }
        }

		/// <summary>
		/// Gets or sets the result of the archive operation.
		/// </summary>
		[DataMember]
        public ArchiveOperationResult Result 
        {
            get { return this.result; }
            set { this.result = value; }
        }

		/// <summary>
		/// Gets or sets the time at which the operation is scheduled to be performed.
		/// </summary>
		[DataMember]
        public DateTime ScheduledStartTime 
        {
            get { return this.scheduledStartTime; }
            set { this.scheduledStartTime = value; }
        }

		/// <summary>
		/// Gets or sets the time at which the operation started.
		/// </summary>
		[DataMember]
        public DateTime StartTime 
        {
            get { return this.startTime; }
            set { this.startTime = value; }
        }

		/// <summary>
		/// Gets or sets the time at which the operation ended, whether successful or unsuccessful.
		/// </summary>
		[DataMember]
        public DateTime EndTime 
        {
            get { return this.endTime; }
            set { this.endTime = value; }
        }

		/// <summary>
		/// Gets or sets the cumulative time computed for the operation.
		/// </summary>
		[DataMember]
        public double ElapsedTime 
        {
            get { return this.elapsedTime; }
            set { this.elapsedTime = value; }
        }

		/// <summary>
		/// Gets or sets the progress status of the operation.
		/// </summary>
		[DataMember]
        public int PercentProgress 
        {
            get { return this.percentProgress; }
            set { this.percentProgress = value; }
        }

		/// <summary>
		/// Gets or sets the estimated time remaining in decimal minutes of the operation.
		/// </summary>
		[DataMember]
        public double EstimatedTimeRemaining 
        {
            get { return this.estimatedTimeRemaining; }
            set { this.estimatedTimeRemaining = value; }
        }
	}
}
