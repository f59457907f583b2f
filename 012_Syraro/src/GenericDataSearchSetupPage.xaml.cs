/*
 * Provides a search setup page whose values live directly in its controls: two date pickers, a
 * time-format text, and an equation builder. The constructor limits both pickers to a range of
 * five years back through two days ahead, and by default selects the last thirty minutes.
 * Assigning a DataChannel gives the page an empty equation from the channel's type when none is
 * set yet.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Equations;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using Syraro.Properties;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for GenericDataSearchSetupPage.xaml
    /// </summary>
    public partial class GenericDataSearchSetupPage : TaskDialog
    {
        #region Fields (1)

        private IDataChannel _dataChannel;

        #endregion Fields

        #region Constructors (1)

        public GenericDataSearchSetupPage()
        {
            // Set before InitializeComponent, so a value assigned in the XAML would override it.
            this.MainInstruction = Properties.Resources.GenericDataSearch_SearchSetup_MainInstruction;
            InitializeComponent();

            _start.MinDate = DateTime.Today.AddYears(-5);
            _end.MinDate = DateTime.Today.AddYears(-5);

            // The start limit counts two days from the current time, the end limit from midnight
            // today.
            _start.MaxDate = DateTime.Now.AddDays(2);
            _end.MaxDate = DateTime.Today.AddDays(2);

            // For example, at 14:00 the default window is 13:30 to 14:00.
            _start.Value = DateTime.Now.AddMinutes(-30);
            _end.Value = DateTime.Now;
        }

        #endregion Constructors

        #region Properties (5)

        /// <summary>
        /// Gets or sets the data channel.
        /// </summary>
        /// <value>The data channel.</value>
        public IDataChannel DataChannel
        {
            get
            {
                return _dataChannel;
            }
            set
            {
                // Object.Equals tolerates null on either side, and setting the same channel again
                // does nothing.
                if (!Object.Equals(this.DataChannel, value))
                {
                    _dataChannel = value;
                    // An equation assigned before the channel is kept; if the channel comes first,
                    // a blank equation is created that a later Equation assignment replaces.
                    if (this.Equation == null && this.DataChannel != null)
                    {
                        this.Equation = this.DataChannel.ChannelType.CreateEmptyEquation();
                    }
                }

            }
        }

        /// <summary>
        /// Gets or sets the equation.
        /// </summary>
        /// <value>The equation.</value>
        public Equation Equation
        {
            // There is no backing field, so reads and writes go straight to the builder control.
            get { return _equationBuilder.Equation; }
            set { _equationBuilder.Equation = value; }
        }

        /// <summary>
        /// Gets or sets the time format.
        /// </summary>
        /// <value>The time format.</value>
        public string TimeFormat
        {
            get { return _timeFormat.Text; }
            set { _timeFormat.Text = value; }
        }


        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartDate
        {
            get
            {
                // The control is null until InitializeComponent has run, so reads then return
                // DateTime.MinValue and writes are dropped.
                if (_start == null)
                {
                    return DateTime.MinValue;
                }
                return _start.Value;
            }
            set
            {
                if (_start != null)
                {
                    _start.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndDate
        {
            get
            {
                if (_end == null)
                {
                    return DateTime.MinValue;
                }
                return _end.Value;
            }
            set
            {
                if (_end != null)
                {
                    _end.Value = value;
                }
            }
        }

        #endregion Properties
    }
}
