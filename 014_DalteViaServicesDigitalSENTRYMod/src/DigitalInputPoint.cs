namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This definess Digital Input Points, physical alarm points on AD converter boards, also known as Alarm Inputs on Multiburst II boards
    /// </summary>
    public class DigitalInputPoint
    {
        /// <summary>
        /// The collection starts empty, so ZoneDigitalConfigs is never null on a new instance.
        /// </summary>
        public DigitalInputPoint()
        {
            this.ZoneDigitalConfigs = new HashSet<ZoneDigitalConfig>();
        }
    
        public int DigitalInputPointId { get; set; }
        /// <summary>
        /// This is a string, not a number, so sorting or comparing it is done as text.
        /// </summary>
        public string DigitalInputPointNumber { get; set; }//physical alarm input number
        public int DigitalInputDeviceId { get; set; }
        public string DigitalInputPointName { get; set; }
        /// <summary>
        /// Tells whether the input's resting state is open.
        /// </summary>
        public bool NormallyOpen { get; set; }
        public DateTime? LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual DigitalInputDevice DigitalInputDevice { get; set; }
        public virtual ICollection<ZoneDigitalConfig> ZoneDigitalConfigs { get; set; }
    }
}
