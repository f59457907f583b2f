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
            /// held; None means all keys up. Each module reports its own key field: the keypad's
            /// Key1..Key9 are bits 0..8 (KbdKeypad: "bit i gives digit i + 1") and its other keys
            /// the bits after them; the joystick's and the jog's keys are numbered from bit 0.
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

                // keypad
                Key0 = 0x0200,
                Cam = 0x0400,
                Mon = 0x0800,
                L1x1 = 0x1000,
                L2x2 = 0x2000,
                L3x3 = 0x4000,
                L4x4 = 0x8000,

                // joystick
                Focus = 0x001,
                Iris = 0x002,
                Help = 0x004,
                JSel = 0x008,
                Aux = 0x010,

                // jog
                Dyn1 = 0x001,
                Dyn2 = 0x002,
                Dyn3 = 0x004,
                Dyn4 = 0x008,
                PlayPause = 0x010,
                Record = 0x020,
                Live = 0x040,
                LMenu = 0x080,
                RMenu = 0x100,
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
            /// The joystick module's light output report: the report ID byte, then one byte whose
            /// bits light the keys of the same bits (Focus, Iris, Help, Aux). Each preset lights
            /// Help and Aux; the off preset puts out Iris and Focus.
            /// </summary>
            public static byte[] CreateOutputReport(Preset preset)
            {
                KbdButtons lights = KbdButtons.Help | KbdButtons.Aux;
                if (preset == Preset.JoyFocusHelpAuxLightsOn)
                    lights |= KbdButtons.Focus;
                else if (preset == Preset.JoyIrisHelpAuxlightsOn)
                    lights |= KbdButtons.Iris;
                return new byte[] { 0, (byte)lights };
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
