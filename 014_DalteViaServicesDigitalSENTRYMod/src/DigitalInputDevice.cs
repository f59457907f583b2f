namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A Digital Input Device (also known as DigitalInput Module, MultiBurst II Board, AD Converter(s))
    /// This defines visible devices connected to the actual server computer
    /// </summary>
    public class DigitalInputDevice
    {
        /// <summary>
        /// The collection is created up front, so DigitalInputPoints is never null on a new
        /// instance and points can be added before it is saved.
        /// </summary>
        public DigitalInputDevice()
        {
            this.DigitalInputPoints = new HashSet<DigitalInputPoint>();
        }

        public int DigitalDeviceId { get; set; }//PrimaryKey

        /// <summary>
        /// Nullable, so a device can exist without a device type.
        /// </summary>
        public int? DigitalInputDeviceTypeId { get; set; }
        public int DigitalInputDeviceNumber { get; set; }
        public int ComputerId { get; set; }
        public int MaxInputs { get; set; }
        public DateTime? LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        /// <summary>
        /// Ties the device to its DM row by the DMSID Guid, which is the key of DM.
        /// </summary>
        public System.Guid DMSID { get; set; }

        public virtual DM DM { get; set; }
        public virtual DigitalInputDeviceType DigitalInputDeviceType { get; set; }
        public virtual ICollection<DigitalInputPoint> DigitalInputPoints { get; set; }
        /// <summary>
        /// A single reference to a status row, not a collection.
        /// </summary>
        public virtual DigitalInputStatu DigitalInputStatu { get; set; }
    }
}
