using System.IO;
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
    }
}
