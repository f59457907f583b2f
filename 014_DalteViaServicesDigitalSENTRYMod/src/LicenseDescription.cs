/*
 * Pairs a license key with a description string, and links it to the computer licenses and IP
 * camera descriptions that refer to it.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System.Collections.Generic;
    
    public class LicenseDescription
    {
        /// <summary>
        /// Both collections start as empty sets, so callers can add related items without checking
        /// for null.
        /// </summary>
        public LicenseDescription()
        {
            this.ComputerLicenses = new HashSet<ComputerLicense>();
            this.IPCameraDescriptions = new HashSet<IPCameraDescription>();
        }
    
        public string LicenseKey { get; set; }
        public string LicenseDescription1 { get; set; }
    
        public virtual ICollection<ComputerLicense> ComputerLicenses { get; set; }
        public virtual ICollection<IPCameraDescription> IPCameraDescriptions { get; set; }
    }
}
