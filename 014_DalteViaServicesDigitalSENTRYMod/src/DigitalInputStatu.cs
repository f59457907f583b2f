namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    /// <summary>
    /// This is the table that provides status updates of digital input points.   This is not required, the ServerMain application can send status updates directly to the
    /// DisplayManager.  However if an application requests ongoing acknowledgements, this information will be avilable through this table.  
    /// </summary>
    public class DigitalInputStatu
    {
        /// <summary>
        /// Keyed by the input point id, so each point has at most one status row.
        /// </summary>
        public int DigitalInputPointId { get; set; }
        public bool Closed { get; set; }
        /// <summary>
        /// LastUpdateTime is separate from LastUpdated and the two should not be merged.
        /// </summary>
        public DateTime? LastUpdateTime{ get; set; }
        public DateTime? LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual DigitalInputDevice DigitalInputDevice { get; set; }
    }
}
