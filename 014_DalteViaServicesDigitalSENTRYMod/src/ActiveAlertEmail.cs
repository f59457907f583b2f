/*
 * Plain data holder pairing an email address with an int severity and byte flags, plus image
 * settings that are optional.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ActiveAlertEmail
    {
        public string EmailAddress { get; set; }
        public int Severity { get; set; }
        public byte Flags { get; set; }
        /// <summary>
        /// All four image settings default to null, and each can be set without the others.
        /// </summary>
        public Nullable<short> ImageType { get; set; }
        public Nullable<short> Width { get; set; }
        public Nullable<short> Height { get; set; }
        public Nullable<byte> Quality { get; set; }
    }
}
