namespace Integral.Video.ImageTools
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Drawing.Imaging;
    using System.Drawing;
    using System.IO;


    // This is the interface that is made visible through the COM wrapper.
    // When programming in .NET this interface is not used.
    // All we are doing here is telling the type library exporter what Guid to assign to the
    // COM programmable interface that we want to create, and which methods to include on it.
    [Guid("E1422B72-A88D-4487-A360-5B5F68E33224")]
    public interface IImageTools
    {
        // The bitmap will be scaled to the given width and height.
        int SaveImageToFile(IntPtr image, string filename, eImageType type, int width, int height, int quality); // 0=JPG, 1=BMP
        int GetImageWidthAndHeight(IntPtr image, ref int Width, ref int Height);
    }


    // This declared the Enum type wich we use on the SaveImageToFile Method
    [Serializable]
    [Guid("9E557191-95E1-4017-9984-1623D0BC8C47")]
    public enum eImageType
    {
        JPG = 0,
        BMP,
        GIF,
        TIF,
        PNG
    }


  // This is the class that is made visible through COM.
  // Notice that there is nothing special we do regarding registration
  // or code creation, all we have to do is implement the interface
  // that we want to show through COM.
  // The [Guid] attribute gives the class ID, and the ClassInterface
  // attribute is set to None because our class only 'inherits' the methods
  // that we want to expose to the outside world.
  [Guid("1462D16D-E1D8-4c2f-B569-343028FC1278")]
  [ClassInterface(ClassInterfaceType.None)]
  public class ImageTools : IDisposable, IImageTools
  {

    public ImageTools()
    {
    }


    public int SaveImageToFile(IntPtr image, string filename, eImageType type, int width, int height, int quality) // 0=JPG, 1=BMP
    {
        int iRes = -1;

        // Path.GetExtension gives an empty string when the name has no extension, so each case
        // below appends one only then; a name that already has any extension keeps it even if it
        // does not match the chosen type.
        string strExt = Path.GetExtension(filename);
        // Clamps the JPEG quality into 0..100, e.g. 150 becomes 100 and -5 becomes 0; the other
        // formats ignore it.
        quality = Math.Max(0, Math.Min(100, quality));
        try
        {
            // FromHbitmap builds a managed copy of the bitmap, so the caller keeps ownership of
            // the handle passed in.
            using (Bitmap bmpImage = Image.FromHbitmap(image))
            {
            // The bitmap will be scaled to the given width and height

     
            
            Image ThumbnailImage = bmpImage.GetThumbnailImage(width, height, null, IntPtr.Zero);                                                   

            using (ThumbnailImage)
            {
            // Only the JPEG case sets a MIME type; the other cases save inside the switch and
            // leave this empty so the block after the switch is skipped.
            string mimeType = "";

            switch (type)
            {
            case eImageType.JPG:
                {
                    if (strExt.Length < 1)
                        filename += ".jpg";

                    mimeType = "image/jpeg";
                    break;
                }
            case eImageType.BMP:
                {
                    if (strExt.Length < 1)
                        filename += ".bmp";

                    ThumbnailImage.Save(filename, ImageFormat.Bmp);
                    iRes = 0;
                break;
                }
            case eImageType.GIF:
                    {
                        if (strExt.Length<1) 
                            filename += ".gif";

                        ThumbnailImage.Save(filename, ImageFormat.Gif);
                        iRes = 0;
                        break;
                    }
            case eImageType.TIF:
                    {
                        if (strExt.Length<1) 
                            filename += ".tif";

                        ThumbnailImage.Save(filename, ImageFormat.Tiff);
                        iRes = 0;
                        break;
                }
            case eImageType.PNG:
                    {
                        if (strExt.Length<1)
                            filename += ".png";

                        ThumbnailImage.Save(filename, ImageFormat.Png);
                        iRes = 0;
                        break;
                    }
            }

            // Reached with a MIME type only for JPG, which needs an encoder and a quality
            // parameter instead of a plain ImageFormat save.
            if (mimeType.Length>0)
            {
                // Get an ImageCodecInfo object that represents the JPEG codec.
                ImageCodecInfo imageCodecInfo;
                imageCodecInfo = GetEncoderInfo(mimeType);

                if (imageCodecInfo != null)
                {
                    // Create an Encoder object based on the GUID
                    // for the Quality parameter category.
                    System.Drawing.Imaging.Encoder myEncoder;
                    myEncoder = System.Drawing.Imaging.Encoder.Quality;

                    // Create an EncoderParameters object.
                    // An EncoderParameters object has an array of EncoderParameter
                    // objects. In this case, there is only one
                    // EncoderParameter object in the array.
                    EncoderParameters myEncoderParameters;
                    myEncoderParameters = new EncoderParameters(1);

                    EncoderParameter myEncoderParameter;
                    // The Quality parameter is passed as a 64-bit value, hence the conversion of
                    // the clamped int.
                    myEncoderParameter = new EncoderParameter(myEncoder, Convert.ToInt64(quality));
                    myEncoderParameters.Param[0] = myEncoderParameter;
                    ThumbnailImage.Save(filename, imageCodecInfo, myEncoderParameters);
                    iRes = 0;
                }
                else
                {
                    // When no JPEG encoder is installed the image is written as BMP under the .jpg
                    // name, and iRes stays -1, so the caller sees failure although a file exists.
                    ThumbnailImage.Save(filename, ImageFormat.Bmp);
                }
            }
            }
            }

        } 
        catch (SecurityException)
        {
            // Any failure, including a bad handle, a zero size or an unwritable path, is reported
            // to the COM caller as -1 rather than thrown.
            iRes = -1;
        }
        catch (Exception)
        {
            iRes = -1;        
        }

        return iRes;
    }


    /// <summary>
    /// Returns 0 on success and -1 on failure; on failure both outputs are set to 0.
    /// </summary>
    public int GetImageWidthAndHeight(IntPtr Image, ref int Width, ref int Height)
    {
        int iRes = -1;

        try
        {
            using (Bitmap bmpImage = Bitmap.FromHbitmap(Image))
            {
                Width = bmpImage.Width;
                Height = bmpImage.Height;
            }

            iRes = 0;
        }
        catch
        {
            Width = 0;
            Height = 0;
        }

        return iRes;
    }



    // Implementation of the interface IDisposable.
    // Doesn't have to do anything, just need to implement it
    // so we can get Dispose on the .net class.
    public void Dispose()
    {
    }

    /// <summary>
    /// Returns the first installed encoder whose MIME type matches exactly, or null when none does.
    /// </summary>
    private static ImageCodecInfo GetEncoderInfo(String mimeType)
    {
        int j;
        ImageCodecInfo[] encoders;
        encoders = ImageCodecInfo.GetImageEncoders();
        for (j = 0; j < encoders.Length; ++j)
        {
            if (encoders[j].MimeType == mimeType)
                return encoders[j];
        }
        return null;
    }
  } // End of ImageTools class

} // End of namespace
