/*
 * Plain record of one database upgrade script run: who ran it, when it ran, the script's own dates
 * and description, and the versions before and after.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class DBUpgradeLog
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
