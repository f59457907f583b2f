/*
 * One key and description pair.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetActivityUsers_Result
    {
        public int KeyId { get; set; }
        public string Description { get; set; }
    }
}
