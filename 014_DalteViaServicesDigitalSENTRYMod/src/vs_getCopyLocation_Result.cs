/*
 * Carries two nullable int columns, Column1 and Column2.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getCopyLocation_Result
    {
        public Nullable<int> Column1 { get; set; }
        public Nullable<int> Column2 { get; set; }
    }
}
