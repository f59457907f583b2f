/*
 * Lets the user enter a search time range through one of two embedded editors, a basic one and a
 * grid one, and exposes whichever is active through ISearchTimeEntry. When the application has an
 * output context, the page listens for context node changes and inspects the cameras on the
 * selected render panel. It shows the grid editor only when every camera comes from a
 * DigitalSENTRY recorder. Switching editors copies format, start and end across, so the entered
 * range survives. Executing any command detaches the listener.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for SearchTimeEntryMasterPage.xaml
    /// </summary>
    public partial class SearchTimeEntryMasterPage : TaskDialog, ISearchTimeEntry
    {
        public static RoutedUICommand UpdateCommand = new RoutedUICommand(Syraro.Properties.Resources.Command_Update, Syraro.Properties.Resources.Command_Update, typeof(SearchTimeEntryMasterPage));

        /// <summary>
        /// Points at whichever editor is visible, and the ISearchTimeEntry properties below forward
        /// to it. It stays null when no output context exists.
        /// </summary>
        private ISearchTimeEntry _timeEntryPage = null;
        private IntegralApplication _app = null;
        private IContextManager _outputCtx = null;
        private IRenderPanel _panel = null;

        public SearchTimeEntryMasterPage()
        {
            InitializeComponent();

            _app = App.IntegralApplication;

            if (_app.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out _outputCtx))
            {
                // The panel is captured once here; later context changes re-read its items but not
                // a newly selected output.
                _panel = _app.OutputManager.SelectedOutput as IRenderPanel;
                _outputCtx.ContextNodeChanged += new EventHandler<ContextNodeEventArgs>(OutputManager_ContextNodeChanged);
                _timeEntryPage = _basicTimeEntryPage;
            }
        }

        protected override void ExecuteCommand(ICommand command)
        {
            if (_outputCtx != null)
            {
                // Removing a newly created delegate works because delegates compare equal by
                // target and method.
                _outputCtx.ContextNodeChanged -= new EventHandler<ContextNodeEventArgs>(OutputManager_ContextNodeChanged);
            }

            base.ExecuteCommand(command);
        }

        private void OutputManager_ContextNodeChanged(object sender, ContextNodeEventArgs e)
        {
            // Starts true and is cleared by the first camera that lacks a recorder, a DVR system
            // or the DigitalSENTRY type; both loops then stop early.
            bool allDigitalSentry = true;
            CameraCollection cameras = new CameraCollection();

            if (_panel == null)
                return;

            foreach (RenderPanelItem item in _panel.Items)
            {
                cameras.AddRange(item.Streams.Cameras);

                foreach (ICamera camera in item.Streams.Cameras)
                {
                    IRecorder recorder = camera.Source as IRecorder;
                    if (recorder == null || recorder.DVRSystem == null || recorder.DVRSystem.SystemType != SystemType.DigitalSENTRY)
                    {
                        allDigitalSentry = false;
                        break;
                    }
                }

                if (!allDigitalSentry)
                    break;
            }

            // A panel with no cameras would otherwise count as all DigitalSENTRY, so this case
            // selects the basic editor.
            if (cameras.Count == 0)
                allDigitalSentry = false;

            if (allDigitalSentry)
            {
                // The camera list is passed to the grid on every all-DigitalSENTRY change, even
                // when the grid is already active.
                _dsGridTimeEntryPage.AddCameraRange(cameras);

                if (_timeEntryPage is SearchTimeEntryPage)
                {
                    _basicTimeEntryPage.Visibility = Visibility.Collapsed;
                    CopyTimeSettings(_basicTimeEntryPage, _dsGridTimeEntryPage);
                    _dsGridTimeEntryPage.Visibility = Visibility.Visible;
                    _timeEntryPage = _dsGridTimeEntryPage;
                }
            }
            else if (_timeEntryPage is SearchTimeEntryDSGrid)
            {
                _dsGridTimeEntryPage.Visibility = Visibility.Collapsed;
                CopyTimeSettings(_dsGridTimeEntryPage, _basicTimeEntryPage);
                _basicTimeEntryPage.Visibility = Visibility.Visible;
                _timeEntryPage = _basicTimeEntryPage;
            }
        }

        /// <summary>
        /// Copies through each editor's public properties, so values pass through any time
        /// conversion those properties apply.
        /// </summary>
        private void CopyTimeSettings(ISearchTimeEntry source, ISearchTimeEntry destination)
        {
            destination.TimeFormat = source.TimeFormat;
            destination.TimeStart = source.TimeStart;
            destination.TimeEnd = source.TimeEnd;
        }

        #region ISearchTimeEntry Members

        public string TimeFormat
        {
            get
            {
                return _timeEntryPage.TimeFormat;
            }
            set
            {
                _timeEntryPage.TimeFormat = value;
            }
        }

        public DateTime TimeStart
        {
            get
            {
                return _timeEntryPage.TimeStart;
            }
            set
            {
                _timeEntryPage.TimeStart = value;
            }
        }

        public DateTime TimeEnd
        {
            get
            {
                return _timeEntryPage.TimeEnd;
            }
            set
            {
                _timeEntryPage.TimeEnd = value;
            }
        }

        #endregion
    }
}
