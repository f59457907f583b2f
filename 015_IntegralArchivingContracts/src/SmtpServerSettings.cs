using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
    /// <summary>
    /// Represents the configuration settings for the SMTP server.
    /// </summary>
    [DataContract(Namespace="http://Integral.ArchiveUtility")]
    public class SmtpServerSettings
    {
        #region [ Members ]

        // Fields
        private string address;
        /// <summary>
        /// No default is set, so the port is zero until assigned.
        /// </summary>
        private int port;
        private bool requiresAuthentication;
        private string userName;
        /// <summary>
        /// Only ciphertext is carried; encryption and decryption happen outside this type.
        /// </summary>
        private byte[] encryptedPassword;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// The server's IP address.
        /// </summary>
        [DataMember]
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        /// <summary>
        /// The server's port number.
        /// </summary>
        [DataMember]
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }

        /// <summary>
        /// Whether the server requires authentication.
        /// </summary>
        [DataMember]
        public bool RequiresAuthentication
        {
            // When this is false, the user name and password are not needed for sending.
            get
            {
                return requiresAuthentication;
            }
            set
            {
                requiresAuthentication = value;
            }
        }

        /// <summary>
        /// The server's username.
        /// </summary>
        [DataMember]
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// The encrypted password that will be used in
        /// authentication with the SMTP server.
        /// </summary>
        [DataMember]
        public byte[] EncryptedPassword
        {
            get
            {
                return encryptedPassword;
            }
            set
            {
                encryptedPassword = value;
            }
        }

        #endregion
    }
}
