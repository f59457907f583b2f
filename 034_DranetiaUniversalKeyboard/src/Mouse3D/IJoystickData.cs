namespace Dranetia.UniversalKeyboard.Mouse3D
{
    /// <summary>
    /// One reading of a joystick-like device: axes, buttons and their mapping to camera values.
    /// </summary>
    internal interface IJoystickData
    {
        /// <summary>Identifies the device the reading came from; -1 when none.</summary>
        long ID { get; }

        /// <summary>Mask of the pressed buttons; 0 when none.</summary>
        uint Buttons { get; set; }

        int X { get; set; }
        int Y { get; set; }
        int Z { get; set; }
        int U { get; set; }

        int MinimumX { get; }
        int MaximumX { get; }
        int MinimumY { get; }
        int MaximumY { get; }
        int MinimumZ { get; }
        int MaximumZ { get; }
        int MinimumU { get; }
        int MaximumU { get; }
        bool HasU { get; }

        /// <summary>True when every axis is at rest and no button is pressed.</summary>
        bool IsZero { get; }

        int ConvertJoystickXValueToCameraValue(int cameraMinimum, int cameraMaximum);
        int ConvertJoystickYValueToCameraValue(int cameraMinimum, int cameraMaximum);
        int ConvertJoystickZValueToCameraValue(int cameraMinimum, int cameraMaximum);
        int ConvertJoystickUValueToCameraValue(int cameraMinimum, int cameraMaximum);

        bool Equals(IJoystickData other);
    }
}
