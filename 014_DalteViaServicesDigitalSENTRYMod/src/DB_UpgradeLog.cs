/*
 * Plain record of one upgrade step, holding the from and to versions, the script name, the config
 * parameter version, the user and the date.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class DB_UpgradeLog
    {
        public DateTime UpgradeDate { get; set; }
        public string UpgradeFrom { get; set; }
        public string UpgradeTo { get; set; }
        public string ScriptName { get; set; }
        public string ConfigParmsVersion { get; set; }
        public string UpgradeBy { get; set; }
    }
}
