using System;
using System.Globalization;
using System.Windows.Data;

namespace Syraro.Converters
{
    /// <summary>
    /// Binds a radio button to one member of an enum property: checked when the value is the
    /// member the parameter names; checking it sets that member.
    /// </summary>
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;
            return string.Equals(value.ToString(), parameter.ToString(), StringComparison.Ordinal);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool) || !(bool)value || parameter == null || !targetType.IsEnum)
                return Binding.DoNothing;
            return Enum.Parse(targetType, parameter.ToString());
        }
    }

    /// <summary>
    /// Shows an int as text; text that is not a whole number is not written back.
    /// </summary>
    public class IntegerToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int ? ((int)value).ToString(culture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result;
            if (int.TryParse(value as string, NumberStyles.Integer, culture, out result))
                return result;
            return Binding.DoNothing;
        }
    }
}
