/*
 * Holds serial port settings for an input device: active flag, com type id, Column1, baud rate,
 * parity, maximum line size, stop bits and up to three optional end-of-line values, each nullable.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getChangedSerialInputDeviceData_Result
    {
        public bool Active { get; set; }
        public int SerialComTypeId { get; set; }
        public string Column1 { get; set; }
        public int Baudrate { get; set; }
        public short Parity { get; set; }
        public short MaxLineSize { get; set; }
        public short StopBits { get; set; }
        public Nullable<short> EndOfLine1 { get; set; }
        public Nullable<short> EndOfLine2 { get; set; }
        public Nullable<short> EndOfLine3 { get; set; }
    }
}
