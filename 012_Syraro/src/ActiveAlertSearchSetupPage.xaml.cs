/*
 * Lets the user set up an alert search from a date range, six drop-down filters, a severity range
 * and an alarmed checkbox, and turns those controls into an Equation on request. Setting
 * DataChannel, or leaving a date picker after the range changed, starts a BackgroundWorker. The
 * worker asks each channel field for its values between the dates and posts them through the
 * dispatcher to BindValues, which fills the matching combo box with a default entry first. Control
 * changes set _dirty, so the Equation getter rebuilds the filter only when something changed, and
 * the setter pushes an equation back into the controls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;


using Equations;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using System.Windows.Threading;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for ActiveAlertSearchSetupPage.xaml
    /// </summary>
    public partial class ActiveAlertSearchSetupPage : TaskDialog
    {
        /// <summary>
        /// Source of both the list values and the empty equations; assigning a different instance
        /// through DataChannel restarts list population.
        /// </summary>
        private IDataChannel _channel;
        private Equation _equation;           // Storage for the event filter
        private bool _dirty;                  // Indicates whether _equation has been changed since the last 'upload'
        /// <summary>
        /// Set only by DateRange_ValueChanged and cleared by PopulateFields, so a run of date edits
        /// causes one reload when focus leaves the picker.
        /// </summary>
        private bool _fieldsDirty;            // Indicates that the timespan has changed
        /// <summary>
        /// List entry for a camera that displays the camera's name but keeps the server's xml
        /// value, which GetCurrentEquation writes into the filter and SetCurrentEquation matches
        /// against.
        /// </summary>
        private class CameraComboBoxItem : IComparable
        {
            private readonly string _name;
            private readonly string _xml;

            public CameraComboBoxItem(ICamera camera, string xml)
            {
                _name = camera.ToString();
                _xml = xml;
            }

            public string Name { get { return _name; } }
            public string Xml { get { return _xml; } }

            #region IComparable Members
            /// <summary>
            /// Compares display names, so sorting the camera list orders it by name; a null
            /// argument counts as smaller, so this item sorts after it.
            /// </summary>
            int IComparable.CompareTo(object obj)
            {
                if (null == obj) return 1;
                return ToString().CompareTo(obj.ToString());
            }
            #endregion

            /// <summary>
            /// Used to display this object as a list item
            /// </summary>
            /// <returns>The <em>Name</em> property</returns>
            public override string ToString()
            {
                return _name;
            }
        }

        /// <summary>
        /// Start defaults to six days before now and end to one tick short of a day after now; both
        /// pickers reject dates more than five years before today, start allows up to two days
        /// after now and end up to midnight two days after today.
        /// </summary>
        public ActiveAlertSearchSetupPage()
        {
            InitializeComponent();

            // Set the date range.  A bit of a hack for now since we are not propogating
            // the selected time format correctly.
            _txtStartDate.MinDate = DateTime.Today.AddYears(-5);
            _txtStartDate.MaxDate = DateTime.Now.AddDays(2);
            _txtStartDate.Value = DateTime.Now.AddDays(-6);

            _txtEndDate.MinDate = _txtStartDate.MinDate;
            _txtEndDate.MaxDate = DateTime.Today.AddDays(2);
            _txtEndDate.Value = DateTime.Now.AddDays(1).AddTicks(-1);

            // Runs after InitializeComponent so the combo texts set in the markup can be read.
            BuildDropDownDefaults();
        }

        /// <summary>
        /// Fills _dropDownDefaults, which maps a field name to the text of its list's first entry.
        /// It starts from fixed "Any ..." labels, then for each combo directly inside _container
        /// with non-empty Text it uses that text instead; for example, if _cmbZone1 shows
        /// "Anywhere", Zone1 maps to "Anywhere". Combos nested deeper than _container's children
        /// are not looked at.
        /// </summary>
        private void BuildDropDownDefaults()
        {
            // See which dropdown controls are down to their default value.  Replace
            // each "down" control with null
            //
            Dictionary<string, string> defaultItems = new Dictionary<string, string>()
            {
                {"EventType", "Any type"},
                {"CameraSpecifier", "Any camera"},
                {"Zone1", "Any zone"},
                {"Zone2", "Any zone"},
                {"ObjectID", "Any object"},
                {"ObjectType", "Any type"}
            };

            Dictionary<ComboBox, string> defaultCombos = new Dictionary<ComboBox, string>()
            {
                {_cmbEventType, "EventType"},
                {_cmbCamera, "CameraSpecifier"},
                {_cmbZone1, "Zone1"},
                {_cmbZone2, "Zone2"},
                {_cmbObject, "ObjectID"},
                {_cmbObjectType, "ObjectType"}
            };

            // Initialize the default value list
            _dropDownDefaults.Clear();
            foreach (KeyValuePair<string, string> item in defaultItems)
                _dropDownDefaults.Add(item.Key, item.Value);

            // Change the default value for each dropdown if it has changed
            ComboBox pCombo;
            foreach (UIElement item in _container.Children)
            {
                if (null == (pCombo = item as ComboBox)) continue;
                if (!defaultCombos.ContainsKey(pCombo)) continue;
                if (String.IsNullOrEmpty(pCombo.Text)) continue;

                // Remove before Add because Dictionary.Add throws when the key already exists.
                _dropDownDefaults.Remove(defaultCombos[pCombo]);
                _dropDownDefaults.Add(defaultCombos[pCombo], pCombo.Text);
            }
        }

        #region Public interface
        public IDataChannel DataChannel
        {
            get { return _channel; }
            set
            {
                // Assigning the same reference, including null again, does not start another
                // population run.
                if (!Object.ReferenceEquals(DataChannel, value))
                {
                    _channel = value;
                    PopulateFields();
                }
            }
        }

        /// <summary>
        /// The equation used for current search filter
        /// </summary>
        public Equation Equation
        {
            get
            {
                // Rebuilds only when a control changed since the last get or set; otherwise the
                // cached equation, possibly the one passed to the setter, is returned.
                if (_dirty)
                {
                    _equation = GetCurrentEquation();
                    _dirty = false;
                }

                return _equation;
            }
            set
            {
                _equation = value;
                // Update the dropdown lists to reflect the new filter
                SetCurrentEquation(value);
                // Cleared after SetCurrentEquation because changing the combos and checkbox can
                // raise the change handlers that set _dirty; without this the next get would
                // rebuild from the controls instead of returning the equation just set.
                _dirty = false;
            }
        }

        /// <summary>
        /// The earliest allowable date for which the search can be performed
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                // Before the picker exists the fallback is the start of the day a week ago.
                if (null != _txtStartDate)
                    return _txtStartDate.Value;
                return DateTime.Today.AddDays(-7);
            }
            set
            {
                if (null != _txtStartDate)
                    _txtStartDate.Value = value;
            }
        }

        /// <summary>
        /// The last allowable date for which the search can be performed
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                if (null != _txtEndDate)
                    return _txtEndDate.Value;
                // The fallback is the last tick of today.
                return DateTime.Today.AddDays(1).AddTicks(-1);
            }
            set
            {
                if (null != _txtEndDate)
                    _txtEndDate.Value = value;
            }
        }

        /// <summary>
        /// Parses the minimum box; if it is missing or not a number the value is 0, because
        /// TryParse writes 0 on failure, and that 0 is then capped by a parsable maximum. For
        /// example, min "" with max "5" gives 0, and min "abc" with max "-2" gives -2.
        /// </summary>
        private int MinSeverity
        {
            get
            {
                int severity = 0;
                if (null != _txtMinSeverity)
                    if (Int32.TryParse(_txtMinSeverity.Text, out severity))
                        return severity;
                int max;
                if ((null != _txtMaxSeverity) && Int32.TryParse(_txtMaxSeverity.Text, out max))
                    return Math.Min(severity, max);
                return severity;
            }
            set
            {
                if (null != _txtMinSeverity)
                    _txtMinSeverity.Text = value.ToString();
            }
        }

        /// <summary>
        /// Mirror of MinSeverity: an unparsable maximum becomes 0, raised to a parsable minimum, so
        /// min "3" with max "" gives 3.
        /// </summary>
        private int MaxSeverity
        {
            get
            {
                int severity = 0;
                if (null != _txtMaxSeverity)
                    if (Int32.TryParse(_txtMaxSeverity.Text, out severity))
                        return severity;
                int min;
                if ((null != _txtMinSeverity) && Int32.TryParse(_txtMinSeverity.Text, out min))
                    return Math.Max(severity, min);
                return severity;
            }
            set
            {
                if (null != _txtMaxSeverity)
                    _txtMaxSeverity.Text = value.ToString();
            }
        }

        /// <summary>
        /// Nullable because CheckBox.IsChecked is; a null value leaves the Alarmed term out of the
        /// filter, and a missing checkbox reads as false.
        /// </summary>
        private bool? Alarmed
        {
            get
            {
                if (null != _chkAlarmed)
                    return _chkAlarmed.IsChecked;
                return false;
            }
            set
            {
                if (null != _chkAlarmed)
                    _chkAlarmed.IsChecked = value;
            }
        }
        #endregion

        #region Equation support
        /// <summary>
        /// Returns null when there is no channel or its type creates no equation. Otherwise every
        /// term goes under one And root: an Equal term per combo that has a non-default item
        /// selected and a field Tag, two Severity bounds when the equation has a Severity property,
        /// and an Alarmed term when the checkbox is not indeterminate.
        /// </summary>
        private Equation GetCurrentEquation()
        {
            Equation eqn = null;
            IDataChannel dataChannel = DataChannel;

            if (null != dataChannel)
            {
                eqn = dataChannel.ChannelType.CreateEmptyEquation();
            }

            if (null != eqn)
            {
                LogicalCondition lcAnd = new LogicalCondition(LogicalOperator.And);
                LogicalCondition lc = null;

                // Build a set of filter terms which must all belom
                ComboBox cbo;
                IDataField tag;
                string strValue;
                foreach (UIElement item in _container.Children)
                {
                    if (null == (cbo = item as ComboBox)) continue;
                    // Index 0 is the default entry the worker places first, so it adds no term.
                    if (0 == cbo.SelectedIndex) continue;                           // If All is selected, then ignore this one
                    // Tag is assigned by BindValues, so combos whose values were never loaded are
                    // skipped.
                    if (null == (tag = cbo.Tag as IDataField)) continue;

                    strValue = cbo.Text;
                    // The camera combo shows names, but the filter needs the xml the server gave
                    // for that camera.
                    if (tag.Name == "CameraSpecifier")
                    {
                        CameraComboBoxItem itemCamera = cbo.SelectedItem as CameraComboBoxItem;
                        if (null == itemCamera) continue;
                        strValue = itemCamera.Xml;
                    }

                    lc = new LogicalCondition(LogicalOperator.Equal);
                    // Pairs the equation's own property condition for this field, found by name,
                    // with the chosen value.
                    foreach (PropertyCondition property in eqn.PropertyConditions)
                    {
                        if (0 == String.Compare(property.Property.Name, tag.Name))
                        {
                            lc.Operands.Add(property);
                            lc.Operands.Add(new LeafCondition(strValue));
                            break;
                        }
                    }

                    lcAnd.Operands.Add(lc);
                }

                // Apply the severity levels
                PropertyCondition pcProperty = null;
                foreach (PropertyCondition item in eqn.PropertyConditions)
                {
                    if (0 == String.Compare(item.Property.Name, "Severity"))
                    {
                        pcProperty = item;
                        break;
                    }
                }

                if (null != pcProperty)
                {
                    // For example, min "2" and max "7" add Severity >= 2 and Severity <= 7 to the
                    // And.
                    lc = new LogicalCondition(LogicalOperator.GreaterThanOrEqual);
                    lc.Operands.Add(pcProperty);
                    lc.Operands.Add(new LeafCondition(MinSeverity));
                    lcAnd.Operands.Add(lc);

                    lc = new LogicalCondition(LogicalOperator.LessThanOrEqual);
                    lc.Operands.Add(pcProperty);
                    lc.Operands.Add(new LeafCondition(MaxSeverity));
                    lcAnd.Operands.Add(lc);
                }

                // That should do it
                eqn.RootCondition = lcAnd;

                // Check to see if this field is Alarmed

                PropertyCondition pcField = null;
                // The Alarmed term is added after RootCondition was assigned, but lcAnd is the
                // same object, so the term still ends up in the filter.
                foreach (PropertyCondition item in eqn.PropertyConditions)
                {
                    if (0 == String.Compare(item.Property.Name, "Alarmed"))
                    {
                        pcField = item;
                        break;
                    }
                }
                if ((null != pcField) && (Alarmed.HasValue))
                {
                    lc = new LogicalCondition(LogicalOperator.Equal);
                    lc.Operands.Add(pcField);

                    // True maps to 1 and false to 0, which SetCurrentEquation reads back by
                    // testing for 1.
                    if (Alarmed.Value)
                        lc.Operands.Add(new LeafCondition(1));
                    else
                        lc.Operands.Add(new LeafCondition(0));

                    lcAnd.Operands.Add(lc);
                }
            }

            return eqn;
        }

        /// <summary>
        /// Inverse of GetCurrentEquation. It uses the root if it is an And, otherwise the first And
        /// directly below the root, and reads only that And's direct Equal, &gt;= and &lt;=
        /// children. Controls that the equation does not mention keep their current values.
        /// </summary>
        private void SetCurrentEquation(Equation eqn)
        {
            if (null == eqn)
                return;

            // First find the And condition to check
            ICondition condAnd = null;
            if (eqn.RootCondition.Operator == LogicalOperator.And)
            {
                condAnd = eqn.RootCondition;
            }
            else
            {
                foreach (ICondition item in eqn.RootCondition.Operands)
                {
                    if (item.Operator == LogicalOperator.And)
                    {
                        condAnd = item;
                        break;
                    }
                }
            }

            if (null != condAnd)
            {
                foreach (Equations.Condition ops in condAnd.Operands)
                {
                    if (ops.Operator == LogicalOperator.Equal)
                    {
                        // Search for a valid name and value
                        string propName = null;
                        object objValue = null;
                        // When a term holds more than one property or leaf, the last of each wins.
                        foreach (object item in ops.Operands)
                        {
                            ICondition cond = item as ICondition;

                            if (cond is PropertyCondition)
                            {
                                PropertyCondition pc = cond as PropertyCondition;
                                propName = pc.Property.Name;
                            }
                            else if (cond is LeafCondition)
                            {
                                LeafCondition lf = cond as LeafCondition;
                                objValue = lf.Object;
                            }
                        }

                        // Special case "Alarmed" since we are using a checkbox rather than a dropdown
                        if (propName == "Alarmed")
                        {
                            if (objValue != null)
                            {
                                if (null != _chkAlarmed)
                                {
                                    // Any value other than 1 unchecks the box.
                                    if (Convert.ToInt32(objValue) == 1)
                                        _chkAlarmed.IsChecked = true;
                                    else
                                        _chkAlarmed.IsChecked = false;
                                }
                            }
                        }
                        else
                        {
                            // Find the correct combo box, bail if not found
                            ComboBox combo = null;
                            switch (propName)
                            {
                                case "EventType": combo = _cmbEventType; break;
                                case "CameraSpecifier": combo = _cmbCamera; break;
                                case "Zone1": combo = _cmbZone1; break;
                                case "Zone2": combo = _cmbZone2; break;
                                case "ObjectID": combo = _cmbObject; break;
                                case "ObjectType": combo = _cmbObjectType; break;
                                default: break;
                            }
                            if (null != combo)
                            {
                                if (null != objValue)
                                {
                                    if (propName == "CameraSpecifier")
                                    {
                                        // Special case Camera; this is in the form of an xml string
                                        foreach (object item in combo.Items)
                                        {
                                            if (!(item is CameraComboBoxItem)) continue;
                                            if (String.Equals((item as CameraComboBoxItem).Xml, objValue.ToString()))
                                            {
                                                combo.SelectedItem = item;
                                                break;
                                            }
                                        }
                                    }
                                    else if (0 == combo.Items.Count)
                                    {
                                        // No data has been loaded, probably due to not having the same selected timespan
                                        combo.Text = objValue.ToString();
                                    }
                                    else
                                    {
                                        // Selection works only if an item in the list equals
                                        // objValue; otherwise SelectedIndex is -1 and the value is
                                        // shown as text instead.
                                        combo.SelectedItem = objValue;

                                        if (combo.SelectedIndex == -1)
                                            combo.Text = objValue.ToString();
                                    }
                                }
                            }
                        }
                    }
                    else if (ops.Operator == LogicalOperator.GreaterThanOrEqual)
                    {
                        // Search for a valid name and value
                        string propName = null;
                        object objValue = null;
                        foreach (object item in ops.Operands)
                        {
                            ICondition cond = item as ICondition;

                            if (cond is PropertyCondition)
                            {
                                PropertyCondition pc = cond as PropertyCondition;
                                propName = pc.Property.Name;
                            }
                            else if (cond is LeafCondition)
                            {
                                LeafCondition lf = cond as LeafCondition;
                                objValue = lf.Object;
                            }
                        }

                        // Apply only if if matches the Severity propert
                        if (propName == "Severity")
                        {
                            if (null != objValue)
                            {
                                // Only a term on the Severity property is used; its value becomes
                                // the text of the minimum box.
                                if (null != _txtMinSeverity)    _txtMinSeverity.Text = objValue.ToString();
                            }
                        }
                    }
                    else if (ops.Operator == LogicalOperator.LessThanOrEqual)
                    {
                        // Search for a valid name and value
                        string propName = null;
                        object objValue = null;
                        foreach (object item in ops.Operands)
                        {
                            ICondition cond = item as ICondition;

                            if (cond is PropertyCondition)
                            {
                                PropertyCondition pc = cond as PropertyCondition;
                                propName = pc.Property.Name;
                            }
                            else if (cond is LeafCondition)
                            {
                                LeafCondition lf = cond as LeafCondition;
                                objValue = lf.Object;
                            }
                        }

                        // Apply only if if matches the Severity propert
                        if (propName == "Severity")
                        {
                            if (null != objValue)
                            {
                                // The matching upper bound becomes the text of the maximum box.
                                if (null != _txtMaxSeverity) _txtMaxSeverity.Text = objValue.ToString();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        //------------------------------------------------------------------------------
        // Event handlers
        //------------------------------------------------------------------------------
        #region Event handlers
        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Any filter change marks the cached equation stale for the next Equation get.
            _dirty = true;
        }

        private void Control_ValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            _dirty = true;
        }

        private void DateRange_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<DateTime> e)
        {
            // A date change also marks the lists stale, but reloading waits for
            // DateRange_FocusChange so each keystroke does not start a query.
            _dirty = true;
            _fieldsDirty = true;
        }

        private void DateRange_FocusChange(object sender, EventArgs e)
        {
            if (_fieldsDirty)
            {
                PopulateFields();
            }
        }
        #endregion

        // List box defaults
        private Dictionary<string, string> _dropDownDefaults = new Dictionary<string, string>();

        // Setup for the thread which populate the items in the drop down lists
        private BackgroundWorker _worker = null;
        /// <summary>
        /// Set by the worker when it finishes or stops on cancel; PopulateFields waits on it before
        /// starting a new run.
        /// </summary>
        private ManualResetEvent _workerCancelComplete = new ManualResetEvent(false);

        //------------------------------------------------------------------------------
        // Methods used to populate event fields on a worker thread
        //------------------------------------------------------------------------------
        #region Control population
        /// <summary>
        /// Cancel the active field population task
        /// </summary>
        public void CancelFieldPopulation()
        {
            // Detaches both handlers first so a cancelled run no longer calls back, then drops the
            // worker so the next PopulateFields creates a new one. The lock is shared with
            // PopulateFields, which calls this method while holding it; C# locks allow the same
            // thread to enter again.
            lock (this)
            {
                if (null != _worker)
                {
                    _worker.DoWork -= PopulateFields_BackgroundThreadProc;
                    _worker.RunWorkerCompleted -= PopulateFields_WorkCompleted;
                    if (_worker.IsBusy)
                        _worker.CancelAsync();
                }
                _worker = null;
            }
        }

        /// <summary>
        /// Because CancelFieldPopulation sets _worker to null, the creation branch always runs,
        /// including after a cancel. The channel and dates are read here on the calling thread and
        /// passed to the worker as an array.
        /// </summary>
        private void PopulateFields()
        {
            lock (this)
            {
                if (null != _worker)
                {
                    CancelFieldPopulation();
                    // Blocks until the old run signals it stopped or finished, then resets the
                    // event so the new run's signal is not confused with the old one.
                    _workerCancelComplete.WaitOne();
                    _workerCancelComplete.Reset();
                }

                if (null == _worker)
                {
                    _workerCancelComplete.Reset();
                    _worker = new BackgroundWorker();
                    _worker.WorkerSupportsCancellation = true;
                    _worker.WorkerReportsProgress = false;
                    _worker.DoWork += PopulateFields_BackgroundThreadProc;
                    _worker.RunWorkerCompleted += PopulateFields_WorkCompleted;

                    object[] args = new object[] { DataChannel, StartDate, EndDate };
                    _worker.RunWorkerAsync(args);
                }

                _fieldsDirty = false;
            }
        }

        /// <summary>
        /// Runs on the worker thread. It converts both dates from the selected time format to local
        /// time and then walks the channel type's fields. For each field that maps to a combo, it
        /// gets values through field.GetValues with the range and 30, sorts them, puts the default
        /// label first and queues BindValues. Cancellation is checked after each field.
        /// </summary>
        private void PopulateFields_BackgroundThreadProc(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            object[] args = e.Argument as object[];
            if ((null != args) && (3 == args.Length))
            {
                IDataChannel channel = args[0] as IDataChannel;
                // The conversion receives the channel before the null check below.
                DateTime start = ApplicationTimeFormat.ConvertTime(channel, (DateTime)args[1], ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.Local);
                DateTime end = ApplicationTimeFormat.ConvertTime(channel, (DateTime)args[2], ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.Local);

                if (null != channel)
                {
                    // Create a delegate that will be executed on the UI thread in order to bind
                    // values to the combo boxes.
                    DispatcherOperationCallback bindValues = new DispatcherOperationCallback(BindValues);

                    Array arrValues = null;
                    string strDefaultValue = String.Empty;
                    ComboBox cbo = null;
                    foreach (IDataField field in channel.ChannelType.Fields)
                    {
                        cbo = null;
                        strDefaultValue = String.Empty;
                        // Fields without an entry get an empty string as their first item.
                        if (_dropDownDefaults.ContainsKey(field.Name))
                            strDefaultValue = _dropDownDefaults[field.Name];

                        switch (field.Name)
                        {
                            case "EventType": cbo = _cmbEventType; break;
                            case "CameraSpecifier": cbo = _cmbCamera; break;
                            case "Zone1": cbo = _cmbZone1; break;
                            case "Zone2": cbo = _cmbZone2; break;
                            case "ObjectID": cbo = _cmbObject; break;
                            case "ObjectType": cbo = _cmbObjectType; break;
                            default: break;
                        }

                        if (null != cbo)
                        {
                            try
                            {
                                // Get all the corresponding values and sort them (except for camera, which is handled differently
                                arrValues = field.GetValues(channel, start, end, 30);
                                List<object> arrCleanValues = new List<object>(arrValues.Length);
                                foreach (object value in arrValues)
                                {
                                    // Camera values arrive as xml; values that convert to no
                                    // camera are dropped.
                                    if (field.Name == "CameraSpecifier")
                                    {
                                        // Convert the server encoded camera value to an actual camera name,
                                        if (null != value)
                                        {
                                            string xml = value.ToString();
                                            ICamera camera = CameraSpecifier.ToCamera(xml);
                                            if (null != camera)
                                                arrCleanValues.Add(new CameraComboBoxItem(camera, xml));
                                        }
                                    }
                                    else
                                    {
                                        // Just add the value
                                        arrCleanValues.Add(value);
                                    }
                                }

                                // Sorting uses each element's IComparable, so camera items sort by
                                // name.
                                arrCleanValues.Sort();

                                // Add the default item first
                                ArrayList arrBindCollection = new ArrayList(arrCleanValues.Count + 1);
                                // The default label goes first, so index 0 is the item
                                // GetCurrentEquation treats as "no filter".
                                arrBindCollection.Add(strDefaultValue);
                                arrBindCollection.AddRange(arrCleanValues);

                                // Exit if cancel has been requested
                                if (worker.CancellationPending)
                                {
                                    e.Cancel = true;
                                    _workerCancelComplete.Set();
                                    return;
                                }

                                // We can't talk to the UI thread directly, so we need to bounce off the thread which things its the UI thread
                                cbo.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, bindValues, new object[] { field, cbo, arrBindCollection });
                            }
                            catch (Exception ex)
                            {
                                ex.ToString();
                            }
                        }

                        // Exit here as well
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            _workerCancelComplete.Set();
                            return ;
                        }
                    }   // enumerate channel fields
                }   // if channel not null
            }   // if args
            // Signals normal completion, and also the cases where the arguments or channel were
            // missing.
            _workerCancelComplete.Set();
        }

        /// <summary>
        /// Runs on the UI thread with the field, the combo and the list posted by the worker. It
        /// stores the field in Tag, which GetCurrentEquation needs. It saves the text, swaps in the
        /// list, selects the default entry and then puts the text back, so a value set earlier by
        /// SetCurrentEquation survives the reload. The null return is what
        /// DispatcherOperationCallback expects.
        /// </summary>
        private object BindValues(object args)
        {
            object[] oargs = args as object[];
            if ((null != oargs) && (3 == oargs.Length))
            {
                IDataField field = oargs[0] as IDataField;
                ComboBox combo = oargs[1] as ComboBox;
                IList list = oargs[2] as IList;

                if ((null != combo) && (null != list))
                {
                    // Assign the field as the combo tag so that we can retrieve it later
                    combo.Tag = field;

                    // Force the currrect text back on
                    string strText = combo.Text;
                    combo.ItemsSource = list;
                    combo.SelectedIndex = 0;
                    combo.Text = strText;
                }
            }
            return null;
        }

        private void PopulateFields_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reached only for runs that were not cancelled, since cancelling removes this
            // handler; it detaches the handlers and clears _worker for the next run.
            CancelFieldPopulation();
        }
        #endregion
    }
}
