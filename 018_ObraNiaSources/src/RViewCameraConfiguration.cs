/*
 * Holds one camera's settings for the RView source as plain overridable properties of
 * CameraConfiguration, with no validation or conversion. Each value is stored and returned exactly
 * as assigned.
 */
using Equations;

namespace ObraNia.Sources
{
    public class RViewCameraConfiguration : CameraConfiguration
    {
        /// <summary>
        /// Auto-properties start at 0 or false until set, and any int or float is accepted,
        /// including negatives and out-of-range values.
        /// </summary>
        public override int CompressionType
        {
            get;
            set;
        }

        public override float FrameRate
        {
            get;
            set;
        }

        public override bool InCameraMotion
        {
            get;
            set;
        }

        public override bool OnServerMotion
        {
            get;
            set;
        }

        public override bool PtzEnabled
        {
            get;
            set;
        }

        public override int PtzProtocol
        {
            get;
            set;
        }

        public override bool RecordAudio
        {
            get;
            set;
        }

        public override int Sharpness
        {
            get;
            set;
        }

        public override int Brightness
        {
            get;
            set;
        }
        public override int Contrast
        {
            get;
            set;
        }
        public override int Hue
        {
            get;
            set;
        }
        public override int Saturation
        {
            get;
            set;
        }
    }
}
