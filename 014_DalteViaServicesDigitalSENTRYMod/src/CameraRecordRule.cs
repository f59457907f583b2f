/*
 * Links a camera to a numbered record rule, with short image flags and references to both the
 * camera and the rule.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class CameraRecordRule
    {
        public int CameraId { get; set; }
        public byte RuleNumber { get; set; }
        public short ImageFlags { get; set; }

        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual RecordRule RecordRule { get; set; }
    }
}
