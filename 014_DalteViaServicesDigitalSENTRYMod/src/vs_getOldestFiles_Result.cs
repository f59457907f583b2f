/*
 * Pairs a video archive id with a string Column1.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_getOldestFiles_Result
    {
        public int VideoArchiveId { get; set; }
        public string Column1 { get; set; }
    }
}
