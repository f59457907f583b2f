/*
 * Ties one license key to a computer by id and by reference, with a camera limit and a license
 * description.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class ComputerLicense
    {
        public string LicenseKey { get; set; }
        public int ComputerId { get; set; }
        public short MaxCameras { get; set; }

        public virtual Computer Computer { get; set; }
        public virtual LicenseDescription LicenseDescription { get; set; }
    }
}
