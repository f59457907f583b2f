/*
 * One alert email recipient with a severity, a byte of flags, and an optional image type, width,
 * height and quality.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_GetActiveAlertEmail_Result
    {
        public string EmailAddress { get; set; }
        public int Severity { get; set; }
        public byte Flags { get; set; }
        public Nullable<short> ImageType { get; set; }
        public Nullable<short> Width { get; set; }
        public Nullable<short> Height { get; set; }
        public Nullable<byte> Quality { get; set; }
    }
}
