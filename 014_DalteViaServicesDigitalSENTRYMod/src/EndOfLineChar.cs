/*
 * Entity for one end-of-line character option, stored as a decimal code with a text label and
 * linked to its DM by DMSID.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    /// <summary>
    /// End of Line characters for ReceiverMain.
    /// </summary>
    public class EndOfLineChar
    {
        public short EndOfLineDec { get; set; }
        public string EndOfLineText { get; set; }
        public DateTime? LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
