/*
 * Describes one camera record rule: image flags, rule number, delete type, hours to keep and a
 * sort key.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vs_getCameraRecordRules_Result
    {
        public short ImageFlags { get; set; }
        public byte RuleNumber { get; set; }
        public byte DeleteType { get; set; }
        public int HoursToKeep { get; set; }
        public int SortByMe { get; set; }
    }
}
