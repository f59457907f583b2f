namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a collection of <see cref="ICamera"/> instances
    /// </summary>
    [Serializable]
    public class CameraCollection : GenericStreamCollection<ICamera>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraCollection"/> class.
        /// </summary>
        public CameraCollection()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new intstance of the <see cref="CameraCollection"/> class.
        /// </summary>
        /// <param name="cameras">the initial contents of the collection.</param>
        public CameraCollection(IEnumerable<ICamera> cameras)
            : base(cameras)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraCollection"/> class.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public CameraCollection(int capacity)
            : base(capacity)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets all <see cref="ICamera"/> within the collection by the specified aspect ratio.
        /// </summary>
        /// <param name="aspect">The aspect ratio of the cameras.</param>
        /// <returns>A collection of cameras that match the specified aspect ratio.</returns>
        public CameraCollection FindAllByAspectRatio(double aspect)
        {
            // Exact double equality, so a ratio computed slightly differently, such as 1.7777
            // against 16/9, will not match.
            return FindAll<CameraCollection, ICamera>(c => c.AspectRatio == aspect);
        }
        
        /// <summary>
        /// Gets all <see cref="ICamera"/> within the collection by the 'detected' value.
        /// </summary>
        /// <param name="detected">A value indicating whether the camera is detected.</param>
        /// <returns>A collection of cameras that match the specified value.</returns>
        public CameraCollection FindAllByDetected(bool detected)
        {
            // Detected is numeric; any nonzero value counts as detected.
            return FindAll<CameraCollection, ICamera>(c => (c.Detected != 0) == detected);
        }

        #endregion
    }
}
