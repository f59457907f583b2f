/*
 * Decodes a 32-bit button mask into camera and viewer commands: each public static method tests it
 * against one private single-bit constant. SpacemouseInputDevice builds the mask by OR-ing the
 * values of pressed keys, then asks these predicates in a fixed order.
 */
namespace Dranetia.UniversalKeyboard.Mouse3D
{
    internal class MouseButtonCommands
    {
        /// <summary>
        /// Each constant is a single distinct bit. The low bits mark presses, and the four top bits
        /// (0x10000000 to 0x80000000) mark the iris and focus stop states, so one mask can carry
        /// press and stop flags together.
        /// </summary>
        private const uint ACTIVATE_PTZ = 0x0800;
        private const uint ACTIVATE_FULLSCREEN = 0x4000;
        private const uint CLOSE_IRIS = 0x0010;
        private const uint OPEN_IRIS = 0x0020;
        private const uint OPEN_IRIS_STOP = 0x20000000;
        private const uint CLOSE_IRIS_STOP = 0x10000000;
        private const uint INCREASE_FOCUS = 0x0040;
        private const uint INCREASE_FOCUS_STOP = 0x40000000;
        private const uint DECREASE_FOCUS = 0x0080;
        private const uint DECREASE_FOCUS_STOP = 0x80000000;
        private const uint PRESET_HOME = 0x1000;
        private const uint NODE_SELECT = 0x1;
        private const uint CAMERA_SELECTOR = 0x2;
        private const uint PREV_CAMERA = 0x4;
        private const uint NEXT_CAMERA = 0x8;
        private const uint QUICKSEARCH = 0x400;
        private const uint GO_LIVE = 0x200;

        /// <summary>
        /// True for any nonzero mask, including one whose only bits match none of the constants
        /// here.
        /// </summary>
        public static bool AnyButtonsSet(uint bits)
        {
            return bits != 0;
        }

        public static bool QuickSearch(uint bits)
        {
            // As with the other single-flag tests, other bits in the mask do not affect the
            // result; e.g. 0x0400 | 0x0200 makes both QuickSearch and GoLive true.
            return (bits & QUICKSEARCH) == QUICKSEARCH;
        }

        public static bool ActivatePtzSet(uint bits)
        {
            return (bits & ACTIVATE_PTZ) == ACTIVATE_PTZ;
        }

        public static bool GoLive(uint bits)
        {
            return (bits & GO_LIVE) == GO_LIVE;
        }

        public static bool ActivateFullScreenSet(uint bits)
        {
            return (bits & ACTIVATE_FULLSCREEN) == ACTIVATE_FULLSCREEN;
        }

        public static bool CloseIrisSet(uint bits)
        {
            return (bits & CLOSE_IRIS) == CLOSE_IRIS;
        }

        public static bool OpenIrisSet(uint bits)
        {
            return (bits & OPEN_IRIS) == OPEN_IRIS;
        }

        /// <summary>
        /// True if either iris stop bit is present, so an open stop and a close stop are not told
        /// apart; e.g. 0x10000000 alone gives true.
        /// </summary>
        public static bool StopIrisSet(uint bits)
        {
            return (bits & OPEN_IRIS_STOP) == OPEN_IRIS_STOP || (bits & CLOSE_IRIS_STOP) == CLOSE_IRIS_STOP;
        }

        /// <summary>
        /// Same either-bit rule as StopIrisSet. It tests bit 0x80000000, the sign bit for a signed
        /// int, which is why the mask is uint.
        /// </summary>
        public static bool StopFocusSet(uint bits)
        {
            return (bits & INCREASE_FOCUS_STOP) == INCREASE_FOCUS_STOP || (bits & DECREASE_FOCUS_STOP) == DECREASE_FOCUS_STOP;
        }

        public static bool IncreaseFocusSet(uint bits)
        {
            return (bits & INCREASE_FOCUS) == INCREASE_FOCUS;
        }

        public static bool DecreaseFocusSet(uint bits)
        {
            return (bits & DECREASE_FOCUS) == DECREASE_FOCUS;
        }

        public static bool GoHomeSet(uint bits)
        {
            return (bits & PRESET_HOME) == PRESET_HOME;
        }

        public static bool PrevCameraSet(uint bits)
        {
            return (bits & PREV_CAMERA) == PREV_CAMERA;
        }

        public static bool NextCameraSet(uint bits)
        {
            return (bits & NEXT_CAMERA) == NEXT_CAMERA;
        }

        public static bool CameraSelector(uint bits)
        {
            return (bits & CAMERA_SELECTOR) == CAMERA_SELECTOR;
        }

        public static bool NodeSelector(uint bits)
        {
            return (bits & NODE_SELECT) == NODE_SELECT;
        }
    }
}
