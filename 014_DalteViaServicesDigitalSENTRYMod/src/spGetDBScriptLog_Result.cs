/*
 * One database script log row: when and by whom the script ran, its own and build dates, the
 * version before and after, and a description.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class spGetDBScriptLog_Result
    {
        public System.DateTime ScriptRunDate { get; set; }
        public string ScriptRunBy { get; set; }
        public System.DateTime ScriptDateTime { get; set; }
        public System.DateTime ScriptBuildDate { get; set; }
        public string CurrentDBVersion { get; set; }
        public string NewDBVersion { get; set; }
        public string ScriptDescription { get; set; }
    }
}
