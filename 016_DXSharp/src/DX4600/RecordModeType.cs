/*
 * Recording modes as a 32-bit int, from REC_MODE_NORECORD at 0 to REC_MODE_ATMPOS at 5.
 */
namespace DXSharp.DX4600
{
    public enum RecordModeType : int
    {
        REC_MODE_NORECORD = 0,
        REC_MODE_INSTANT,
        REC_MODE_NORMAL,
        REC_MODE_ALARM,
        REC_MODE_MOTION,
        REC_MODE_ATMPOS
    }
}
