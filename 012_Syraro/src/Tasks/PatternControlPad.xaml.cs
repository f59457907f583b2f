using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syraro.Tasks
{
    /// <summary>
    /// The PTZ dashboard's pattern pad: a pattern number, Call, and a record button that starts
    /// recording the pattern and, pressed again, stops it. Like the other pads it raises routed
    /// commands that the dashboard page binds.
    /// </summary>
    public partial class PatternControlPad : UserControl
    {
        public static RoutedCommand PatternCommand = new RoutedCommand("PatternCommand", typeof(PatternControlPad));
        public static RoutedCommand PatternRecordStartCommand = new RoutedCommand("PatternRecordStartCommand", typeof(PatternControlPad));
        public static RoutedCommand PatternRecordStopCommand = new RoutedCommand("PatternRecordStopCommand", typeof(PatternControlPad));
        public static RoutedCommand PatternNumberChangedCommand = new RoutedCommand("PatternNumberChangedCommand", typeof(PatternControlPad));

        private bool _isRecording;

        public PatternControlPad()
        {
            InitializeComponent();
            btnCallPattern.Content = Properties.Resources.PTZDashboard_PatternCall;
            IsRecording = false;
        }

        public int PatternNumber
        {
            set { txtPattern.Text = value.ToString(); }
            get
            {
                int number;
                // Text that is no number reads as 0.
                int.TryParse(txtPattern.Text, out number);
                return number;
            }
        }

        /// <summary>
        /// While a pattern is being recorded the record button stops it, and the number and Call
        /// are locked so the pattern recorded stays the one started.
        /// </summary>
        public bool IsRecording
        {
            get { return _isRecording; }
            set
            {
                _isRecording = value;
                btnRecordPattern.Content = value ? Properties.Resources.PTZDashboard_PatternStopRecord : Properties.Resources.PTZDashboard_PatternStartRecord;
                btnCallPattern.IsEnabled = !value;
                txtPattern.IsEnabled = !value;
                numericUp.IsEnabled = !value;
                numericDown.IsEnabled = !value;
            }
        }

        /// <summary>
        /// False for users who may call patterns but not record them.
        /// </summary>
        public bool RecordIsEnabled
        {
            get { return btnRecordPattern.IsEnabled; }
            set { btnRecordPattern.IsEnabled = value; }
        }

        public void OnCallPattern(Object sender, RoutedEventArgs rea)
        {
            PatternCommand.Execute(PatternNumber, this);
        }

        public void OnRecordPattern(Object sender, RoutedEventArgs rea)
        {
            if (IsRecording)
            {
                IsRecording = false;
                PatternRecordStopCommand.Execute(PatternNumber, this);
            }
            else
            {
                IsRecording = true;
                PatternRecordStartCommand.Execute(PatternNumber, this);
            }
        }

        public void OnPatternIncrease(Object sender, RoutedEventArgs rea)
        {
            PatternNumberChangedCommand.Execute(1, this);
        }

        public void OnPatternDecrease(Object sender, RoutedEventArgs rea)
        {
            PatternNumberChangedCommand.Execute(-1, this);
        }
    }
}
