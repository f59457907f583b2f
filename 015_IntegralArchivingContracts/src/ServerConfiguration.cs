using System;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Represents the complete configuration of the server process.
    /// </summary>
    [Serializable()]
    public class ServerConfiguration
    {
        /// <summary>
        /// The class is marked Serializable, so its private field names form the stored shape;
        /// renaming a field breaks data saved earlier. The arrays are stored by reference and may
        /// be null until assigned.
        /// </summary>
        private ArchiveConfiguration[] archives;
        /// <summary>
        /// Gets or sets an array containing the configuration of attached archives. 
        /// </summary>
        public ArchiveConfiguration[] Archives
        {
            get { return archives; }
            set { archives = value; }
        }
        private RecorderConfiguration[] recorders;
        /// <summary>
        /// Gets or sets an array containing the the configuration of recording servers. 
        /// </summary>
        public RecorderConfiguration[] Recorders
        {
            get { return recorders; }
            set { recorders = value; }
        }
        /// <summary>
        /// Null until assigned. The setter checks nothing, so a caller must handle a missing value.
        /// </summary>
        private SmtpServerSettings smtpServerSettings;
        /// <summary>
        /// Gets or sets the settings of the SMTP server used to send failed operation notifications.
        /// </summary>
        public SmtpServerSettings SmtpServerSettings
        {
            get { return smtpServerSettings; }
            set { smtpServerSettings = value; }
        }
        /// <summary>
        /// Null until assigned, like the SMTP settings above it.
        /// </summary>
        private NotificationMessageSettings notificationMessageSettings;
        /// <summary>
        /// Gets or sets the settings used to compose failed operation notifications.
        /// </summary>
        public NotificationMessageSettings NotificationMessageSettings
        {
            get { return notificationMessageSettings; }
            set { notificationMessageSettings = value; }
        }
    }
}
