/*
 * Records an IP address, originating computer and error code combination, tied to a DM row through
 * its Guid.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class MessageIgnore
    {
        public string IPAddress { get; set; }
        public string OriginatingComputer { get; set; }
        public int ErrorCode { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
