/*
 * One activity log row: when it was logged, the user, the activity type, a description and an IP
 * address.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_FllogByUsrObj_Result
    {
        public System.DateTime Date_Logged { get; set; }
        public string User { get; set; }
        public string Activity_Type { get; set; }
        public string Description { get; set; }
        public string IP_Address { get; set; }
    }
}
