using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Represents the settings for notification e-mails that are
    /// sent to the given recipients by the Archiving Service.
    /// </summary>
    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class NotificationMessageSettings
    {
        #region [ Members ]

        // Fields
        private string senderAddress;
        /// <summary>
        /// Separate subjects let recipients tell the outcome apart without opening the message.
        /// </summary>
        private string successSubject;
        private string failureSubject;
        /// <summary>
        /// The recipient array may be null or empty; nothing here requires at least one entry.
        /// </summary>
        private NotificationRecipient[] recipients;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// The e-mail address used as the sender of the notification e-mail.
        /// </summary>
        [DataMember]
        public string NotificationSenderAddress
        {
            // The property name differs from its field name; the DataMember uses the property name
            // on the wire.
            get
            {
                return senderAddress;
            }
            set
            {
                senderAddress = value;
            }
        }

        /// <summary>
        /// The subject to be used for notification e-mails
        /// that indicate the operation was successful.
        /// </summary>
        [DataMember]
        public string SuccessNotificationSubject
        {
            get
            {
                return successSubject;
            }
            set
            {
                successSubject = value;
            }
        }

        /// <summary>
        /// The subject to be used for notification e-mails
        /// that indicate the operation finished with errors.
        /// </summary>
        [DataMember]
        public string FailureNotificationSubject
        {
            get
            {
                return failureSubject;
            }
            set
            {
                failureSubject = value;
            }
        }

        /// <summary>
        /// The notification message recipients.
        /// </summary>
        [DataMember]
        public NotificationRecipient[] NotificationRecipients
        {
            get
            {
                return recipients;
            }
            set
            {
                recipients = value;
            }
        }

        #endregion
    }
}
