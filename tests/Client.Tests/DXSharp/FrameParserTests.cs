using System;
using DXSharp;
using Xunit;

namespace Client.Tests.DXSharp
{
    public class FrameParserTests
    {
        static byte[] Bytes(string hex)
        {
            hex = hex.Replace(" ", "");
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return data;
        }

        // NAL header, then the slice header: first_mb_in_slice and slice_type as Exp-Golomb codes.
        [Theory]
        [InlineData("00000001 65 88 84 00 21 FF", true)]                          // IDR, slice_type 7 (I)
        [InlineData("", false)]                                                   // empty buffer
        [InlineData("00000001 41 9A 02 04 08 10", false)]                         // non-IDR, slice_type 5 (P)
        [InlineData("00000001 41 B0 00 00 00 00", true)]                          // non-IDR NAL holding an I slice (type 2)
        [InlineData("00000001 41 C0 00 00 00 00", false)]                         // slice_type 0 (P) after first_mb 0
        [InlineData("00000001 41 78 00 00 00 00", false)]                         // slice_type 0 (P) after first_mb 2
        [InlineData("00000001 67 42 00 1E 95 A8 00000001 68 CE 38 80 000001 65 88 80 40 00 00", true)] // SPS, PPS skipped
        [InlineData("00000001 67 42 00 1E 95 A8 00000001 68 CE 38 80", false)]    // parameter sets only
        [InlineData("11 22 33 44 55 66 77 88", false)]                            // no start code
        [InlineData("00000001 65 88", false)]                                     // slice header cut short
        [InlineData("11 00 00 01", false)]                                        // ends right after a start code
        public void H264ParserFindsKeyFrames(string hex, bool isKeyFrame)
        {
            Assert.Equal(isKeyFrame, new H264Parser().IsKeyFrame(Bytes(hex)));
        }

        [Fact]
        public void H264ParserOnlySearchesTheFirst1024Bytes()
        {
            byte[] data = new byte[2048];
            byte[] idr = Bytes("00000001 65 88 84 00 21 FF");
            Array.Copy(idr, 0, data, 1100, idr.Length);
            Assert.False(new H264Parser().IsKeyFrame(data));

            Array.Copy(idr, 0, data, 900, idr.Length);
            Assert.True(new H264Parser().IsKeyFrame(data));
        }

        [Fact]
        public void H264ParserFindsAStartCodeEndingAtTheLastSearchedByte()
        {
            byte[] data = new byte[2048];
            byte[] idr = Bytes("00000001 65 88 84 00 21 FF");
            Array.Copy(idr, 0, data, 1024 - 4, idr.Length);
            Assert.True(new H264Parser().IsKeyFrame(data));
        }

        // vop_coding_type is the top two bits after the VOP start code 00 00 01 B6; 0 is an I-VOP.
        [Theory]
        [InlineData("000001B6 10 00 00", true)]                                   // I-VOP
        [InlineData("000001B6 50 00 00", false)]                                  // P-VOP
        [InlineData("000001B6 90 00 00", false)]                                  // B-VOP
        [InlineData("000001B0 F5 000001B5 09 000001 20 08 000001B6 10 00", true)] // headers before the VOP skipped
        [InlineData("000001B0 F5 000001 20 08 C8 0D", false)]                     // no VOP
        [InlineData("01 02 03 04 05 06", false)]                                  // no start code
        [InlineData("000001B6", false)]                                           // ends right after the VOP start code
        public void Mpeg4ParserFindsKeyFrames(string hex, bool isKeyFrame)
        {
            Assert.Equal(isKeyFrame, new Mpeg4Parser().IsKeyFrame(Bytes(hex)));
        }
    }
}
