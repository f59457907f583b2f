using System;
using System.IO;
using System.Runtime.InteropServices;
using DXSharp;
using DXSharp.DX4600;
using DXSharp.DX8100;
using Xunit;

namespace Client.Tests.DXSharp
{
    public class MarshallingTests
    {
        // Native sizes of the DX4600 SDK structures for a 32-bit and a 64-bit process; callbacks
        // are pointers.
        [Theory]
        [InlineData(typeof(Win32.SYSTEMTIME), 16, 16)]
        [InlineData(typeof(ServerConnectInfo), 144, 160)]
        [InlineData(typeof(Playback), 36, 48)]
        [InlineData(typeof(PTZControl), 16, 24)]
        [InlineData(typeof(ReqLiveVideo), 12, 24)]
        [InlineData(typeof(global::DXSharp.DX4600.SystemInfo), 20, 20)]
        [InlineData(typeof(UserGroupInfo), 248, 248)]
        [InlineData(typeof(global::DXSharp.DX4600.CameraInfo), 56, 56)]
        [InlineData(typeof(CameraInfoRequest), 1348, 1352)]
        [InlineData(typeof(DvrExport), 340, 344)]
        [InlineData(typeof(ExportLists), 332, 336)]
        [InlineData(typeof(AlarmLinkInfo), 196, 200)]
        [InlineData(typeof(ConnectCallbackInfo), 8, 8)]
        [InlineData(typeof(SystemLogItem), 20, 20)]
        [InlineData(typeof(EventLogItem), 24, 24)]
        public void DX4600StructureSizes(Type type, int size32, int size64)
        {
            Assert.Equal(IntPtr.Size == 4 ? size32 : size64, Marshal.SizeOf(type));
        }

        [Fact]
        public void ScanForSystemsNeedsTheSdkLibraryBeforeAnyScan()
        {
            // No SDK library here: the scan stops before anything is sent, even to loopback.
            var ex = Assert.Throws<FileNotFoundException>(() => DX8100System.ScanForSystems("127.0.0.1", "127.0.0.1", null, null));
            Assert.EndsWith("BasicSDK.dll", ex.FileName);
        }
    }
}
