/*
 * Converts a ListView item container into its 1-based position within the ListView that owns it,
 * for one-way binding; converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace Syraro
{
    public class IndexConverter : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter,
                System.Globalization.CultureInfo culture)
        {
            ListViewItem item = (ListViewItem)value;
            ListView listView = ItemsControl.ItemsControlFromItemContainer(item) as ListView;
            // IndexFromContainer counts from zero, so the first row yields 1; a container it does
            // not recognise returns -1, which shows as 0.
            return listView.ItemContainerGenerator.IndexFromContainer(item) + 1;
        }

        public object ConvertBack(object value, Type targetType,
                object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
