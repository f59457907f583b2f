using System;
using System.ServiceModel;
using System.Security.Cryptography;

using Integral.Common.Utility;
using Integral.Common.Password;

namespace Syraro
{
    /// <summary>
    /// Plain field holder with a parameterless constructor.
    /// </summary>
    public class CameraData
    {
        public int cameraID;
        public string cameraName;
        public bool recordAudio;
        public CameraData() { }
    }

    /// <summary>
    /// Plain field holder with a parameterless constructor.
    /// </summary>
    public class CamAudioAssociation
    {
        public int cameraId;
        public int videoInputDeviceId;
        public int channelNumber;
        public CamAudioAssociation() { }
    }

    /// <summary>
    /// Represents an unknown alarm that the IntegralApplication is not aware of.
    /// </summary>
    public class UnacknowledgedAlarm : IEquatable<UnacknowledgedAlarm>
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the event id.
        /// </summary>
        /// <value>
        /// The event id.
        /// </value>
        public int EventId { get; set; }

        /// <summary>
        /// Gets or sets the name of the system.
        /// </summary>
        /// <value>
        /// The name of the system.
        /// </value>
        public string SystemName { get; set; }

        /// <summary>
        /// Gets or sets the system ip address.
        /// </summary>
        /// <value>
        /// The system ip address.
        /// </value>
        public string SystemIp { get; set; }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>true if the specified <see cref="System.Object"/> is equal to this instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Equality uses all three fields. The same EventId on two different systems gives two
            // distinct alarms.
            bool result = true;
            if (obj == null || !(obj is UnacknowledgedAlarm))
                result = false;
            else
            {
                result &= EventId == (obj as UnacknowledgedAlarm).EventId;
                result &= SystemName == (obj as UnacknowledgedAlarm).SystemName;
                result &= SystemIp == (obj as UnacknowledgedAlarm).SystemIp;
            }

            return result;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            int hashCode = 0;
            // Uses the same three fields as Equals, so equal alarms give equal hash codes.
            hashCode = EventId.GetHashCode();
            hashCode ^= SystemIp.GetHashCode();
            hashCode ^= SystemName.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        public bool Equals(UnacknowledgedAlarm other)
        {
            bool result = true;

            if (other == null)
                result = false;
            else
                result &= Equals((object)other);

            return result;
        }
        #endregion Public Methods

        #region Constructor
        public UnacknowledgedAlarm()
        {
            EventId = 0;
            // The strings start empty rather than null, so GetHashCode works on a freshly built
            // instance.
            SystemName = String.Empty;
            SystemIp = String.Empty;
        }
        #endregion Constructor
    }
}
