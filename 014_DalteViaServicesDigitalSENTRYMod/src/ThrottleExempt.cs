/*
 * Pairs a TCP/IP address string with a DMSID and the matching DM reference.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ThrottleExempt
    {
        public string TCPIPAddress { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
