/*
 * Two pages for the export wizard. ExportSetupPage reports whether video or image export was
 * chosen with its radio buttons. ExportImageSetupPage lets the user pick a frame. Assigning
 * SelectedSearch pauses that search and maps its duration and current position onto the slider in
 * ticks, and moving the slider seeks the search to the matching position.
 */
using System;
using System.Windows;
using ObraNia.Context;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Utility;
using System.Xaml;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using ObraNia.Sources;
using Syraro.Properties;

namespace Syraro.Tasks
{
    public partial class ExportSetupPage : TaskDialog
    {
        public ExportSetupPage()
        {
            InitializeComponent();

            Title = Properties.Resources.Export_Name;
            Information = Properties.Resources.Export_VideoImageTypes;

            DefaultCommand = DialogCommands.Next.Name;
            Commands.Add(DialogCommands.Next);
            Commands.Add(DialogCommands.Cancel);
        }

        /// <summary>
        /// Video wins if both radio buttons are checked; with neither checked the result is
        /// NOT_DEFINE.
        /// </summary>
        public ExportTypeXAML ExportType
        {
            get
            {
                if (radioVideo.IsChecked.Value) { return ExportTypeXAML.EXPORT_VIDEO; }
                else if (radioImage.IsChecked.Value) { return ExportTypeXAML.EXPORT_IMAGE; }
                else { return ExportTypeXAML.NOT_DEFINE; }
            }
        }

        private void OnRadioButtonClicked(object sender, RoutedEventArgs e)
        {

        }
    }

    public partial class ExportImageSetupPage : TaskDialog
    {
        public ISearch SelectedSearch
        {
            get
            {
                return mSelectedSearch;
            }
            set
            {
                // Only the first non-null assignment takes effect, and later assignments are
                // ignored once a search is set. Assigning null while none is set leaves it unset,
                // so a search can still be assigned later.
                if (mSelectedSearch == null)
                {
                    mSelectedSearch = value;
                    if (mSelectedSearch != null)
                    {
                        mSelectedSearch.Transport.Pause();
                        sliderVideo.Minimum = 0;
                        // The slider works in TimeSpan ticks of 100 ns each: a 10 s duration gives
                        // a Maximum of 100,000,000.
                        sliderVideo.Maximum = mSelectedSearch.Transport.Duration.Ticks;
                        sliderVideo.Value = mSelectedSearch.Transport.CurrentPosition.Ticks;
                    }
                }
            }
        }

        public bool IsOverlay
        {
            get
            {
                return checkBoxOverlay.IsChecked.Value;
            }
        }

        public bool IsBestFit
        {
            get
            {
                return checkBoxBestFit.IsChecked.Value;
            }
        }

        private ISearch mSelectedSearch = null;

        public ExportImageSetupPage()
        {
            InitializeComponent();

            Title = Properties.Resources.Export_Name;
            Information = Properties.Resources.Export_ImageInformation; ;
            DefaultCommand = DialogCommands.Next.Name;
            Commands.Add(DialogCommands.Next);
            Commands.Add(DialogCommands.Cancel);
            // Unlike the first page, this one also offers Back.
            Commands.Add(DialogCommands.Back);
        }

        private void OnSliderVideoValueChange(object sender, RoutedEventArgs e)
        {
            if (SelectedSearch != null)
            {
                // Converts the slider value back to a TimeSpan: a value of 50,000,000 seeks to 5
                // s. Nothing happens before a search is assigned.
                SelectedSearch.CurrentPosition = new TimeSpan((long)sliderVideo.Value);
            }
        }
    }
}
