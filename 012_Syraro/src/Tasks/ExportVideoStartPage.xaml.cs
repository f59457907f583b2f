/*
 * Lets the user pick where a video export starts by dragging a slider over the selected search's
 * timeline, measured in ticks, with an optional stop position shown as the slider's selection end.
 * While the left button is held, a 500 ms timer pushes the slider value to the search as a live
 * position; on release the last recorded value is committed with SetCurrentPositionFinal. The stop
 * position is also kept as an absolute time so it can be mapped back onto the timeline when the
 * render panel reports a render group change. Executing any command detaches the page from the
 * render panel.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using Integral.ErrorHandler;
using ObraNia.Sources.UI;
using Syraro.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Syraro.Tasks
{
    public partial class ExportVideoStartPage : TaskDialog
    {
        /// <summary>
        /// Raised after each slider value change handled by OnSliderVideoValueChange, carrying the
        /// slider value in ticks.
        /// </summary>
        public event SliderValueChanged SliderVideoValueChanged;
        public delegate void SliderValueChanged(double aValue); 

        private ISearch mSelectedSearch = null;
        /// <summary>
        /// -1 means no stop position; any other value is a tick offset on the slider's timeline.
        /// </summary>
        private Int64 _stopPosition = -1;
        private IRenderPanel mRenderPanel = null;
        /// <summary>
        /// Absolute time of the stop position, or DateTime.MinValue when none is set; used to
        /// recompute the tick offset after the timeline changes.
        /// </summary>
        protected DateTime mAbsoluteExportEnd = DateTime.MinValue;
        /// <summary>
        /// Last slider position still to be committed on mouse release; TimeSpan.MinValue means
        /// nothing is pending.
        /// </summary>
        private TimeSpan _lastCurrentPosition = TimeSpan.MinValue;
        private System.Windows.Threading.DispatcherTimer _sliderTimer = null;
        private bool _isMouseDown = false;

        /// <summary>
        /// Moves the RenderGroupChanged subscription from the old panel to the new one; the
        /// equality check keeps a repeated assignment from subscribing the handler twice, and null
        /// only detaches.
        /// </summary>
        public IRenderPanel SelectedRenderPanel
        {
            get
            {
                return this.mRenderPanel;
            }
            set
            {
                if (value != this.mRenderPanel)
                {
                    if(this.mRenderPanel != null)
                        this.mRenderPanel.RenderGroupChanged -= new RoutedEventHandler(mRenderPanel_RenderGroupChanged);

                    this.mRenderPanel = value;

                    if(this.mRenderPanel != null)
                        this.mRenderPanel.RenderGroupChanged += new RoutedEventHandler(mRenderPanel_RenderGroupChanged);
                }
            }
        }

        public ISearch SelectedSearch
        {
            get
            {
                return this.mSelectedSearch;
            }
            set
            {
                this.mSelectedSearch = value;
                // Pausing the transport keeps playback from moving the position while the user
                // chooses a start, and the slider range is set to 0 through the duration in ticks.
                // A null search leaves the slider range as it was.
                if (this.mSelectedSearch != null)
                {
                    this.mSelectedSearch.Transport.Pause();
                    this.sliderVideo.Minimum = 0;
                    this.sliderVideo.Maximum = this.mSelectedSearch.Transport.Duration.Ticks;
                }
            }
        }

        public Int64 CurrentPosition
        {
            get
            {
                return (Int64)this.sliderVideo.Value;
            }
            // The slider clamps the value to its range, so the position read back and committed
            // may differ from the one assigned; SelectedSearch must be set first.
            set
            {
                this.sliderVideo.Value = value;
                this.SelectedSearch.SetCurrentPositionFinal(new TimeSpan((Int64)this.sliderVideo.Value));
            }
        }

        public Int64 StopPosition
        {
            get
            {
                return _stopPosition;
            }
            set
            {
                // The selection end follows the stored value, so it is -1 when no stop is set.
                this.sliderVideo.SelectionEnd = (_stopPosition = value);

                if (_stopPosition != -1)
                {
                    this.sliderVideo.IsSelectionRangeEnabled = true;
                    if (this.SelectedSearch != null)
                    {
                        try
                        {
                            this.mAbsoluteExportEnd = this.SelectedSearch.ConvertAdjustedTimeToAbsoluteTime(TimeSpan.FromTicks(value));
                        }
                        catch (Exception e)
                        {
                            // A failed conversion clears the stop: the recursive call with -1
                            // disables the selection range and resets the absolute end.
                            this.StopPosition = -1;
                            ErrorDebug.ShowException(e);
                        }
                    }
                }
                else
                {
                    this.sliderVideo.IsSelectionRangeEnabled = false;
                    this.mAbsoluteExportEnd = DateTime.MinValue;
                }
            }
        }

        public ExportVideoStartPage()
        {
            InitializeComponent();
            this.Title = Properties.Resources.Export_Name;
            Information = Properties.Resources.Export_StartContent;
            this.DefaultCommand = DialogCommands.Next.Name;
            this.Commands.Add(DialogCommands.Next);
            this.Commands.Add(DialogCommands.Cancel);
            this.Commands.Add(DialogCommands.Back);

            this._sliderTimer = new System.Windows.Threading.DispatcherTimer();
            this._sliderTimer.Interval = TimeSpan.FromMilliseconds(500);
            this._sliderTimer.Tick += new EventHandler(_sliderTimer_Tick);

            this.sliderVideo.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(sliderVideo_PreviewMouseLeftButtonDown);
            this.sliderVideo.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(sliderVideo_PreviewMouseLeftButtonUp);
        }

        protected override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.SelectedRenderPanel = null;
            base.OnCommandExecuted(sender, e);
        }

        private void mRenderPanel_RenderGroupChanged(object sender, RoutedEventArgs e)
        {
            // The update is queued on the dispatcher. Maximum and value are reloaded from the
            // search, and a recorded absolute end is converted back to ticks on the new timeline
            // and reassigned to StopPosition, which recalculates the absolute end; if conversion
            // fails the stop moves to the slider maximum.
            this.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
                {
                    this.sliderVideo.Maximum = this.SelectedSearch.Transport.Duration.Ticks;
                    this.sliderVideo.Value = this.SelectedSearch.CurrentPosition.Ticks;
                    if (mAbsoluteExportEnd != DateTime.MinValue)
                    {
                        TimeSpan adjustedTime;
                        try
                        {
                            adjustedTime = this.SelectedSearch.ConvertAbsoluteTimeToAdjustedTime(mAbsoluteExportEnd);
                            this.StopPosition = adjustedTime.Ticks;
                        }
                        catch (Exception ex)
                        {
                            StopPosition = (long)sliderVideo.Maximum;
                            ErrorDebug.ShowException(ex);
                        }
                    }
                }));
        }

        private void sliderVideo_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
#pragma warning disable HeapAnalyzerStaticCtorRule
            base.OnPreviewMouseLeftButtonDown(e);
#pragma warning restore HeapAnalyzerStaticCtorRule
            _isMouseDown = true;
            // The timer gives live preview while dragging: it starts on press and stops on
            // release, or on its first tick after the flag is cleared.
            _sliderTimer.Start();
        }

        private void sliderVideo_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
#pragma warning disable HeapAnalyzerStaticCtorRule
            base.OnPreviewMouseLeftButtonUp(e);
#pragma warning restore HeapAnalyzerStaticCtorRule
            _isMouseDown = false;
            _sliderTimer.Stop();
            // Only a position recorded since the last commit is sent, after which the sentinel is
            // restored.
            if (_lastCurrentPosition != TimeSpan.MinValue)
            {
                this.SelectedSearch.SetCurrentPositionFinal(_lastCurrentPosition);
                _lastCurrentPosition = TimeSpan.MinValue;
            }
        }

        void _sliderTimer_Tick(object sender, EventArgs e)
        {
            if (!_isMouseDown)
            {
                _sliderTimer.Stop();
                return;
            }
            this.SelectedSearch.CurrentPosition = new TimeSpan((Int64)this.sliderVideo.Value);
        }

        /// <summary>
        /// Records a new slider value as pending while it lies before the stop position; a value at
        /// or past the stop is pushed back onto it, so with a stop at 50,000,000 ticks (5 s) a drag
        /// to 7 s snaps back to 5 s. SelectionStart then follows the value so the highlighted range
        /// runs from the chosen start to the stop, and listeners are notified even when no search
        /// is set.
        /// </summary>
        private void OnSliderVideoValueChange(object sender, RoutedEventArgs e)
        {
            if (this.SelectedSearch != null)
            {
                if (_stopPosition == -1 || sliderVideo.Value < _stopPosition)
                {
                    TimeSpan currentPosition = new TimeSpan((Int64)this.sliderVideo.Value);
                    if (_lastCurrentPosition != currentPosition)
                        _lastCurrentPosition = currentPosition;
                }
                else
                {
                    sliderVideo.Value = _stopPosition; // try to disable temporary set of video position if this position is greater then selection end
                }
            }
            sliderVideo.SelectionStart = sliderVideo.Value;
            if (SliderVideoValueChanged != null)
            {
                SliderVideoValueChanged(sliderVideo.Value); 
            }
        }
    }  
}
