/*
 * A wizard step where the user picks where a video export ends, using a slider whose range runs
 * from zero to the selected search's transport duration in ticks. The slider's selection start is
 * the export start, and its selection end follows the thumb. The Finish command is disabled while
 * start and end are equal. While the left button is held on the slider, a half-second timer pushes
 * the thumb position to the transport, and on release the last recorded position is committed
 * through SetCurrentPositionFinal.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Syraro.Properties;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.ErrorHandler;

namespace Syraro.Tasks
{
    public partial class ExportVideoStopPage : TaskDialog
    {

        /// <summary>
        /// Raised by OnButtonVideoEndClick with no arguments, and only when a handler is attached.
        /// </summary>
        public delegate void ButtonClickEvent();
        public event ButtonClickEvent ExportVideoEndClick;

        /// <summary>
        /// Raised at the end of OnSliderVideoValueChange with the slider value in ticks, after any
        /// clamping to the export start.
        /// </summary>
        public delegate void SliderValueChanged(double aValue);
        public event SliderValueChanged SliderVideoValueChanged;

        /// <summary>
        /// Gets or sets the selected render panel.
        /// </summary>
        /// <value>The selected render panel.</value>
        public IRenderPanel SelectedRenderPanel
        {
            get
            {
                return mRenderPanel;
            }
            set
            {
                // The handler is detached from the old panel before it is attached to the new one,
                // so only the current panel triggers re-mapping. Assigning the same panel again
                // does nothing, which avoids a second subscription.
                if (value != mRenderPanel)
                {
                    if (mRenderPanel != null) mRenderPanel.RenderGroupChanged -= new RoutedEventHandler(mRenderPanel_RenderGroupChanged);
                    mRenderPanel = value;
                    if (mRenderPanel != null) mRenderPanel.RenderGroupChanged += new RoutedEventHandler(mRenderPanel_RenderGroupChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected search.
        /// </summary>
        /// <value>The selected search.</value>
        public ISearch SelectedSearch
        {
            get
            {
                return _selectedSearch;
            }
            set
            {
                _selectedSearch = value;
                if (_selectedSearch != null)
                {
                    // Assigning a search pauses its transport and sizes the slider to it. For
                    // example, a two-minute duration gives a maximum of 1,200,000,000 ticks.
                    _selectedSearch.Transport.Pause();
                    sliderVideo.Minimum = 0;
                    sliderVideo.Maximum = _selectedSearch.Transport.Duration.Ticks;
                }
            }
        }

        /// <summary>
        /// Gets or sets the export start.
        /// </summary>
        /// <value>The export start.</value>
        public long ExportStart
        {
            get
            {
                return (long)sliderVideo.SelectionStart;
            }
            set
            {
                // The thumb is pushed forward if it is behind the new start, so it never sits
                // before the export start.
                sliderVideo.SelectionStart = value;
                if (sliderVideo.Value < value)
                    sliderVideo.Value = value;
                if (SelectedSearch != null)
                {
                    try
                    {
                        // The absolute time is kept so mRenderPanel_RenderGroupChanged can map the
                        // start back onto a rebuilt timeline. On failure MinValue is stored
                        // instead, which turns that re-mapping off.
                        mAbsoluteExportStart = SelectedSearch.ConvertAdjustedTimeToAbsoluteTime(TimeSpan.FromTicks(value));
                    }
                    catch (Exception ex)
                    {
                        mAbsoluteExportStart = DateTime.MinValue;
                        ErrorDebug.ShowException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the export end.
        /// </summary>
        /// <value>The export end.</value>
        public long ExportEnd
        {
            get
            {
                return (long)sliderVideo.SelectionEnd;
            }
            set
            {
                // OnSliderVideoValueChange overwrites this on every thumb change, so a value set
                // here lasts only until the slider next moves.
                sliderVideo.SelectionEnd = value;
            }
        }  

        public long CurrentPosition
        {
            get
            {
                return (long)sliderVideo.Value;
            }
            set
            {
                // The position is clamped to the export start. For example, with a start of 500
                // and a requested 300, both the slider and the search are set to 500 ticks.
                if (value > ExportStart)
                {
                    this.sliderVideo.Value = value;
                }
                else
                {
                    this.sliderVideo.Value = ExportStart;
                }
                SelectedSearch.SetCurrentPositionFinal(new TimeSpan((long)sliderVideo.Value));

            }
        }

        private ISearch _selectedSearch = null;
        /// <summary>
        /// The command whose CanExecute is gated in OnCommandCanExecute.
        /// </summary>
        private RoutedUICommand _nextCommand = DialogCommands.Finish;
        private IRenderPanel mRenderPanel = null;
        /// <summary>
        /// MinValue means no absolute export start is known.
        /// </summary>
        protected DateTime mAbsoluteExportStart = DateTime.MinValue;

        /// <summary>
        /// MinValue marks that no position is waiting to be committed on mouse-up.
        /// </summary>
        private TimeSpan _lastCurrentPosition = TimeSpan.MinValue;
        private DispatcherTimer _sliderTimer = null;
        private bool _isMouseDown = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportVideoStopPage"/> class.
        /// </summary>
        public ExportVideoStopPage()
        {
            InitializeComponent();

            Title = Properties.Resources.Export_Name;
            Information = Properties.Resources.Export_EndContent;

            _nextCommand = DialogCommands.Finish;
            DefaultCommand = _nextCommand.Name;
            Commands.Add(_nextCommand);
            Commands.Add(DialogCommands.Cancel);
            Commands.Add(DialogCommands.Back);

            _sliderTimer = new DispatcherTimer();
            // While a drag lasts, the transport is updated at most twice a second rather than on
            // every value change.
            _sliderTimer.Interval = TimeSpan.FromMilliseconds(500);
            _sliderTimer.Tick += new EventHandler(_sliderTimer_Tick);

            // Preview events are used so these handlers see the press and release even when the
            // slider itself handles the mouse.
            sliderVideo.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(sliderVideo_PreviewMouseLeftButtonDown);
            sliderVideo.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(sliderVideo_PreviewMouseLeftButtonUp);
        }

        /// <summary>
        /// Determines whether a dialog command can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == _nextCommand)
            {
                // Equal start and end would mean an empty export range, so Finish stays disabled.
                // Other commands fall through to the base class.
                if (ExportStart == ExportEnd)
                {
                    e.CanExecute = false;
                    return;
                }
            }

            base.OnCommandCanExecute(sender, e);
        }

        protected override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Clearing the panel detaches RenderGroupChanged before the base handles any command,
            // so later group changes no longer reach this page.
            SelectedRenderPanel = null;
            base.OnCommandExecuted(sender, e);
        }

        private void OnButtonVideoEndClick(object sender, RoutedEventArgs e)
        {
            if (ExportVideoEndClick != null)
            {
                ExportVideoEndClick();
            }
        }

        private void mRenderPanel_RenderGroupChanged(object sender, RoutedEventArgs e)
        {
            // The update is queued on this page's dispatcher rather than run inside the panel's
            // event.
            Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
                {
                    sliderVideo.Maximum = SelectedSearch.Transport.Duration.Ticks;
                    sliderVideo.Value = SelectedSearch.CurrentPosition.Ticks;

                    // Re-mapping only happens when a valid absolute start was recorded. Setting
                    // ExportStart here also recomputes mAbsoluteExportStart through its setter,
                    // and if the conversion fails, the start falls back to the slider minimum.
                    if (mAbsoluteExportStart != DateTime.MinValue)
                    {
                        try
                        {
                            TimeSpan time = SelectedSearch.ConvertAbsoluteTimeToAdjustedTime(mAbsoluteExportStart);
                            ExportStart = time.Ticks;
                        }
                        catch (Exception ex)
                        {
                            ExportStart = (long)sliderVideo.Minimum;
                            ErrorDebug.ShowException(ex);
                        }
                    }
                }));
        }

        private void sliderVideo_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            _isMouseDown = true;
            _sliderTimer.Start();
        }

        private void sliderVideo_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            _isMouseDown = false;
            _sliderTimer.Stop();
            // A position is committed only if one was recorded while the slider moved. The
            // sentinel is then reset so the same position is not committed again.
            if (_lastCurrentPosition != TimeSpan.MinValue)
            {
                SelectedSearch.SetCurrentPositionFinal(_lastCurrentPosition);
                _lastCurrentPosition = TimeSpan.MinValue;
            }
        }


        private void _sliderTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself once the button is up, which covers a release that the up
            // handler did not catch.
            if (!_isMouseDown)
            {
                _sliderTimer.Stop();
            }
            else
                SelectedSearch.Transport.CurrentPosition = new TimeSpan((long)sliderVideo.Value);
        }

        private void OnSliderVideoValueChange(object sender, RoutedEventArgs e)
        {
            if (SelectedSearch != null)
            {
                // Only positions above the export start are recorded for commit. Anything at or
                // below it is snapped back to the start.
                if (sliderVideo.Value > ExportStart)
                {
                    TimeSpan newValue = new TimeSpan((long)this.sliderVideo.Value);
                    if (_lastCurrentPosition != newValue)
                    {
                        _lastCurrentPosition = newValue;
                    }
                }
                else
                {
                    sliderVideo.Value = ExportStart;
                }
            }
            
            // The selection end tracks the thumb, so ExportEnd always reads the current thumb
            // position after a change.
            this.sliderVideo.SelectionEnd = this.sliderVideo.Value;

            if (SliderVideoValueChanged != null)
            {
                SliderVideoValueChanged(this.sliderVideo.Value);
            }
        }
    }
}
