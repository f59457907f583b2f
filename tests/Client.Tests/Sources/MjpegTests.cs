using System.Drawing;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    public class MjpegTests
    {
        // A frame made in the test becomes one JPEG image of its size; the quality asked for is
        // the encoder's (a lower one gives a smaller frame).
        [Fact]
        public void AFrameIsEncodedAsAJpegOfTheQualityAskedFor()
        {
            using (var frame = new Bitmap(64, 48))
            {
                using (var g = Graphics.FromImage(frame))
                {
                    g.Clear(Color.White);
                    g.DrawEllipse(Pens.Red, 4, 4, 50, 30);
                    g.DrawString("12:00", SystemFonts.DefaultFont, Brushes.Black, 2, 2);
                }

                using (var high = MJPEGProvider.ImageToJPEGMemoryStream(frame, 95))
                using (var low = MJPEGProvider.ImageToJPEGMemoryStream(frame, 5))
                {
                    Assert.True(low.Length < high.Length);
                    high.Position = 0;
                    using (var decoded = Image.FromStream(high))
                    {
                        Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, decoded.RawFormat);
                        Assert.Equal(frame.Size, decoded.Size);
                    }
                }
            }
        }
    }
}
