using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Represents the retention of archived data in the storage managed by an Archiver.
    /// </summary>
    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class RetentionSpecification : ICloneable
    {
        #region [ Members ]

        // Fields
        private RetentionPolicy retentionPolicy;
        /// <summary>
        /// Zero by default; meaningful only under the SpecifiedPeriod policy.
        /// </summary>
        private int retentionPeriod;

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// A parameterless constructor used for deserialization.
        /// </summary>
        public RetentionSpecification()
        {
            // Without an explicit policy, data is kept forever.
            retentionPolicy = RetentionPolicy.RetainForever;
        }

        /// <summary>
        /// Creates an instance of the RetentionSpecification with the given retention policy and retention period.
        /// </summary>
        /// <param name="retentionPolicy">The policy that determines when data should not be archived.</param>
        /// <param name="retentionPeriod">The number of months of data that should not be archived.</param>
        public RetentionSpecification(RetentionPolicy retentionPolicy, int retentionPeriod)
        {
            this.retentionPolicy = retentionPolicy;
            this.retentionPeriod = retentionPeriod;
        }

        #endregion

        #region [ Properties ]

        /// <summary>
        /// The policy that determines when data should not be archived.
        /// </summary>
        [DataMember]
        public RetentionPolicy Policy
        {
            get
            {
                return retentionPolicy;
            }
            set
            {
                retentionPolicy = value;
            }
        }

        /// <summary>
        /// If <see cref="Policy"/> is equal to <see cref="RetentionPolicy.SpecifiedPeriod"/>,
        /// <see cref="Period"/> is the number of months of data that should not be archived,
        /// relative to the current time. Otherwise, it does not have any meaning.
        /// </summary>
        [DataMember]
        public int Period
        {
            get
            {
                return retentionPeriod;
            }
            set
            {
                retentionPeriod = value;
            }
        }

        #endregion

        #region [ Distinguished Public Methods ]

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer value representing the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Built from the same two fields Equals compares, so equal instances hash alike.
            return retentionPolicy.GetHashCode() ^ retentionPeriod.GetHashCode();
        }

        /// <summary>
        /// Determines whether this instance equals the given retention policy.
        /// </summary>
        /// <param name="obj">The object to compare to for equality.</param>
        /// <returns>True if <paramref name="obj"/> can be cast to <see cref="RetentionSpecification"/> and all properties are equal. False otherwise.</returns>
        public override bool Equals(object obj)
        {
            RetentionSpecification that = obj as RetentionSpecification;
            if (that == null)
            {
                return false;
            }

            // Period is compared even when the policy ignores it, so two RetainForever specs with
            // different periods are unequal.
            return (retentionPolicy == that.retentionPolicy && retentionPeriod == that.retentionPeriod);
        }

       #endregion

        #region [ Default Public Methods ]

        /// <summary>
        /// Creates a clone of this retention.
        /// </summary>
        /// <returns>The clone of this retention as an object.</returns>
        public object Clone()
        {
            // A shallow copy suffices because both fields are value types.
            return MemberwiseClone();
        }

        #endregion
    }
}
