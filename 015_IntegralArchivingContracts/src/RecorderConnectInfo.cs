using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
	/// <summary>
	/// Represents the configuration settings for connecting to the data server
	/// of a recorder application on the power transmission system.
	/// </summary>
	[DataContract(Namespace="http://Integral.ArchiveUtility")]
	public class RecorderConnectInfo
	{
		#region [ Members ]

		// Fields
		private string ipAddress;
		/// <summary>
		/// Only needed when the data server runs under the HDA.exe runtime; otherwise it may be
		/// blank.
		/// </summary>
		private string systemIpAddress;
		/// <summary>
		/// Default port used when no value is supplied; deserialization through
		/// DataContractSerializer does not run field initializers, so a missing member there yields
		/// zero instead.
		/// </summary>
		private int ipPort = 18772;
		private string login;
		private Guid sourceGuid;
        /// <summary>
        /// Carries the password only in encrypted form.
        /// </summary>
        private byte[] encryptedPassword;

        #endregion

        #region [ Properties ]

		/// <summary>
		/// The system IP address of the Data server service to which we need to connect
		/// in the case that it is running under the HDA.exe runtime.
		/// This is the IP address of the system on which the data server service is running.
		/// Can be blank if the service is not running under the specified runtime.
		/// </summary>
		[DataMember]
		public string SystemIPAddress
		{
			get
			{
				return systemIpAddress;
			}
			set
			{
				systemIpAddress = value;
			}
		}

		/// <summary>
		/// The IP address of the Data server service to which we need to connect.
		/// </summary>
		[DataMember]
		public string IPAddress
		{
			get
			{
				return ipAddress;
			}
			set
			{
				ipAddress = value;
			}
		}

		/// <summary>
		/// The IP port of the remote service to which we will connect.
		/// </summary>
		[DataMember]
		public int IPPort
		{
			get
			{
				return ipPort;
			}
			set
			{
				ipPort = value;
			}
		}

		/// <summary>
		/// The login of the user we are using to connect to the Data server.
		/// </summary>
		[DataMember]
		public string Login
		{
			get
			{
				return login;
			}
			set
			{
				login = value;
			}
		}

        /// <summary>
        /// The encrypted password that will be used in
        /// authentication with the recorder system.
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

		/// <summary>
		/// The GUID associated with the source of the device to which we need to connect.
		/// </summary>
		[DataMember]
		public Guid SourceGuid
		{
			get
			{
				return sourceGuid;
			}
			set
			{
				sourceGuid = value;
			}
		}

		#endregion
	}
}
