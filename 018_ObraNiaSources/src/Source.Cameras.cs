using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a video status event argument
    /// </summary>
    public class VideoStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the camera
        /// </summary>
        public ICamera Camera { get; private set; }

        /// <summary>
        /// Initialize a new instance of <see cref="VideoStatusEventArgs"/> with the specified camera.
        /// </summary>
        /// <param name="pCamera">The camera whose video status has changed</param>
        protected internal VideoStatusEventArgs(ICamera pCamera)
        {
            // Left as given; a null camera is not rejected.
            Camera = pCamera;
        }
    }
}
