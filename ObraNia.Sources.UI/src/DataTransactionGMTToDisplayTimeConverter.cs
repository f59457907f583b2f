using System;
using System.Globalization;
using System.Windows.Data;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Shows a data transaction's start time (parameter "EndTime": its end time), or a GMT time, in
    /// the time format the client shows.
    /// </summary>
    public class DataTransactionGMTToDisplayTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataTransaction transaction = value as DataTransaction;
            // Any other parameter, null included, gives the start time; the test ignores case.
            bool end = "EndTime".Equals(parameter as string, StringComparison.OrdinalIgnoreCase);
            if (transaction != null)
            {
                if (ApplicationTimeFormat.SelectedTimeFormat == ClientTimeFormat.ServerTime)
                    return end ? transaction.EndTimeServer : transaction.StartTimeServer;
                DateTime gmt = end ? transaction.EndTime : transaction.StartTime;
                return ApplicationTimeFormat.ConvertTime(transaction.Channel, gmt, ClientTimeFormat.GMT, ApplicationTimeFormat.SelectedTimeFormat);
            }
            if (value is DateTime)
                return ApplicationTimeFormat.ConvertTime((ISource)null, (DateTime)value, ClientTimeFormat.GMT, ApplicationTimeFormat.SelectedTimeFormat);
            // Binding.DoNothing leaves the target as it is for any other value.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a DateTime goes back, from the selected format to GMT and with no source.
            if (value is DateTime)
                return ApplicationTimeFormat.ConvertTime((ISource)null, (DateTime)value, ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);
            return Binding.DoNothing;
        }
    }
}
