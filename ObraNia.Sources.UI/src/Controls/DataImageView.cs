using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Destination of a data channel whose transactions carry an image: shows the image of the
    /// newest (or the selected) transaction, with its text below. The image is the transaction's
    /// data when that is encoded image bytes, or the file or address it names.
    /// </summary>
    public class DataImageView : UserControl, IDataTransactionItemDestination
    {
        private readonly Image _image = new Image();
        private readonly TextBlock _text = new TextBlock { TextWrapping = TextWrapping.Wrap, HorizontalAlignment = HorizontalAlignment.Center };

        public DataImageView()
        {
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(_text, Dock.Bottom);
            dock.Children.Add(_text);
            dock.Children.Add(_image);
            Content = dock;
        }

        public void Add(DataTransactionItem item)
        {
            Select(item);
        }

        public void AddRange(DataTransactionItem[] items)
        {
            if (items != null && items.Length > 0)
                Select(items[items.Length - 1]);
        }

        public void Select(DataTransactionItem item)
        {
            if (item == null)
            {
                Clear();
                return;
            }
            _image.Source = LoadImage(item.Data);
            _text.Text = item.ToString();
        }

        public void Clear()
        {
            _image.Source = null;
            _text.Text = string.Empty;
        }

        private static BitmapImage LoadImage(object data)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                byte[] bytes = data as byte[];
                Uri address;
                if (bytes != null)
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = new MemoryStream(bytes);
                    image.EndInit();
                    return image;
                }
                if (data is string && Uri.TryCreate((string)data, UriKind.Absolute, out address))
                {
                    image.BeginInit();
                    image.UriSource = address;
                    image.EndInit();
                    return image;
                }
            }
            catch (NotSupportedException)
            {
                // Not an image: only the text shows.
            }
            catch (IOException)
            {
            }
            return null;
        }
    }
}
