namespace ObraNia.Sources
{
    /// <summary>
    /// Represents an in-camera motion configuration. 
    /// Not necessarily a parent to <see cref="ISmartSearchData"/> instances.
    /// </summary>
    public interface IMotionMask
    {
        /// <summary>
        /// A user-assigned name for the mask. Unused by the engine or infrastructure.
        /// </summary>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Number of rows for the mask.
        /// </summary>
        int Rows
        {
            get;
            set;
        }

        /// <summary>
        /// Number of columns for the mask.
        /// </summary>
        int Columns
        {
            get;
            set;
        }

        /// <summary>
        /// Total number of values that can be used by this mask. (Rows * Columns)
        /// </summary>
        int Count
        {
            get;
        }

        /// <summary>
        /// The internal sensitivity of the mask, squared for motion detection.
        /// </summary>
        ushort Sensitivity
        {
            get;
            set;
        }

        /// <summary>
        /// The total threshold of the mask to trigger.
        /// </summary>
        ushort Threshold
        {
            get;
            set;
        }

        /// <summary>
        /// In seconds, the amount of time to pre-save motion.
        /// </summary>
        ushort PreAlarmSeconds
        {
            get;
            set;
        }

        /// <summary>
        /// In seconds, the amount of time to post-save motion.
        /// </summary>
        ushort PostAlarmSeconds
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether motion configuration is enabled for this motion mask.
        /// </summary>
        bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// Sets or gets individual values within the mask which make up the motion detection grid.
        /// </summary>
        /// <param name="x">The X-coordinate of this 2D mask.</param>
        /// <param name="y">The Y-coordinate of this 2D mask.</param>
        /// <returns>A value of true if motion is enabled here, false otherwise.</returns>
        bool this[int x, int y]
        {
            get;
            set;
        }
        
        /// <summary>
        /// Sets or gets individual values within the mask which make up the motion detection grid.
        /// </summary>
        /// <param name="index">The zero-based index of a flat 2D mask.</param>
        /// <returns>A value of true if motion is enabled here, false otherwise.</returns>
        bool this[int index]
        {
            get;
            set;
        }
    }
}
