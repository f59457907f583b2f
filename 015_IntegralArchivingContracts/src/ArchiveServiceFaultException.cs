using System;
using System.Runtime.Serialization;

namespace Integral.Archiving.Contracts
{
	/// <summary>
	/// Serializable detailed information for fault exceptions caused in WCF service operations.
	/// </summary>
	[DataContract(Namespace="http://Integral.ArchiveUtility")]
	public class ArchiveServiceFaultException
	{
        /// <summary>
        /// These three strings form the detail of a WCF fault; any may be null when received.
        /// </summary>
        private string serverOperation;
        private string serverMessage;
        private string serverStackTrace;

		/// <summary>
		/// Gets or sets the service operation generating the fault exception.
		/// </summary>
		[DataMember]
        public string ServerOperation 
        {
            get { return this.serverOperation; }
            set { this.serverOperation = value; }
        }

		/// <summary>
		/// Gets or sets summary message describing the fault exception.
		/// </summary>
		[DataMember]
        public string ServerMessage 
        {
            get { return this.serverMessage; }
            set { this.serverMessage = value; }
        }

		/// <summary>
		/// Gets or sets the detailed call stack information on the fault exception.
		/// </summary>
		[DataMember]
        public string ServerStackTrace 
        {
            // The server stack trace crosses the service boundary to the client as plain text.
            get { return this.serverStackTrace; }
            set { this.serverStackTrace = value; }
        }
    }
}
