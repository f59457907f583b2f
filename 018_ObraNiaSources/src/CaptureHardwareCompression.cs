/*
 * Compression kinds a capture device may use; None (1) is a named value separate from Unknown (0).
 */
namespace ObraNia.Sources
{
    public enum CaptureHardwareCompression
    {
        Unknown     = 0,
        None        = 1,
        Wavelet     = 2,
        iVEX        = 3,
        MJPEG       = 4,
        MPEG4       = 5
    }
}
