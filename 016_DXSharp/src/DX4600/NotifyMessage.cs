/*
 * Notification codes numbered 1 to 9 in declaration order, then 11 and 12 set explicitly, so no
 * member has the value 10.
 */
namespace DXSharp.DX4600
{
    public enum NotifyMessage: uint
    {
        DVR_VIDEO_LOSS = 1,
        DVR_ALARM_INPUT,
        DVR_ALARM_OUTPUT,
        DVR_MOTION_EVENT,
        DVR_VLOSS_EVENT,
        DVR_HDD_FULL,
        DVR_BAD_HADD,
        DVR_ADMIN_PWCHANGE,
        DVR_LOG_FULL_WARNING,
        DVR_SW_INFO = 11,
        DVR_RECORD_STATUS = 12
    }
}
