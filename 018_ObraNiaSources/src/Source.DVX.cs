/*
 * Models a DVX system whose only recorder is an RViewSource at the system's own address, port and
 * credentials. GetRecorders finds or creates that endpoint through SourceFactory and gives it this
 * system's name and a back-reference. Camera renames and hardware queries then go through the
 * first recorder.
 */
using System;

namespace ObraNia.Sources
{
    [Serializable]
    internal class DVXSystem : DVRSystem
    {
        internal DVXSystem(string address, int port, string username, string password)
            : base(address, address, port, username, password, SystemType.DVX)
        {
        }

        /// <summary>
        /// Returns null when the endpoint found is not an RViewSource.
        /// </summary>
        protected override RecorderCollection GetRecorders()
        {
            IRecorder r = SourceFactory.Instance.FindOrCreateEndpoint <RViewSource>(IPAddress, Port, Username, Password);
            RViewSource s = r as RViewSource;
            if (s != null)
            {
                s.Name = Name;
                s.DVRSystem = this;
                return new RecorderCollection(1) { r };
            }
            return null;
        }

        /// <summary>
        /// Grants every user right for this system type.
        /// </summary>
        internal override bool HasUserRight(UserRightList r)
        {
            return true;
        }

        /// <summary>
        /// Renames only when a recorder exists and it is a connected RViewSource; otherwise the
        /// call has no effect.
        /// </summary>
        internal override void SetCameraName(ICamera camera, string name)
        {
            if (Recorders.Count > 0)
            {
                RViewSource s = Recorders[0] as RViewSource;
                if(s != null && s.IsConnected)
                {
                    s.SetCameraName((RViewCamera)camera, name);
                }             
            }
        }

        /// <summary>
        /// Chooses hardware from the first recorder's DVRVersion: below 1024 gives XPress with
        /// Wavelet compression, and 1024 or above gives XPressTX with iVEX. With no recorders, all
        /// three values stay Unknown.
        /// </summary>
        internal CaptureHardware GetCaptureHardware(ICamera camera)
        {
            CaptureHardwareCategory category = CaptureHardwareCategory.Unknown;
            CaptureHardwareCompression compression = CaptureHardwareCompression.Unknown;
            string name = "Unknown";
            if (Recorders.Count > 0)
            {
                IRecorder source = Recorders[0];
                uint version = source.DVRVersion;
                if (version < 1024)
                {
                    category = CaptureHardwareCategory.XPress;
                    compression = CaptureHardwareCompression.Wavelet;
                    name = "XPress";
                }
                else
                {
                    category = CaptureHardwareCategory.XPressTX;
                    compression = CaptureHardwareCompression.iVEX;
                    name = "XPressTX";
                }
            }
            return new CaptureHardware(compression, category, name);
        }
    }
}
