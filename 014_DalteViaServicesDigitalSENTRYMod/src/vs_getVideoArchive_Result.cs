/*
 * Pairs an optional camera with a path name string.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getVideoArchive_Result
    {
        public Nullable<int> Camera { get; set; }
        public string PathName { get; set; }
    }
}
