using System;
using System.Drawing;
using System.IO;
using Integral.Video.ImageTools;
using Xunit;

namespace Client.Tests.ImageTools
{
    public class ImageToolsTests
    {
        [Fact]
        public void SaveImageToFile_WritesTheBitmapHandleScaledWithTheTypesExtension()
        {
            // No extension here: the call appends the type's own, so the file is read back as path
            // + ".png" and deleted under that name.
            string path = Path.Combine(Path.GetTempPath(), "ImageTools-" + Guid.NewGuid().ToString("N"));
            using (var bitmap = new Bitmap(40, 30))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Red);
                IntPtr handle = bitmap.GetHbitmap();

                // Zero is the success result; the 40 by 30 bitmap is asked for at 20 by 15, half
                // each side.
                Assert.Equal(0, new global::Integral.Video.ImageTools.ImageTools().SaveImageToFile(handle, path, eImageType.PNG, 20, 15, 90));
            }
            try
            {
                using (var saved = new Bitmap(path + ".png"))
                {
                    Assert.Equal(new Size(20, 15), saved.Size);
                    // A pixel in the middle of the 20 by 15 result, away from the edges.
                    Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(10, 7).ToArgb());
                }
            }
            finally
            {
                File.Delete(path + ".png");
            }
        }
    }
}
