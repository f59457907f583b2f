/*
 * Holds a user's current and previous token, the token expiry and three bool permissions: Live,
 * Recorded and Admin.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class WindowsAuthentication
    {
        public string Username { get; set; }
        public string Token { get; set; }
        public string PreviousToken { get; set; }
        public System.DateTime TokenExpires { get; set; }
        public bool Live { get; set; }
        public bool Recorded { get; set; }
        public bool Admin { get; set; }
    }
}
