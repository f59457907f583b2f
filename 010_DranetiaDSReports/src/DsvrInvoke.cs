using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ObraNia.Sources;
using Dranetia.DSReports.BasicTypes;


namespace Dranetia.DSReports
{
    /// <summary>
    /// Holds one open connection to a DS server; the connection is opened in the constructor and
    /// closed by Dispose, so each instance should be disposed once.
    /// </summary>
    class DsvrInvoke : IDisposable
    {
        private readonly DSSystem _currentSystem;
        private readonly IDVRSystem _system;

        /// <summary>
        /// Provides access to DMS functionality
        /// </summary>
        /// <param name="dsSystem">connection info to the DMS server</param>
        public DsvrInvoke(DSSystem dsSystem)
        {
            if (dsSystem == null || dsSystem.IsValid == false)
            {
                throw new ArgumentException("DS System is not valid");
            }

            // Copies the settings so later changes to the caller's DSSystem do not alter this
            // connection.
            _currentSystem = new DSSystem(dsSystem);
            // Port 18772 is fixed; the system type passed is always DS.
            _system = SystemFactory.FindOrCreateSystem<IDVRSystem>(_currentSystem.IPAddress.ToString(), 18772, _currentSystem.Username, _currentSystem.Password, SystemType.DigitalSENTRY);
            _system.UseWindowsAuth = _currentSystem.UseWinAuth;
            _system.Open();
        }

        /// <summary>
        /// Stream live video from a camera
        /// </summary>
        /// <param name="camId">camera ID to grab video from</param>
        /// <returns>frame received or empty string when error</returns>
        public string GetBase64EncodedJpeg(int camId)
        {
            var ms = new MemoryStream();

            try
            {
                var cam = _system.GetCameraByNumber(camId);
                if (cam == null) return string.Empty;
                Image image = null;
                // The grab runs inside PreventUncompressedProviders through the local function,
                // which assigns image; image stays null if no frame arrives.
                ObraNia.Sources.Stream.PreventUncompressedProviders(ImageRequestAction);

                // A missing camera or frame yields an empty string rather than an exception, the
                // same result as the error path.
                if (image == null) return string.Empty;
                using (image)
                using (var jpeg = new Bitmap(image, new Size(320, 240)))
                {
                    jpeg.Save(ms, ImageFormat.Jpeg);
                }

                return Convert.ToBase64String(ms.ToArray());

                void ImageRequestAction() => image = cam.GetImage(DateTime.UtcNow);
            }
            catch (Exception ex)
            {
                // This is not a show-stopper
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();

                System.Diagnostics.Trace.WriteLine(ex);

                return string.Empty;
            }
        }

        /// <summary>
        /// Dispose of the underlying network interface
        /// </summary>
        public void Dispose()
        {
            _system.Close();
        }
    }
}
