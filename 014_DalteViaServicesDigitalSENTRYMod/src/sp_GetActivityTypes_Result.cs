/*
 * One activity type with its key and an Admin flag.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetActivityTypes_Result
    {
        public int KeyId { get; set; }
        public string ActivityType { get; set; }
        public bool Admin { get; set; }
    }
}
