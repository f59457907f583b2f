/*
 * One archive device with id, name and drive, with Enabled stored as a short rather than a bool.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetArchiveDevices_Result
    {
        public int ArchiveDeviceId { get; set; }
        public string ArchiveDeviceName { get; set; }
        public string Drive { get; set; }
        public short Enabled { get; set; }
    }
}
