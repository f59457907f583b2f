namespace Dranetia.UniversalKeyboard.Mouse3D
{
    using System;

    /// <summary>
    /// Axis data with fixed bounds: X, Y and Z run 0 to 0xffff and there is no U axis. The base
    /// setters clamp X, Y and Z into these bounds.
    /// </summary>
    internal class JoystickData : JoystickDataBase
    {
        /// <inheritdoc />
        public override int MaximumX
        {
            get { return 0xffff; }
        }

        /// <inheritdoc />
        public override int MinimumX
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public override int MaximumY
        {
            get { return 0xffff; }
        }

        /// <inheritdoc />
        public override int MinimumY
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public override int MaximumZ
        {
            get { return 0xffff; }
        }

        /// <inheritdoc />
        public override int MinimumZ
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public override int MaximumU
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public override int MinimumU
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public override bool HasU
        {
            get { return false; }
        }

        /// <inheritdoc />
        public override long ID
        {
            get
            {
                return -1L;
            }
        }

        /// <inheritdoc />
        public override bool Equals(IJoystickData other)
        {
            // Equality requires the same concrete type before any axis is compared, so another
            // IJoystickData type with identical values is not equal.
            if (other is JoystickData == false)
            {
                return false;
            }
            return base.Equals(other);
        }

        /// <summary>
        /// Convert a joystick value for the Z Axis to a value that is usable with a VCR.
        /// Typical protocol has a three-value system of min = LO, 0 DEAD, and max = HI.
        /// </summary>
        public override int ConvertJoystickZValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            // Z falls into one of three bands and the result is always -1, 0 or 1. For example,
            // 29999 gives -1, 30000 through 34000 inclusive gives 0, and 34001 gives 1.
            int cameraValue;
            // Z = 30000 to 34000 = STOP
            // Z = Anything Less = LO (-1)
            // Z = Anything Greater = HI (1)

            if (Z < 30000)
            {
                cameraValue = -1;
            }
            else if (Z > 34000)
            {
                cameraValue = 1;
            }
            else
            {
                cameraValue = 0;
            }

            return cameraValue;
        }
    }
}
