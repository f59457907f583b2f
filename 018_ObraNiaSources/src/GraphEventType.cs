/*
 * Playback graph event codes. The values skip 4 through 7, and ErrorDiskFull stands apart at
 * 0x8050.
 */
namespace ObraNia.Sources
{
    enum GraphEventType
    {
        Complete = 0x01,
        UserAbort = 0x02,
        ErrorAbort = 0x03,
        ErrorStillPlaying = 0x08,
        PaletteChanged = 0x09,
        VideoSizeChanged = 0x0A,
        QualityChanged = 0x0B,
        ShuttingDown = 0x0C,
        ErrorDiskFull = 0x8050
    }
}
