/*
 * Pairs an integer key with a string value; nothing else is held.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class StringData
    {
        public int KeyID { get; set; }
        public string StringValue { get; set; }
    }
}
