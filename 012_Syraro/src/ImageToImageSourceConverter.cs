using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ObraNia
{
    /// <summary>
    /// Converts a System.Drawing image into a WPF ImageSource and back, through PNG. Values of
    /// other types give null.
    /// </summary>
    public class ImageToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Non-Image values give null, and the binding then shows no image.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            System.Drawing.Image image = value as System.Drawing.Image;
            if (image == null)
                return null;

            MemoryStream stream = new MemoryStream();
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            // Saving leaves the stream at its end. It is rewound so the decoder reads the PNG from
            // its first byte.
            stream.Position = 0;
            BitmapImage source = new BitmapImage();
            source.BeginInit();
            // OnLoad decodes the whole stream inside EndInit, so the bitmap no longer reads from
            // the stream after this call.
            source.CacheOption = BitmapCacheOption.OnLoad;
            source.StreamSource = stream;
            source.EndInit();
            // Once frozen, the source cannot change and can be used from other threads.
            source.Freeze();
            return source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapSource source = value as BitmapSource;
            if (source == null)
                return null;

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                // Rewound for the same reason as in Convert: FromStream reads from the current
                // position.
                stream.Position = 0;
                using (System.Drawing.Image decoded = System.Drawing.Image.FromStream(stream))
                {
                    // A copy, so the image does not depend on the stream closed here.
                    return new System.Drawing.Bitmap(decoded);
                }
            }
        }
    }
}
