using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using DXSharp;
using DXSharp.DX8100;
using Xunit;

namespace Client.Tests.DXSharp
{
    public class MarshallingTests
    {
        [Fact]
        public void ScanForSystemsNeedsTheSdkLibraryBeforeAnyScan()
        {
            // No SDK library here: the scan stops before anything is sent, even to loopback.
            var ex = Assert.Throws<FileNotFoundException>(() => DX8100System.ScanForSystems("127.0.0.1", "127.0.0.1", null, null));
            Assert.EndsWith("BasicSDK.dll", ex.FileName);
        }

        [Fact]
        public void TimeZoneInformationIsReadInTheWideCharacterLayoutTheRecorderFills()
        {
            // Bias, WCHAR StandardName[32], StandardDate, StandardBias, WCHAR DaylightName[32],
            // DaylightDate, DaylightBias: 172 bytes.
            byte[] native = new byte[172];
            // Offsets: Bias 0, StandardName 4 (64 bytes), StandardDate 68, StandardBias 84,
            // DaylightName 88, DaylightDate 152, DaylightBias 168. A SYSTEMTIME is 16 bytes with
            // wMonth at +2, hence 68 + 2 and 152 + 2.
            BitConverter.GetBytes(300).CopyTo(native, 0);
            // Bytes left at zero end both names.
            Encoding.Unicode.GetBytes("Eastern Standard Time").CopyTo(native, 4);
            BitConverter.GetBytes((ushort)11).CopyTo(native, 68 + 2);
            Encoding.Unicode.GetBytes("Eastern Daylight Time").CopyTo(native, 88);
            BitConverter.GetBytes((ushort)3).CopyTo(native, 152 + 2);
            BitConverter.GetBytes(-60).CopyTo(native, 168);

            IntPtr buffer = Marshal.AllocHGlobal(native.Length);
            try
            {
                Marshal.Copy(native, 0, buffer, native.Length);
                // The names must be read as wide characters. Read as one-byte characters, each
                // name would stop after its first letter.
                var info = (Win32.TIME_ZONE_INFORMATION)Marshal.PtrToStructure(buffer, typeof(Win32.TIME_ZONE_INFORMATION));

                Assert.Equal("Eastern Standard Time", info.StandardName);
                Assert.Equal(11, info.StandardDate.wMonth);
                Assert.Equal(3, info.DaylightDate.wMonth);
                Assert.Equal(-60, info.DaylightBias);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
