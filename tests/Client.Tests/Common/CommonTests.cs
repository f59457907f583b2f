using System.Runtime.InteropServices;
using Integral.Common;
using Integral.Common.Net;
using Integral.Common.Password;
using Integral.Common.Utility;
using Xunit;

namespace Client.Tests.Common
{
    public class CommonTests
    {
        [Fact]
        public void CommandLineParser_ReadsSwitchesInEachForm()
        {
            // The forms are "-name value", "--name" alone reading "true", "/name:" with the quotes
            // removed, and "-name=value"; a switch that is absent reads null.
            var parser = new CommandLineParser(new[] { "-search", "file.xml", "--fullscreen", "/group:\"Front door\"", "-x=1" });

            Assert.Equal("file.xml", parser["search"]);
            Assert.Equal("true", parser["fullscreen"]);
            Assert.Equal("Front door", parser["group"]);
            Assert.Equal("1", parser["x"]);
            Assert.Null(parser["tour"]);
        }

        [Fact]
        public void CommandLineParser_KeepsADriveLetterPathGivenAfterASpace()
        {
            // A value starting with a drive letter and colon is taken whole and not split at its
            // colon.
            var parser = new CommandLineParser(new[] { "-search", @"C:\Searches\night.xml", "--fullscreen" });

            Assert.Equal(@"C:\Searches\night.xml", parser["search"]);
            Assert.Equal("true", parser["fullscreen"]);
        }

        /// <summary>
        /// Pack = 1 leaves no padding, so the struct is 2 + 4 + 1 = 7 bytes, which the assertions
        /// below rely on.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct Header
        {
            public ushort Id;
            public int Length;
            public byte Flag;
        }

        [Fact]
        public void Raw_RoundTripsAStruct_AndReadsAnElementOfAnArray()
        {
            var header = new Header { Id = 0x1234, Length = 99, Flag = 7 };

            byte[] bytes = Raw.Serialize(header);
            Assert.Equal(7, bytes.Length);
            Assert.Equal(header, Raw.Deserialize<Header>(bytes));

            // Two headers take 14 bytes, and index 1 reads the copy placed at offset 1 × 7.
            byte[] two = new byte[14];
            bytes.CopyTo(two, 7);
            Assert.Equal(header, Raw.Deserialize<Header>(two, 1));
        }

        [Fact]
        public void PasswordUtility_RoundTripsAPassword()
        {
            byte[] encrypted = PasswordUtility.EncryptPassword("s3cret");
            // The encrypted bytes must differ from the plain UTF-16 bytes of the password.
            Assert.NotEqual(System.Text.Encoding.Unicode.GetBytes("s3cret"), encrypted);
            Assert.Equal("s3cret", PasswordUtility.DecryptPassword(encrypted));

            byte[] key = PasswordUtility.GenerateNewKey, iv = PasswordUtility.GenerateNewIV;
            string encoded = PasswordUtility.EncryptAndEncodePassword("other", key, iv);
            Assert.Equal("other", PasswordUtility.DecodeAndDecryptPassword(encoded, key, iv));
            // A null password gives null and does not throw.
            Assert.Null(PasswordUtility.EncryptPassword(null));
        }

        [Theory]
        [InlineData("192.168.5.77", "255.255.255.0", "192.168.5.0", "192.168.5.255")]
        [InlineData("10.1.130.9", "255.255.192.0", "10.1.128.0", "10.1.191.255")]
        [InlineData("10.1.130.9", "255.255.255.255", "10.1.130.9", "10.1.130.9")]
        public void NetworkUtility_GetIPAddressRange_GivesTheSubnetsFirstAndLastAddress(string ip, string mask, string first, string last)
        {
            IPAddressRange range = NetworkUtility.GetIPAddressRange(ip, mask);

            Assert.Equal(first, range.StartingIPAddress.ToString());
            Assert.Equal(last, range.EndingIPAddress.ToString());
        }
    }
}
