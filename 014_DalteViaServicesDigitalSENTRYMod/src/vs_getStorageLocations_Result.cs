/*
 * Pairs a storage location id with its drive string.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_getStorageLocations_Result
    {
        public int StorageLocationId { get; set; }
        public string Drive { get; set; }
    }
}
