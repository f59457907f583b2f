/*
 * Carries six nullable columns of mixed types, int, string, short, int, byte and int, named only
 * Column1 to Column6.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getFileToCopy_Result
    {
        public Nullable<int> Column1 { get; set; }
        public string Column2 { get; set; }
        public Nullable<short> Column3 { get; set; }
        public Nullable<int> Column4 { get; set; }
        public Nullable<byte> Column5 { get; set; }
        public Nullable<int> Column6 { get; set; }
    }
}
