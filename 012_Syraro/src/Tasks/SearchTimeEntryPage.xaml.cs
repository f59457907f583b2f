/*
 * Basic time range editor made of two date pickers and a format text box, read and written through
 * ISearchTimeEntry. The pickers hold local time while the properties expose UTC.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for SearchTimeEntryPage.xaml
    /// </summary>
    public partial class SearchTimeEntryPage : UserControl, ISearchTimeEntry
    {
        public SearchTimeEntryPage()
        {
            InitializeComponent();

            // Selectable dates run from five years before today to two days ahead, and the default
            // range is the last 30 minutes.
            _start.MinDate = DateTime.Today.AddYears(-5);
            _end.MinDate = DateTime.Today.AddYears(-5);

            _start.MaxDate = DateTime.Now.AddDays(2.0);
            _end.MaxDate = DateTime.Today.AddDays(2.0);

            _start.Value = DateTime.Now.AddMinutes(-30d);
            _end.Value = DateTime.Now;
        }

        #region ISearchTimeEntry Members

        public string TimeFormat
        {
            get
            {
                return _timeFormat.Text;
            }
            set
            {
                _timeFormat.Text = value;
            }
        }

        public DateTime TimeStart
        {
            get
            {
                // Returns DateTime.MinValue when the picker field is not yet set, as happens
                // before InitializeComponent has run.
                if (_start == null)
                {
                    return DateTime.MinValue;
                }
                else
                    return _start.Value.ToUniversalTime();
            }
            set
            {
                if (_start != null)
                {
                    // Converted to local time for display, reversing the getter's UTC conversion;
                    // a value of unspecified kind is treated as UTC.
                    _start.Value = value.ToLocalTime();
                }
            }
        }

        public DateTime TimeEnd
        {
            get
            {
                if (_end == null)
                {
                    return DateTime.MinValue;
                }
                else
                    return _end.Value.ToUniversalTime();
            }
            set
            {
                if (_end != null)
                {
                    _end.Value = value.ToLocalTime();
                }
            }
        }

        #endregion
    }
}
