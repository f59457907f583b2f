/*
 * Locates an audio file by drive, file date, file number and storage location id.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_getAudioFiles_Result
    {
        public string Drive { get; set; }
        public short FileDate { get; set; }
        public int FileNumber { get; set; }
        public int StorageLocationId { get; set; }
    }
}
