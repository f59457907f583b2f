/*
 * Holds a user's name, optional password expiry, status value and login attempt count, the last
 * two as plain ints.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class UserAccount
    {
        public string UserName { get; set; }
        public Nullable<System.DateTime> PasswordExpiration { get; set; }
        public int Status { get; set; }
        public int LoginAttempts { get; set; }
    }
}
