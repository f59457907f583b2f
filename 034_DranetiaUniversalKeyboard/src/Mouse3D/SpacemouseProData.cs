namespace Dranetia.UniversalKeyboard.Mouse3D
{
    /// <summary>
    /// A reading of the Spacemouse Pro. Its axes are signed 16-bit report values centred on 0, and
    /// the U axis holds the up/down push. The bounds are those of the 16-bit report field; the
    /// device's own travel is not found in the code present.
    /// </summary>
    internal class SpacemouseProData : JoystickDataBase
    {
        public override int MaximumX
        {
            get { return short.MaxValue; }
        }

        public override int MinimumX
        {
            get { return short.MinValue; }
        }

        public override int MaximumY
        {
            get { return short.MaxValue; }
        }

        public override int MinimumY
        {
            get { return short.MinValue; }
        }

        public override int MaximumZ
        {
            get { return short.MaxValue; }
        }

        public override int MinimumZ
        {
            get { return short.MinValue; }
        }

        public override int MaximumU
        {
            get { return short.MaxValue; }
        }

        public override int MinimumU
        {
            get { return short.MinValue; }
        }

        public override bool HasU
        {
            get { return true; }
        }

        public override long ID
        {
            get { return -1L; }
        }

        public override bool Equals(IJoystickData other)
        {
            if (other is SpacemouseProData == false)
            {
                return false;
            }
            return base.Equals(other);
        }

        /// <summary>
        /// The twist is on or off rather than analog: its sign gives the camera maximum or
        /// minimum, 0 gives 0 (ConvertJoystickZValueToTernaryCameraValue).
        /// </summary>
        public override int ConvertJoystickZValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            return ConvertJoystickZValueToTernaryCameraValue(Z, cameraMinimum, cameraMaximum);
        }
    }
}
