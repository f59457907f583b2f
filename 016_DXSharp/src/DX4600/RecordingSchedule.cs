/*
 * Schedule entries stored in one byte, from NoRecording at 0 to Data at 5.
 */
namespace DXSharp.DX4600
{
    public enum RecordingSchedule : byte
    {
        NoRecording = 0x0,
        Normal,
        Motion,
        AlarmInput,
        Event,
        Data
    }
}
