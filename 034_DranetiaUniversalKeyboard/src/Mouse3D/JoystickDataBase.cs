namespace Dranetia.UniversalKeyboard.Mouse3D
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Base for axis data. It clamps X, Y and Z to the subclass bounds, maps axes into camera
    /// ranges after dead-zone filtering, and measures its own age.
    /// </summary>
    internal abstract class JoystickDataBase : IJoystickData
    {
        /// <summary>
        /// Determines the similarity of one JoystickData object to another.
        /// If the absolute value of the different between any two axis values
        /// is greater then MAX_DELTA_FOR_SIMILARITY, regardless of which axis, they
        /// are deeemd not similar.
        /// </summary>
        public const int MAX_DELTA_FOR_SIMILARITY = 10;

        /// <summary>
        /// Used to identify when a joystick data is "stale"
        /// </summary>
        private readonly Stopwatch _lifeTimer;
        /// <summary>
        /// Fraction of the X range used as the dead-zone width. It is static, so a change affects
        /// every instance, but only instances constructed afterwards, because DeadZone is fixed in
        /// the constructor.
        /// </summary>
        private static double slice = 0.30;

        /// <summary>
        /// The radius of the dead zone around the very center of the joystick.
        /// </summary>
        protected int DeadZone { get; set; }

        public static double Slice
        {
            get { return slice; }
            set { slice = value; }
        }

        /// <inheritdoc />
        public abstract long ID { get; }

        /// <summary>
        /// The amount of time this instance has been alive.  Created at the time of instantiation. Cannot be reset.
        /// </summary>
        public TimeSpan Age
        {
            get { return _lifeTimer.Elapsed; }
        }

        /// <summary>
        /// Reads abstract bounds from the base constructor, before any subclass constructor body
        /// runs. Overrides of MinimumX and MaximumX must therefore not depend on subclass instance
        /// state.
        /// </summary>
        public JoystickDataBase()
        { 
            _lifeTimer = new Stopwatch();
            _lifeTimer.Start();
            // With JoystickData bounds and Slice 0.30, this is 65535 * 0.30 / 2 = 9830.25, rounded
            // to 9830.
            DeadZone = DeadZoneRadius();
        }

        /// <inheritdoc />
        public uint Buttons { get; set; }

        /// <inheritdoc />
        public int Y
        {
            get { return y; }
            set 
            {
                // Out-of-range input is clamped rather than rejected, so a value below MinimumY is
                // stored as MinimumY.
                if (value > MaximumY)
                {
                    y = MaximumY;
                }
                else if (value < MinimumY)
                {
                    y = MinimumY;
                }
                else
                {
                    y = value;
                }
            }
        }

        /// <inheritdoc />
        public int X
        {
            get { return x; }
            set
            {
                if (value > MaximumX)
                {
                    x = MaximumX;
                }
                else if (value < MinimumX)
                {
                    x = MinimumX;
                }
                else
                {
                    x = value;
                }
            }
        }

        /// <inheritdoc />
        public int Z
        {
            get { return z; }
            set 
            {
                if (value > MaximumZ)
                {
                    z = MaximumZ;
                }
                else if (value < MinimumZ)
                {
                    z = MinimumZ;
                }
                else
                {
                    z = value;
                }
            }
        }

        /// <inheritdoc />
        public int U
        {
            get { return u; }
            // U is stored as given. Unlike X, Y and Z, it is not clamped to MinimumU or MaximumU.
            set { u = value; }
        }

        /// <inheritdoc />
        public abstract int MinimumX { get; }

        /// <inheritdoc />
        public abstract int MaximumX { get; }

        /// <inheritdoc />
        public abstract int MinimumY { get; }

        /// <inheritdoc />
        public abstract int MaximumY { get; }

        /// <inheritdoc />
        public abstract int MinimumZ { get; }

        /// <inheritdoc />
        public abstract int MaximumZ { get; }

        /// <inheritdoc />
        public abstract int MinimumU { get; }

        /// <inheritdoc />
        public abstract int MaximumU { get; }

        /// <inheritdoc />
        public abstract bool HasU { get; }

        /// <summary>
        /// Converts a JoystickData.X value to a PTZ command usable value whose values are between cameraMinimum
        /// and cameraMaximum, e.g. a PTZ might need an X pan value from -1000 to 1000. Wraps the conversion logic
        /// in the ConvertValueAndFilterOutDeadzone method.
        /// </summary>
        /// <param name="cameraMinimum">The minimum value the Ptz data is expected to have.</param>
        /// <param name="cameraMaximum">The maximum value the Ptz data is expected to have.</param>
        /// <returns>Value of type int that is equal to a value between cameraMinimum and cameraMaximum inclusively.</returns>
        /// <remarks>
        /// <li>Need to use cameraMin/Max since PTZs will accept different values. Some, e.g. 'old' Intellex, accepted less.  Spacemouse works with Speedome and Intellex</li></remarks>
        public virtual int ConvertJoystickXValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            // The dead zone is applied before the linear mapping, so small deflections land
            // exactly on the camera midpoint.
            return this.ConvertJoystickValueToCameraValueAndFilterOutDeadzone(this.X, this.MinimumX, this.MaximumX, cameraMinimum, cameraMaximum);
        }

        /// <summary>
        /// Converts a JoystickData.Y value to a PTZ command usable value whose values are between cameraMinimum
        /// and cameraMaximum, e.g. a PTZ might need an X pan value from -1000 to 1000. Wraps the conversion logic
        /// in the ConvertValueAndFilterOutDeadzone method.
        /// </summary>
        /// <param name="cameraMinimum">The minimum value the Ptz data is expected to have.</param>
        /// <param name="cameraMaximum">The maximum value the Ptz data is expected to have.</param>
        /// <returns>Value of type int that is equal to a value between cameraMinimum and cameraMaximum inclusively.</returns>
        /// <remarks>
        /// <li>Need to use cameraMin/Max since PTZs will accept different values. Some, e.g. 'old' Intellex, accepted less.  Spacemouse works with Speedome and Intellex</li></remarks>
        public virtual int ConvertJoystickYValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            return this.ConvertJoystickValueToCameraValueAndFilterOutDeadzone(this.Y, this.MinimumY, this.MaximumY, cameraMinimum, cameraMaximum);
        }

        /// <summary>
        /// Converts a JoystickData.Z value to a PTZ command usable value whose values are between cameraMinimum
        /// and cameraMaximum, e.g. a PTZ might need an X pan value from -1000 to 1000. Wraps the conversion logic
        /// in the ConvertValueAndFilterOutDeadzone method.
        /// </summary>
        /// <param name="cameraMinimum">The minimum value the Ptz data is expected to have.</param>
        /// <param name="cameraMaximum">The maximum value the Ptz data is expected to have.</param>
        /// <returns>Value of type int that is equal to a value between cameraMinimum and cameraMaximum inclusively.</returns>
        /// <remarks>
        /// <li>Need to use cameraMin/Max since PTZs will accept different values. Some, e.g. 'old' Intellex, accepted less.  Spacemouse works with Speedome and Intellex</li></remarks>
        public virtual int ConvertJoystickZValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            return this.ConvertJoystickValueToCameraValueAndFilterOutDeadzone(this.Z, this.MinimumZ, this.MaximumZ, cameraMinimum, cameraMaximum);
        }

        /// <summary>
        /// Converts a JoystickData.U value to a PTZ command usable value whose values are between cameraMinimum
        /// and cameraMaximum, e.g. a PTZ might need an X pan value from -1000 to 1000. Wraps the conversion logic
        /// in the ConvertValueAndFilterOutDeadzone method.
        /// </summary>
        /// <param name="cameraMinimum">The minimum value the Ptz data is expected to have.</param>
        /// <param name="cameraMaximum">The maximum value the Ptz data is expected to have.</param>
        /// <returns>Value of type int that is equal to a value between cameraMinimum and cameraMaximum inclusively.</returns>
        /// <remarks>
        /// <li>Need to use cameraMin/Max since PTZs will accept different values. Some, e.g. 'old' Intellex, accepted less.  Spacemouse works with Speedome and Intellex</li></remarks>
        public virtual int ConvertJoystickUValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            return this.ConvertJoystickValueToCameraValueAndFilterOutDeadzone(this.U, this.MinimumU, this.MaximumU, cameraMinimum, cameraMaximum);
        }

        /// <summary>
        /// Filter out the dead zone, convert straight to camera value.
        /// </summary>
        /// <param name="joystickValue">The value of the joystick value you are converting.</param>
        /// <param name="joystickMinimum">The minimum of the joystick value you are converting, e.g. JOYSTICK.MinimumX, JOYSTICK.MinimumZ.</param>
        /// <param name="joystickMaximum">The maximum of the joystick value you are converting, e.g. JOYSTICK.MaximumX, JOYSTICK.MaximumZ.</param>
        /// <param name="cameraMinimum">The minimum of the camera value you are converting to, e.g. PTZ.MinimumY, PTZ.MinimumZoom.</param>
        /// <param name="cameraMaximum">The maximum of the camera value you are converting  to, e.g. PTZ.MaximumY, PTZ.MaximumZoom.</param>
        /// <returns>A command-usable value between cameraMinimum and cameraMaximum inclusively.</returns>
        protected int ConvertJoystickValueToCameraValueAndFilterOutDeadzone(int joystickValue, int joystickMinimum, int joystickMaximum, int cameraMinimum, int cameraMaximum)
        {
            // Example for JoystickData X = 35000: the window around 32767 is 9830 wide on each
            // side, so the value becomes 32767 and then maps to camera value 0.
            joystickValue = this.FilterOutMiddleValues(joystickValue);
            int choppedJoystickValue = (ConvertJoystickValueToCameraValue(joystickValue, joystickMinimum, joystickMaximum, cameraMinimum, cameraMaximum));

            return choppedJoystickValue;
        }

        /// <summary>
        /// Use linear equation to convert a joystick value to a camera value. 
        /// </summary>
        /// <param name="joystickValue">The value of the joystick value you are converting.</param>
        /// <param name="cameraMinimum">The minimum of the camera value you are converting to, e.g. PTZ.MinimumY, PTZ.MinimumZoom.</param>
        /// <param name="cameraMaximum">The maximum of the camera value you are converting  to, e.g. PTZ.MaximumY, PTZ.MaximumZoom.</param>
        /// <returns>A value who is smaller than cameraMaximum and bigger than cameraMinimum.</returns>
        /// <remarks>
        /// Gets rounded for spacemouse - since speedome (and others) do not support values like -51.3, etc
        /// This allows users to user the maximum pan/tilt/zoom
        /// (Math.Round operates in "away from zero" mode [MidpointRounding.AwayFromZero] which means 0.5 => 1 and 1.5 => 2
        /// </remarks>
        public static int ConvertJoystickValueToCameraValue(int joystickValue, int joystickMinimum, int joystickMaximum, int cameraMinimum, int cameraMaximum)
        {
            // Requires joystickMaximum to differ from joystickMinimum. For 0..65535 into
            // -1000..1000, 65535 maps to 1000, 0 maps to -1000, and 32767 maps to -0.015, which
            // rounds to 0.
            int chopped = ((int)Math.Round((joystickValue - (double)joystickMinimum) / (joystickMaximum - (double)joystickMinimum) * (cameraMaximum - cameraMinimum) + cameraMinimum, 0, MidpointRounding.AwayFromZero));
            return chopped;
        }

        /// <summary>
        /// Spacemouse z-axis doesn't really operate on an analog level.  It's just on when it's pressed,
        /// so this designates camera behavior where it usually works that way (e.g. speedome, sarix).  For
        /// other PTZ stuff, each PTZ's converter function will determine mapping.
        /// </summary>
        /// <param name="joystickValue">The joystick zoom value</param>
        /// <param name="cameraMinimum">PTZsMinimum</param>
        /// <param name="cameraMaximum">PTZsMax</param>
        /// <returns>-1, 0, or 1 depending on select criteria for calculating.</returns>
        public static int ConvertJoystickZValueToTernaryCameraValue(int joystickValue, int cameraMinimum, int cameraMaximum)
        {
            // Only the sign of joystickValue counts. Zero returns a literal 0 rather than the
            // middle of the camera range, which matters when that range is not symmetric.
            int result;
            if (joystickValue != 0)
            {
                // Z is either up or down, so give max
                if (joystickValue > 0)
                {
                    result = cameraMaximum;
                }
                else
                {
                    result = cameraMinimum;
                }
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>GetDeadzoneRadius
        /// Returns the radius of the dead zone around the very center of the joystick.
        /// This is a square value.
        /// </summary>
        /// <returns>An instance of System.Int32 containing the value of the radius.</returns>
        public int DeadZoneRadius()
        {
            // Only the X range is used, so every axis gets the same half-width. Math.Round here
            // uses the default banker's rounding, not AwayFromZero.
            return (int) Math.Round((Math.Abs(MaximumX - (double)MinimumX) * Slice) / 2);
        }

        /// <summary>
        /// Based a value's position within the Joystick bounds, the value is either returned as is
        /// or the midpoint if the value is within the first or third quadrants of the dead zone.
        /// </summary>
        /// <param name="rawValue">The Joystick value to test.</param>
        /// <returns>rawValue if the value is outside of the deadzone; otherwise, the midpoint value.</returns>
        protected int FilterOutMiddleValues(int rawValue)
        {
            int middleValue = this.MidPoint(); 
            // Both bounds are exclusive. With midpoint 32767 and DeadZone 9830, 22937 is kept as
            // is and 22938 becomes 32767.
            return ((rawValue > middleValue - this.DeadZone) && (rawValue < (middleValue + this.DeadZone)))
                ? middleValue
                : rawValue;
        }

        /// <summary>
        /// Removes values in the middle of the joystick's x axis based on the MIN and MAX values of the joystick axis
        /// </summary>
        public int FilteredX
        {
            get { return FilterOutMiddleValues(X); }
        }

        /// <summary>
        /// Removes values in the middle of the joystick's y axis based on the MIN and MAX values of the joystick axis
        /// </summary>
        public int FilteredY
        {
            get { return FilterOutMiddleValues(Y); }
        }

        /// <summary>
        /// Removes values in the middle of the joystick's z axis based on the MIN and MAX values of the joystick axis
        /// </summary>
        public int FilteredZ
        {
            get { return FilterOutMiddleValues(Z); }
        }

        /// <summary>
        /// Removes values in the middle of the U axis based on the MIN and MAX values of the joystick axis
        /// </summary>
        public int FilteredU
        {
            get { return FilterOutMiddleValues(U); }
        }

        /// <summary>
        /// Computes the midpoint of the joystick values
        /// </summary>
        /// <returns>The numeric midpoint value</returns>
        public virtual int MidPoint()
        {
            // Integer halving of the X bounds, shared by all axes: (65535 + 0) >> 1 = 32767.
            // Filtering Y, Z or U assumes they share the X range.
            return (MaximumX + MinimumX) >> 1;
        }

        /// <summary>
        /// Determines whether the Filtered X Axis value is less than the midpoint value
        /// </summary>
        /// <returns>True if the Filtered X Axis value is less than the midpoint value; otherwise false</returns>
        public bool IsFilteredXBelowMidpoint()
        {
            return FilteredX < MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered X Axis value is greater than the midpoint value
        /// </summary>
        /// <returns>True if the Filtered X Axis value is greater than the midpoint value; otherwise false</returns>
        public bool IsFilteredXAboveMidpoint()
        {
            return FilteredX > MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered X Axis value is equal to the midpoint value
        /// </summary>
        /// <returns>True if the Filtered X Axis value is equal to the midpoint value; otherwise false</returns>
        public bool IsFilteredXEqualToMidpoint()
        {
            return FilteredX == MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered Y Axis value is less than the midpoint value
        /// </summary>
        /// <returns>True if the Filtered Y Axis value is less than the midpoint value; otherwise false</returns>
        public bool IsFilteredYBelowMidpoint()
        {
            return FilteredY < MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered Y Axis value is greater than the midpoint value
        /// </summary>
        /// <returns>True if the Filtered Y Axis value is greater than the midpoint value; otherwise false</returns>
        public bool IsFilteredYAboveMidpoint()
        {
            return FilteredY > MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered Y Axis value is equal to the midpoint value
        /// </summary>
        /// <returns>True if the Filtered Y Axis value is equal to the midpoint value; otherwise false</returns>
        public bool IsFilteredYEqualToMidpoint()
        {
            return FilteredY == MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered Z Axis value is less than the midpoint value
        /// </summary>
        /// <returns>True if the Filtered Z Axis value is less than the midpoint value; otherwise false</returns>
        public bool IsFilteredZBelowMidpoint()
        {
            return FilteredZ < MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered Z Axis value is greater than the midpoint value
        /// </summary>
        /// <returns>True if the Filtered Z Axis value is greater than the midpoint value; otherwise false</returns>
        public bool IsFilteredZAboveMidpoint()
        {
            return FilteredZ > MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered Z Axis value is equal to the midpoint value
        /// </summary>
        /// <returns>True if the Filtered Z Axis value is equal to the midpoint value; otherwise false</returns>
        public bool IsFilteredZEqualToMidpoint()
        {
            return FilteredZ == MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered U Axis value is less than the midpoint value
        /// </summary>
        /// <returns>True if the Filtered U Axis value is less than the midpoint value; otherwise false</returns>
        public bool IsFilteredUBelowMidpoint()
        {
            return FilteredU < MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered U Axis value is greater than the midpoint value
        /// </summary>
        /// <returns>True if the Filtered U Axis value is greater than the midpoint value; otherwise false</returns>
        public bool IsFilteredUAboveMidpoint()
        {
            return FilteredU > MidPoint();
        }

        /// <summary>
        /// Determines whether the Filtered U Axis value is equal to the midpoint value
        /// </summary>
        /// <returns>True if the Filtered U Axis value is equal to the midpoint value; otherwise false</returns>
        public bool IsFilteredUEqualToMidpoint()
        {
            return FilteredU == MidPoint();
        }

        /// <inheritdoc />
        public virtual bool Equals(IJoystickData other)
        {
            if (other == null)
            {
                return false;
            }
            // Compares raw, unfiltered axis values. Buttons and Age play no part.
            return this.X == other.X && this.Y == other.Y && this.Z == other.Z && this.U == other.U;
        }

        /// <inheritdoc />
        public bool IsZero
        {
            get
            {
                // U is not part of this test, while any set button makes the result false.
                return this.IsFilteredXEqualToMidpoint() && this.IsFilteredYEqualToMidpoint() && this.IsFilteredZEqualToMidpoint() &&
                       this.Buttons == 0;
            }
        }

        private int z;
        private int x;
        private int y;
        private int u;

    }
}
