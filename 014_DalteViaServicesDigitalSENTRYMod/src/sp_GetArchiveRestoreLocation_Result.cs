/*
 * A restore drive paired with its MinFreeMB figure.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetArchiveRestoreLocation_Result
    {
        public string Drive { get; set; }
        public int MinFreeMB { get; set; }
    }
}
