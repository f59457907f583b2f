/*
 * Four unnamed nullable decimal columns from a database size check; the query that fills them sets
 * their meaning.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_DSDatabaseSizeCheck_Result
    {
        public Nullable<decimal> Column1 { get; set; }
        public Nullable<decimal> Column2 { get; set; }
        public Nullable<decimal> Column3 { get; set; }
        public Nullable<decimal> Column4 { get; set; }
    }
}
