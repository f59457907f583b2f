namespace DalteViaServices.DigitalSENTRYModel
{
    using System.Collections.Generic;

    /// <summary>
    /// This table identifies and describes an IP camera.
    /// </summary>
    public class IPCameraDescription
    {
        /// <summary>
        /// The collection starts empty, so IPCameras is never null on a new instance.
        /// </summary>
        public IPCameraDescription()
        {
            this.IPCameras = new HashSet<IPCamera>();
        }
    
        public int ID { get; set; }//primary key
        public string Description { get; set; }//the name of the device
        /// <summary>
        /// LicenseKey is a string that goes with the LicenseDescription navigation.
        /// </summary>
        public string LicenseKey { get; set; }
    
        public virtual LicenseDescription LicenseDescription { get; set; }
        public virtual ICollection<IPCamera> IPCameras { get; set; }
    }
}
