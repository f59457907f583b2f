namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    /// <summary>
    /// This is the table that lists email account(s) for reporting INFO, WARNING and CRITICAL email alerts
    /// </summary>
    public class EmailAccount
    {
        /// <summary>
        /// The account name is the primary key, so an account appears only once per table.
        /// </summary>
        public string AccountName { get; set; }//primary key
        /// <summary>
        /// These three flags choose the INFO, WARNING and CRITICAL alert levels separately.
        /// </summary>
        public bool InformationalMessages { get; set; }
        public bool WarningMessages { get; set; }
        public bool CriticalMessages { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
