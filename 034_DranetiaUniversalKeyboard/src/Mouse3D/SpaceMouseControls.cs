namespace Dranetia.UniversalKeyboard.Mouse3D
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Provides the data layout for a Spacemouse report.
    /// </summary>
    internal class SpaceMouseControls
    {
        /// <summary>
        /// Provides a view into a buffer of raw byte data by arranging the underlying data so
        /// that the device-specific codes faithfully map the underlying data. 
        /// </summary>
        /// <param name="buffer">This is a string of raw data passed up by the driver to the software. </param>
        /// <returns>This is a managed object, in this case a structure, that aligns device-specific codes with a 
        /// string of raw data from the driver for easier handling.</returns>
        public static InputData GetInputReport(byte[] buffer)
        {
            // The buffer is pinned so the garbage collector cannot move it while the structure is
            // read from its address. The result is a copy, so the buffer may be reused once the
            // handle is freed. The buffer must hold at least the 13 bytes of InputData.
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            InputData output = (InputData)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(InputData));
            handle.Free();
            return output;
        }

        /// <summary>
        /// Converts the data structure to raw byte data
        /// </summary>
        /// <param name="outputReport">A concrete instance of SpacemousControls.OutputData.</param>
        /// <returns>An array of bytes the underlying byte data in an OutputData structure.</returns>
        private static byte[] GetOutputReport(OutputData outputReport)
        {
            // Each array field must be non-null and exactly its SizeConst length, or the marshaler
            // throws. The unmanaged size is 23 bytes: the leading byte, Brightness, 19 light bytes
            // and 2 mono bytes.
            int rawsize = Marshal.SizeOf(outputReport);

            byte[] rawdatas = new byte[rawsize];

            System.IntPtr buffer = Marshal.AllocHGlobal(rawsize);

            Marshal.StructureToPtr(outputReport, buffer, true);

            Marshal.Copy(buffer, rawdatas, 0, rawsize);

            Marshal.FreeHGlobal(buffer);

            return rawdatas;
        }

        /// <summary>
        /// One leading byte followed by the 12-byte packed payload: 6 joystick, 4 key, 1 jog and 1
        /// shuttle byte.
        /// </summary>
        public struct InputData
        {
            public byte t;
            public SpaceMouseInputData d;
        }

        /// <summary>
        /// The Spacemouse Pro contains inputs for 31 backlight colors, 2 mono-light LED's, and a 4 character LCD display.
        /// This data structure provides the reporting layout for the various outputs. 
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct OutputData
        {
            public byte t;
            /// <summary>
            /// Packed to 1, so the payload follows the leading byte with no padding.
            /// </summary>
            public SpaceMouseOutputData d;
        }

        /// <summary>
        /// Provides the data layout for the Spacemouse input report.
        /// </summary>
        /// <remarks>
        /// The source code for the C++ data structures came from:
        /// SDK\Spacemouse Pro and Wireless\HardwareLevel\Simulator\SpaceMouseControls.cs from the
        /// Dranetia SDK for mouse 3D devices, and "Hid.h" by 3Dconnexion.  Since the Dranetia source contained both section headers and
        /// both byte codes and byte names for each field, this is the preferred reference, though the 3Dconnexion header called out
        /// the same information.
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SpaceMouseInputData
        {
            /// <summary>
            /// Passes up values for three axes in the byte layout:
            /// x axis low byte
            /// x axis high byte
            /// y axis low byte
            /// y axis high byte
            /// z axis low byte
            /// z axis high byte
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U2)]
            public ushort[] Joystick;

            /// <summary>
            /// Passes up four keycode values. value 255 represents that the key is not pressed.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I1)]
            public byte[] Keys;

            /// <summary>
            /// the rotational turn of the jogdial rotary encoder
            /// </summary>
            public byte Jog;

            /// <summary>
            /// the deflection of the shuttle joint
            /// </summary>
            public byte Shuttle;
        }
        /// <summary>
        /// Provides the data layout for the Spacemouse output report.
        /// The output report is comprised of:
        /// an output report for the LCD contrast
        /// an output report for the LCD display
        /// an output report for the LED colors
        /// The Lcd and LCD contrast are not currently used in the SDK.
        /// </summary>
        public struct SpaceMouseOutputData
        {
            /// <summary>
            /// brightness of the LED lights
            /// </summary>
            public byte Brightness;

            /// <summary>
            /// bitmask that sets which LED is to be turned on/off.
            /// The 19 LED from left to right:
            /// undo, pass, quick-view, cancel, copy, auto-mix, cut, rotate, focus, lock-horizon, load-history, set-ferment, save-history, clear,
            /// dom, menu, tab, focus, lock-horizon
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 19, ArraySubType = UnmanagedType.I1)]
            public byte[] LightColors;

            /// <summary>
            /// bitmask which sets which mono color LED is to be turned on/off:
            /// Image Adjust and Use Background
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.I1)]
            public byte[] MonoLights;
        }
    }
}
