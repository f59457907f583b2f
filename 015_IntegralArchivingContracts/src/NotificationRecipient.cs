using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Represents configuration settings for a recipient of
    /// notification messages sent by the Archiving Service.
    /// </summary>
    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class NotificationRecipient
    {
        #region [ Members ]

        // Fields
        private string emailAddress;
        /// <summary>
        /// Both flags may be false, in which case the recipient gets no messages.
        /// </summary>
        private bool notifyOnSuccess;
        /// <summary>
        /// Success and failure are independent, so a recipient can opt into either or both.
        /// </summary>
        private bool notifyOnFailure;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// The email address of the notification recipient.
        /// </summary>
        [DataMember]
        public string EmailAddress
        {
            get
            {
                return emailAddress;
            }
            set
            {
                emailAddress = value;
            }
        }

        /// <summary>
        /// Indicates whether the notification recipient should be
        /// notified when archival processes complete successfully.
        /// </summary>
        [DataMember]
        public bool NotifyOnSuccess
        {
            get
            {
                return notifyOnSuccess;
            }
            set
            {
                notifyOnSuccess = value;
            }
        }

        /// <summary>
        /// Indicates whether the notification recipient should be
        /// notified when archival processes complete with errors.
        /// </summary>
        [DataMember]
        public bool NotifyOnFailure
        {
            get
            {
                return notifyOnFailure;
            }
            set
            {
                notifyOnFailure = value;
            }
        }

        #endregion
    }
}
