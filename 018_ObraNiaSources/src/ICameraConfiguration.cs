/*
 * Editable camera settings: image adjustments, frame rate, compression type, motion options, PTZ
 * enablement and protocol, and audio recording. ICameraConfigurationService reads and saves these
 * settings.
 */
namespace ObraNia.Sources
{
    public interface ICameraConfiguration
    {
        int Brightness { get; set; }
        int Contrast { get; set; }
        int Hue { get; set; }
        float FrameRate { get; set; }
        int CompressionType { get; set; }
        int Sharpness { get; set; }
        int Saturation { get; set; }
        bool InCameraMotion { get; set; }
        bool OnServerMotion { get; set; }
        bool PtzEnabled { get; set; }
        int PtzProtocol { get; set; }
        bool RecordAudio { get; set; }
    }
}
