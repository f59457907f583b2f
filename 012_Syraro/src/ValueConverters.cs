using System;
using System.Globalization;
using System.Windows.Data;
using ObraNia.Sources;
using ObraNia.Sources.UI;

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

namespace Syraro
{
    /// <summary>
    /// Gives a data transaction's start time (or, with the parameter "EndTime", its end time),
    /// stored in GMT, in the time format the user selected, as a DateTime.
    /// </summary>
    public class DataTransactionGMTToDisplayTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataTransaction transaction = value as DataTransaction;
            if (transaction == null)
                return Binding.DoNothing;
            DateTime gmt = string.Equals(parameter as string, "EndTime") ? transaction.EndTime : transaction.StartTime;
            return ApplicationTimeFormat.ConvertTime(transaction.Channel, gmt, ClientTimeFormat.UTC, ApplicationTimeFormat.SelectedTimeFormat);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
