namespace ObraNia.Sources
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Drawing;

    /// <summary>
    /// Represents a library of helpers that are strictly used internally to the Client library.
    /// </summary>
    /// <devdoc>
    /// <para>
    /// When changes are made take extra care and prolly test more than necessary.
    /// Keeping things backwards compatible is important. Keeping a backwards
    /// compatible API surface is also a good thing because that would mean continuing
    /// to support these extensions which may cause versioning support issues.
    /// </para>
    /// </devdoc>
    public static class Extensions
    {
        /// <summary>
        /// Disposable objects are disposed; otherwise COM objects have all runtime-callable-wrapper
        /// references released. Returns false when neither applies, and Marshal.IsComObject throws
        /// on null.
        /// </summary>
        public static bool TryDispose(this object o)
        {
            var obj = o as IDisposable;

            if (obj != null)
            {
                obj.Dispose();
                return true;
            }

            if (Marshal.IsComObject(o))
            {
                Marshal.FinalReleaseComObject(o);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the underlying <see cref="StreamingSampleProvider"/> instance.
        /// </summary>
        /// <typeparam name="T">The requested provider type.</typeparam>
        /// <param name="sri"></param>
        /// <returns></returns>
        public static T GetRealProvider<T>(this IStreamRenderInfo sri) where T : class
        {
            // Returns null for non-StreamRenderInfo inputs, or when the provider is neither T nor
            // a StreamingSampleProvider.
            var sr = sri as StreamRenderInfo;

            if (sr == null)
            {
                return default(T);
            }

            if (sr.Provider is T)
            {
                return (T)sr.Provider;
            }

            var server = sr.Provider as StreamingSampleProvider;

            if (server == null)
            {
                return default(T);
            }

            // Unwraps one level through the sync control; null if that lower provider is not a T.
            return server.SyncControl.LowerProvider as T;
        }

        /// <summary>
        /// Matches CameraID, searching recorders in order and returning the first hit, or null if
        /// none has it.
        /// </summary>
        public static ICamera GetCameraByNumber(this IDVRSystem system, int camId)
        {
            return
                system.Recorders
                    .Select(rec => GetCameraByNumber(rec, camId))
                    .ThatIsNotNull()
                    .FirstOrDefault();
        }

        public static ICamera GetCameraByNumber(this IRecorder rec, int camId)
        {
            return
                rec.Cameras
                    .FirstOrDefault(cam => cam.CameraID == camId);
        }

        /// <summary>
        /// Same search as GetCameraByNumber but matches the camera's Number instead of CameraID.
        /// </summary>
        public static ICamera GetCameraByStreamNumber(this IDVRSystem system, int streamNumber)
        {
            return
                system.Recorders
                    .Select(rec => GetCameraByStreamNumber(rec, streamNumber))
                    .ThatIsNotNull()
                    .FirstOrDefault();
        }

        public static ICamera GetCameraByStreamNumber(this IRecorder rec, int streamNumber)
        {
            return
                rec.Cameras
                    .FirstOrDefault(cam => cam.Number == streamNumber);
        }

        /// <summary>
        /// Throws <paramref name="ex"/> again with the stack trace it was first thrown with.
        /// </summary>
        public static void Rethrow(this Exception ex)
        {
            ExceptionDispatchInfo.Capture(ex).Throw();
        }

        public static IEnumerable<T> ThatIsNotNull<T>(this IEnumerable<T> enumerable) where T : class
        {
            return enumerable.Where(item => item != null);
        }

        public static void DrawStringCentered(this Graphics g,
                                              string s,
                                              Size imageSize)
        {
            // Passes emSize 1, but the overload ignores it.
            DrawStringCentered(g, s, imageSize, 1);
        }

        public static void DrawStringCentered(this Graphics g,
                                              string s,
                                              Size imageSize,
                                              int emSize)
        {
            // Font height is 30% of the image height in world units, e.g. a 100-pixel-high image
            // uses a 30-unit font.
            using (var font = new Font(
                FontFamily.GenericSansSerif,
                imageSize.Height * 0.3f,
                FontStyle.Bold, GraphicsUnit.World))
            {
                // Centres the measured text; text wider than the image gives a negative x and is
                // clipped on both sides.
                var sizef = g.MeasureString(s, font);
                var x = (imageSize.Width - sizef.Width) / 2;
                var y = (imageSize.Height - sizef.Height) / 2;
                g.DrawString(s, font, Brushes.White, x, y);
            }
        }
    }
}
