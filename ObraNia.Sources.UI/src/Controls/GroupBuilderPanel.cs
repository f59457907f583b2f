using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// A slot of a group being built: lists the names of its streams.
    /// </summary>
    public class GroupBuilderPanel : UserControl
    {
        private readonly ItemsControl _names = new ItemsControl
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        public GroupBuilderPanel()
        {
            Content = _names;
        }

        public void SetStreams(StreamCollection streams)
        {
            _names.ItemsSource = streams.Select(stream => stream.Name).ToList();
        }
    }
}
