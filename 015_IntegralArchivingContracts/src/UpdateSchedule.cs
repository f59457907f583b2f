using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
	[DataContract(Namespace="http://Integral.ArchiveUtility")]
	public class UpdateSchedule
	{
        /// <summary>
        /// Holds any Recurrence subclass; the KnownType list on Recurrence lets it round-trip over
        /// WCF. May be null.
        /// </summary>
        private Recurrence schedule;

        /// <summary>
        /// Creates an instance of UpdateSchedule class with no arguments.
        /// </summary>
        public UpdateSchedule()
        {
        }
        
        /// <summary>
        /// Creates an instance of UpdateSchedule class with the given Recurrence schedule.
        /// </summary>
        public UpdateSchedule(Recurrence schedule)
        {
            // Stores the reference as given, so later changes to that schedule show through here.
            this.schedule = schedule;
        }
        
        /// <summary>
        /// Gets ore sets the Recurrence schedule for this instance.
        /// </summary>
        [DataMember]
        public Recurrence Schedule 
        {
            get { return this.schedule; }
            set { this.schedule = value; }
        }
    }
}
