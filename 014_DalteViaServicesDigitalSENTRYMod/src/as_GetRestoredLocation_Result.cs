/*
 * Row pairing a drive string with an int MinFreeMB value.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class as_GetRestoredLocation_Result
    {
        public string Drive { get; set; }
        public int MinFreeMB { get; set; }
    }
}
