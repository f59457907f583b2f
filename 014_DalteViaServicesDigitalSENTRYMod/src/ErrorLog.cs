namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    /// <summary>
    /// The ErrorLog relates to messages displayed on the GEMErrorAlert tool that pops up on the desktop.  We repurposed this table
    /// as a system messaging table where a GEM browser window can request messages to display.
    /// </summary>
    public class ErrorLog
    {
        /// <summary>
        /// The acknowledgement fields below are meaningful only when RequiresAcknowledgment is
        /// true.
        /// </summary>
        public int ErrorLogId { get; set; }//Primary Key
        public DateTime ErrorTime { get; set; }
        public string Text { get; set; }
        public int Type { get; set; }//this refers to an Message Type definition table in the core data model
        public string OriginatingComputer { get; set; }
        public string OriginatingUser { get; set; }
        public bool RequiresAcknowledgment { get; set; }//whether the person needs to acknowledge that they have read the message
        public bool Acknowledged { get; set; }
        /// <summary>
        /// A nullable byte, so "no response" is different from a response of zero.
        /// </summary>
        public Nullable<byte> AcknowledgedResponse { get; set; }
        public Nullable<System.DateTime> AcknowledgeTime { get; set; }
        public string AcknowledgeComputer { get; set; }
        public string AcknowledgeUser { get; set; }
        public string AcknowledgeComment { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<int> ErrorCode { get; set; }//this refers to an ErrorCode Table in the core data model that indexes back to the message required to be displayed
        /// <summary>
        /// ErrorCount and LastErrorTime let a repeated error be counted instead of logged again.
        /// </summary>
        public Nullable<int> ErrorCount { get; set; }
        public Nullable<System.DateTime> LastErrorTime { get; set; }

    }
}
