using System;
using System.Runtime.InteropServices;

namespace Dranetia.UniversalKeyboard.Kbd5000
{
    public partial class Kbd5000
    {
        /// <summary>
        /// Report layout and key values of the KBD5000 modules (keypad, joystick, jog).
        /// </summary>
        internal static class KbdControls
        {
            /// <summary>
            /// Key bits of the 3-byte key field, read as one little-endian Int32 (the fourth byte
            /// is not used, so a report never gives a negative value). A whole value means one key
            /// held; None means all keys up.
            /// Key1..Key9 are bits 0..8 (KbdKeypad: "bit i gives digit i + 1").
            /// The bits of the other keys are not found in the code present: they hold negative
            /// placeholders that no report produces, so those keys raise nothing until the real
            /// bits are filled in.
            /// </summary>
            public enum KbdButtons
            {
                None = 0,
                Key1 = 0x001,
                Key2 = 0x002,
                Key3 = 0x004,
                Key4 = 0x008,
                Key5 = 0x010,
                Key6 = 0x020,
                Key7 = 0x040,
                Key8 = 0x080,
                Key9 = 0x100,

                // keypad: value not found
                Key0 = -1,
                Cam = -2,
                Mon = -3,
                L1x1 = -4,
                L2x2 = -5,
                L3x3 = -6,
                L4x4 = -7,

                // joystick: value not found
                Focus = -8,
                Iris = -9,
                Help = -10,
                JSel = -11,
                Aux = -12,

                // jog: value not found
                Dyn1 = -13,
                Dyn2 = -14,
                Dyn3 = -15,
                Dyn4 = -16,
                PlayPause = -17,
                Record = -18,
                Live = -19,
                LMenu = -20,
                RMenu = -21,
            }

            /// <summary>
            /// Light settings of the joystick module.
            /// </summary>
            public enum Preset
            {
                JoyIrisFocusLightsOff,
                JoyFocusHelpAuxLightsOn,
                JoyIrisHelpAuxlightsOn,
            }

            /// <summary>
            /// The bytes of the light output reports are not found in the code present, so no
            /// report is made. Only the Focus and Iris keys lead here, and their key bits are not
            /// known either.
            /// </summary>
            public static byte[] CreateOutputReport(Preset preset)
            {
                throw new NotSupportedException("The KBD5000 output report for " + preset + " is not known.");
            }

            /// <summary>
            /// Lays a raw report over InputData; a short report is padded with zeros.
            /// </summary>
            public static InputData GetInputReport(byte[] buffer)
            {
                byte[] data = new byte[Marshal.SizeOf(typeof(InputData))];
                Array.Copy(buffer, data, Math.Min(buffer.Length, data.Length));
                GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                InputData output = (InputData)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(InputData));
                handle.Free();
                return output;
            }

            /// <summary>
            /// Report ID byte followed by the 12-byte payload: 6 joystick, 4 key, 1 jog and 1
            /// shuttle byte (the layout Mouse3D.SpaceMouseControls repeats).
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct InputData
            {
                public byte t;
                public KbdInputData d;
            }

            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct KbdInputData
            {
                /// <summary>x, y, z (twist) axes, low byte first; signed values.</summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U2)]
                public ushort[] Joystick;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I1)]
                public byte[] Keys;

                /// <summary>jog dial step, signed</summary>
                public byte Jog;

                /// <summary>shuttle deflection, signed</summary>
                public byte Shuttle;
            }
        }
    }
}
