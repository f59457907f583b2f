/*
 * Returns a minimum free megabyte count and a reserved-for-storage flag.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_updateStorageLocation_Result
    {
        public int MinfreeMB { get; set; }
        public bool ReservedForStorage { get; set; }
    }
}
