using System;
using System.IO;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    public class DXFamilyTests
    {
        [Fact]
        public void ADXProbeOfLoopbackStopsAtTheSdkLibraryBeforeAnyConnection()
        {
            // The system factory's DX probes open a connection and count a recorder found only
            // when it logs in. Here the SDK libraries are missing: each connection gives up while
            // loading them, before anything is sent to 127.0.0.1, so the probe finds nothing.
            Func<object>[] probes =
            {
                () => new Dranetia8x00Connection("127.0.0.1", 9002, "admin", ""),
                () => new Dranetia4600Connection("127.0.0.1", 9001, "admin", ""),
            };
            foreach (var probe in probes)
            {
                var ex = Assert.Throws<FileNotFoundException>(probe);
                Assert.EndsWith("DX4600SDK.dll", ex.FileName);
            }
        }
    }
}
