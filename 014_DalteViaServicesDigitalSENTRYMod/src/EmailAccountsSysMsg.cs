/*
 * Pairs a message type number with a string of email accounts.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class EmailAccountsSysMsg
    {
        public int MessageType { get; set; }
        public string EmailAccounts { get; set; }
    }
}
