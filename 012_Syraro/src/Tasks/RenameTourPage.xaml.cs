/*
 * Dialog page that edits a tour name through the TourName dependency property. Save is disabled
 * when the name is empty or matches, exactly and case-sensitively, the name of any tour in
 * LocalCache.Instance.Tours. Every change to TourName re-queries command state, so Save updates as
 * the user types into a bound field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using ObraNia.Sources;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for RenameTourPage.xaml
    /// </summary>
    public partial class RenameTourPage : TaskDialog
    {
        public RenameTourPage()
        {
            InitializeComponent();

            this.Commands.Add(DialogCommands.Save);
            this.Commands.Add(DialogCommands.Cancel);
            this.DefaultCommand = DialogCommands.Save.Name;
        }

        /// <summary>
        /// BindsTwoWayByDefault makes XAML bindings push user edits back into TourName. The
        /// callback then triggers the Save re-check.
        /// </summary>
        public static DependencyProperty TourNameProperty =
           DependencyProperty.Register("TourName", typeof(string), typeof(RenameTourPage),
           new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(TourName_Changed)));

        protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DialogCommands.Save)
            {
                string name = TourName;
                if (string.IsNullOrEmpty(name))
                {
                    e.CanExecute = false;
                    e.Handled = true;
                }
                else
                {
                    // The loop keeps going after a match, but one match is enough to disable Save.
                    foreach (Tour tour in LocalCache.Instance.Tours)
                    {
                        if (string.Equals(tour.Name, name))
                        {
                            e.CanExecute = false;
                            e.Handled = true;
                        }
                    }
                }
            }
            // The base handler runs for every command, after Save's state has been decided here.
            base.OnCommandCanExecute(sender, e);
        }

        public string TourName
        {
            get { return GetValue(TourNameProperty) as string; }
            set { SetValue(TourNameProperty, value); }
        }

        private static void TourName_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Forces CanExecute to be re-evaluated, so the Save button reflects the new name.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
