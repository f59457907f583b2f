/*
 * Edits a search query through WPF controls: a date range, several filter combo boxes, a count
 * with a comparison operator and an alarmed check box, and converts between these controls and an
 * Equation in both directions. Assigning DataChannel starts a BackgroundWorker that asks each
 * matching channel field for its values in the chosen date range, sorts them, adds an "any" label
 * as item 0, and binds them to the combo box on the UI thread through a synchronous
 * Dispatcher.Invoke. Control change handlers set a dirty flag, so reading Equation rebuilds the
 * query from the controls only after an edit, while assigning Equation pushes its conditions into
 * the controls. Date changes also mark the fetched value lists as stale, and they are fetched
 * again on the next focus change. Starting and cancelling workers are serialized by locking on the
 * page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Equations;
using Integral.Common.Utility;
using ObraNia.UI.Windows;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for iOmniscientSearchSetupPage.xaml
    /// </summary>
    public partial class iOmniscientSearchSetupPage : TaskDialog
    {
        #region Private Member Variables
        /// <summary>
        /// Setting this through DataChannel starts a value fetch; it is read both on the UI thread
        /// and, through the captured arguments, by the worker.
        /// </summary>
        private IDataChannel _channel;
        /// <summary>
        /// The cached query; it is replaced from the controls the next time Equation is read while
        /// _dirty is set.
        /// </summary>
        private Equation _equation;
        /// <summary>
        /// Set by every control change handler and cleared whenever Equation is read or assigned.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Set only by date changes and cleared by PopulateFields, so a focus change refetches
        /// values only after the date range has actually moved.
        /// </summary>
        private bool _fieldsDirty;
        /// <summary>
        /// The worker that is currently populating the combo boxes, or null when none is; each
        /// PopulateFields call detaches the previous one and creates a new one.
        /// </summary>
        private BackgroundWorker _worker;
        /// <summary>
        /// Signalled by the background proc when it stops on a pending cancel.
        /// </summary>
        private ManualResetEvent _workerCancelComplete = new ManualResetEvent(false);
        #endregion // Private Member Variables

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="iOmniscientSearchSetupPage"/> class.
        /// </summary>
        public iOmniscientSearchSetupPage()
        {
            // The date controls exist only after InitializeComponent, so the ranges below must be
            // set after it.
            InitializeComponent();

            // Start dates may reach back five years from midnight today and up to two days ahead
            // of the current moment.
            _txtStartDate.MinDate = DateTime.Today.AddYears(-5);
            _txtStartDate.MaxDate = DateTime.Now.AddDays(2);
            // The default start is six days before the current time of day.
            _txtStartDate.Value = DateTime.Now.AddDays(-6);
            // The end date shares the start's lower bound, but its upper bound is measured from
            // midnight rather than from the current time.
            _txtEndDate.MinDate = _txtStartDate.MinDate;
            _txtEndDate.MaxDate = DateTime.Today.AddDays(2);
            // One tick before this time tomorrow; for example, at 10:00 the default end is
            // 09:59:59.9999999 the next day.
            _txtEndDate.Value = DateTime.Now.AddDays(1).AddTicks(-1);
        }
        #endregion // Construction

        #region Public Properties
        /// <summary>
        /// Gets or sets the channel from which to extract log data.
        /// </summary>
        /// <value>The channel from which to extract log data.</value>
        public IDataChannel DataChannel
        {
            get { return _channel; }
            set
            {
                // Reassigning the same channel instance does not restart the value fetch.
                if (!object.ReferenceEquals(DataChannel, value))
                {
                    _channel = value;
                    // Any new channel, null included, starts a fresh background fetch for the
                    // combo boxes.
                    PopulateFields();
                }
            }
        }

        /// <summary>
        /// Gets or sets the query equation used to search for log data.
        /// </summary>
        /// <value>The query equation used to search for log data.</value>
        public Equation Equation
        {
            // The equation is rebuilt lazily, so several edits cost only one rebuild when the
            // value is next read.
            get
            {
                // If UI controls have been modified, regenerate the equation.

                if (_dirty)
                {
                    _equation = GetCurrentEquation();
                    _dirty = false;
                }

                return _equation;
            }
            // The assigned value is returned unchanged on the next get unless a control edit sets
            // _dirty after this setter runs.
            set
            {
                _equation = value;
                SetCurrentEquation(value);
                _dirty = false;
            }
        }

        /// <summary>
        /// Gets or sets the start of the time/date range to filter objects.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartDate
        {
            get 
            {
                // When the control is missing, the getter falls back to midnight seven days ago.
                if (_txtStartDate != null)
                {
                    return _txtStartDate.Value;
                }
                return DateTime.Today.AddDays(-7);
            }
            set
            {
                if (_txtStartDate != null)
                {
                    _txtStartDate.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the end of the time/date range to filter objects.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndDate
        {
            get
            {
                if (_txtEndDate != null)
                {
                    return _txtEndDate.Value;
                }

                // The fallback end is the last tick of today.
                return DateTime.Today.AddDays(1).AddTicks(-1);
            }
            set
            {
                if (_txtEndDate != null)
                {
                    _txtEndDate.Value = value;
                }
            }
        }       

        /// <summary>
        /// Text that is empty or not an integer reads as 0 because TryParse sets value to 0 when it
        /// fails; for example, "12" gives 12 and "abc" gives 0.
        /// </summary>
        private int Count
        {
            get
            {
                int value = 0;

                if (_txtCount != null)
                {
                    if (int.TryParse(_txtCount.Text, out value))
                    {
                        return value;
                    }
                }

                return value;
            }
            set
            {
                if (_txtCount != null)
                {
                    _txtCount.Text = value.ToString();
                }
            }
        }

        /// <summary>
        /// Null means the check box is in its indeterminate state, and GetCurrentEquation then adds
        /// no Alarmed condition.
        /// </summary>
        private bool? Alarmed
        {
            get
            {
                if (_chkAlarmed != null)
                {
                    return _chkAlarmed.IsChecked;
                }
                return false;
            }
            set
            {
                if (_chkAlarmed != null)
                {
                    _chkAlarmed.IsChecked = value;
                }
            }
        }


        #endregion // Public Properties

        #region SetUp
        /// <summary>
        /// Gets the current equation (query).
        /// </summary>
        /// <returns></returns>
        private Equation GetCurrentEquation()
        {
            // The result is null when there is no channel, and the controls are then ignored.
            Equation eqn = null;
            IDataChannel channel = DataChannel;

            if (channel != null)
            {
                // A fresh equation is built on each call, so conditions from earlier edits never
                // carry over.
                eqn = channel.ChannelType.CreateEmptyEquation();
            }

            if (eqn != null)
            {
                // Set a root AND like for condition which should always exist.
                LogicalCondition currentRootCondition = new LogicalCondition(LogicalOperator.And);
                // The AND root replaces whatever root the empty equation came with; every
                // condition below is added as one of its operands.
                eqn.RootCondition = currentRootCondition;

                LogicalCondition newCondition = null;

                ComboBox cb;
                IDataField field;
                string fieldValue;
                CameraComboBoxItem cameraItem;
                PropertyCondition propertyCondition, countProperty;
                ComboBoxItem item;

                // Only ComboBox children of the container contribute here; the count box and the
                // check box are handled separately below.
                foreach (UIElement child in _container.Children)
                {
                    cb = child as ComboBox;
                    if (cb == null)
                        continue;

                    // If no option was selected continue to the next field.
                    if (cb.SelectedIndex == 0)
                        continue;

                    // The Tag is set by BindValues, so a combo box whose values have not been
                    // bound yet is skipped.
                    field = cb.Tag as IDataField;
                    if (field == null)
                        continue;

                    fieldValue = cb.Text;
                    // For a camera field the stored XML is used as the value instead of the
                    // display text, and an entry that is not a CameraComboBoxItem is skipped.
                    if (field.Name == "CameraSpecifier")
                    {
                        cameraItem = cb.SelectedItem as CameraComboBoxItem;
                        if (cameraItem != null)
                            fieldValue = cameraItem.Xml;
                        else
                            continue;
                    }

                    // Each selected filter becomes its own equality condition with a property
                    // operand and a literal operand, joined by the AND root.
                    newCondition = new LogicalCondition(LogicalOperator.Equal);

                    // This loop should never fail to find the field but in case it does we will
                    // inadvertantly ignore any field conditions.

                    foreach (PropertyCondition fieldCondition in eqn.PropertyConditions)
                    {
                        // The match is case-sensitive on the property name.
                        if (String.Compare(fieldCondition.Property.Name, field.Name) == 0)
                        {
                            newCondition.Operands.Add(fieldCondition);
                            newCondition.Operands.Add(new LeafCondition(fieldValue));
                            break;
                        }
                    }

                    currentRootCondition.Operands.Add(newCondition);
                }

                // Find Count property.
                countProperty = null;
                foreach (PropertyCondition property in eqn.PropertyConditions)
                {
                    if (String.Compare(property.Property.Name, "Count") == 0)
                    {
                        countProperty = property;
                        break;
                    }
                }

                // The count condition is added only when the channel type defines a Count property
                // and an operator item is selected.
                if (countProperty != null)
                {
                    // Set count operator.
                    item = _cmbOperator.SelectedItem as ComboBoxItem;
                    if (item != null)
                    {
                        // The operator comes from the Tag of the selected item, so the combo box
                        // items must carry a LogicalOperator there.
                        newCondition = new LogicalCondition(item.Tag as LogicalOperator);
                        newCondition.Operands.Add(countProperty);
                        // For example, the text "5" gives a literal 5, and text that is not a
                        // number gives 0.
                        newCondition.Operands.Add(new LeafCondition(Count));

                        currentRootCondition.Operands.Add(newCondition);
                    }
                }

                // Find Alarmed property.
                PropertyCondition alarmedProperty = null;
                foreach (PropertyCondition property in eqn.PropertyConditions)
                {
                    if (String.Compare(property.Property.Name, "Alarmed") == 0)
                    {
                        alarmedProperty = property;
                        break;
                    }
                }

                // Set alarmed condition.
                if ((alarmedProperty != null) && (Alarmed.HasValue))
                {
                    newCondition = new LogicalCondition(LogicalOperator.Equal);
                    newCondition.Operands.Add(alarmedProperty);
                    // The flag is stored as the integer 1 or 0; SetCurrentEquation reads it back
                    // the same way.
                    if (Alarmed.Value)
                    {
                        newCondition.Operands.Add(new LeafCondition(1));
                    }
                    else
                    {
                        newCondition.Operands.Add(new LeafCondition(0));
                    }

                    currentRootCondition.Operands.Add(newCondition);
                }
            }
            // The result is an AND of equality filters, an optional Count comparison and an
            // optional Alarmed flag, the same shape that SetCurrentEquation reads.
            return eqn;
        }

        /// <summary>
        /// Sets the current equation (query).
        /// </summary>
        /// <param name="eqn">The eqn.</param>
        private void SetCurrentEquation(Equation eqn)
        {
            // A null equation leaves every control as it is.
            if (eqn != null)
            {
                // Find the main 'and' LogicalCondition
                ICondition mainCondition = null;
                // The AND node is looked for at the root first and then among the root's direct
                // children only; if none is found, nothing is applied.
                if (eqn.RootCondition.Operator == LogicalOperator.And)
                {
                    mainCondition = eqn.RootCondition;
                }
                else
                {
                    foreach (ICondition condition in eqn.RootCondition.Operands)
                    {
                        if (condition.Operator == LogicalOperator.And)
                        {
                            mainCondition = condition;
                            break;
                        }
                    }
                }

                if (mainCondition != null)
                {
                    string name;
                    object value;
                    // Each operand of the AND node is expected to be an Equations.Condition, which
                    // is the shape GetCurrentEquation produces.
                    foreach (Equations.Condition condition in mainCondition.Operands)
                    {
                        name = null;
                        value = null;

                        // The name is taken from the property operand and the value from the
                        // literal operand; if a condition holds several of either, the last one
                        // wins.
                        foreach (ICondition operand in condition.Operands)
                        {
                            if (operand is PropertyCondition)
                            {
                                PropertyCondition propertyCondition = operand as PropertyCondition;
                                name = propertyCondition.Property.Name;
                            }
                            else if (operand is LeafCondition)
                            {
                                LeafCondition leafCondition = operand as LeafCondition;
                                value = leafCondition.Object;
                            }
                        }

                        // Count is handled before the equality check because its operator can be
                        // any comparison.
                        if (name == "Count")
                        {
                            if ((value != null) && (_txtCount != null))
                            {
                                _txtCount.Text = value.ToString();

                                // This selects the operator item whose Tag matches the condition's
                                // operator; if none matches, the current selection stays.
                                foreach (ComboBoxItem item in _cmbOperator.Items)
                                {
                                    if ((Operator)(item.Tag as LogicalOperator) == condition.Operator)
                                    {
                                        _cmbOperator.SelectedItem = item;
                                        break;
                                    }
                                }
                            }
                            continue;
                        }

                        // Find the combobox that corresponds to this name.
                        if (condition.Operator == LogicalOperator.Equal)
                        {
                            ComboBox cb = null;
                            // These names must match the field names used by the background fetch,
                            // so that the Tag and items line up with the same combo box.
                            switch (name)
                            {
                                case "EventType":
                                    cb = _cmbEvent;
                                    break;

                                case "CameraName":
                                    cb = _cmbCamera;
                                    break;

                                case "Side":
                                    cb = _cmbSide;
                                    break;

                                case "Direction":
                                    cb = _cmbDirection;
                                    break;

                                case "FilterArea":
                                    cb = _cmbFilterArea;
                                    break;
                            }

                            if (cb != null)
                            {
                                if (value != null)
                                {
                                    if (name == "CameraSpecifier")
                                    {
                                        // Find the camera.
                                        foreach(object camItem in cb.Items)
                                        {
                                            if(camItem is CameraComboBoxItem)
                                            {
                                                if(string.Equals((camItem as CameraComboBoxItem).Xml, value.ToString()))
                                                {
                                                    cb.SelectedItem = camItem;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Before the values have been fetched the list is empty,
                                        // so the value is shown as text; BindValues keeps that
                                        // text when the items arrive.
                                        if (cb.Items.Count == 0)
                                        {
                                            cb.Text = value.ToString();
                                        }
                                        else
                                        {
                                            // If the value is not among the items, SelectedIndex
                                            // becomes -1 and the text fallback below still shows
                                            // it.
                                            cb.SelectedItem = value;
                                            if (cb.SelectedIndex == -1)
                                            {
                                                cb.Text = value.ToString();
                                            }
                                        }
                                    }
                                }
                                continue;
                            }


                            // For non-combobox controls
                            switch (name)
                            {
                                case "Alarmed" :
                                    if (value != null)
                                    {
                                        if (_chkAlarmed != null)
                                        {
                                            // Any value that converts to 1 checks the box, and
                                            // every other value unchecks it, matching the 1/0
                                            // encoding used by GetCurrentEquation.
                                            if ( Convert.ToInt32(value) == 1 )
                                            {
                                                _chkAlarmed.IsChecked = true;
                                            }
                                            else
                                            {
                                                _chkAlarmed.IsChecked = false;                                                
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

        }

        #endregion // SetUp

        #region Events

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _dirty = true;
        }

        private void Control_ValueChanged(object sender, RoutedEventArgs e)
        {
            _dirty = true;
        }

        private void DateRange_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime> e)
        {
            // The combo box values are fetched for the date range, so a new range also makes them
            // stale.
            _dirty = true;
            _fieldsDirty = true;
        }

        private void DateRange_FocusChange(object sender, EventArgs e)
        {
            // The values are fetched again only when focus moves and the dates have changed since
            // the last fetch.
            if (_fieldsDirty)
            {
                PopulateFields();
            }
        }

        #endregion // Events

        #region Populate Fields

        /// <summary>
        /// Cancels the field population.
        /// </summary>
        public void CancelFieldPopulation()
        {
            // The lock keeps this from interleaving with PopulateFields; both run on the UI
            // thread, and lock is reentrant, so PopulateFields can call this while holding it.
            lock (this)
            {
                BackgroundWorker tmpWorker = _worker;
                if (tmpWorker != null)
                {
                    // Detaching the handlers first means a cancelled worker never reaches
                    // PopulateFields_WorkCompleted, which would otherwise clear a newer worker.
                    tmpWorker.DoWork -= new DoWorkEventHandler(PopulateFields_BackgroundThreadProc);
                    tmpWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(PopulateFields_WorkCompleted);
                    if (tmpWorker.IsBusy)
                    {
                        // This only requests a stop; the worker checks CancellationPending after
                        // each field, and nothing here waits for it to finish.
                        tmpWorker.CancelAsync();
                    }
                }
                _worker = null;
            }
        }

        /// <summary>
        /// Populates the fields.
        /// </summary>
        private void PopulateFields()
        {
            lock (this)
            {
                // A running worker is detached and cancelled without blocking the UI thread, since
                // it may be waiting on this thread inside its synchronous Invoke.
                if (_worker != null)
                {
                    CancelFieldPopulation();
                }

                // Always true here, since CancelFieldPopulation clears _worker.
                if (_worker == null)
                {
                    // The cancel event is cleared before the new worker starts, so a later Set
                    // comes from this worker.
                    _workerCancelComplete.Reset();
                    _worker = new BackgroundWorker();
                    _worker.WorkerSupportsCancellation = true;
                    _worker.WorkerReportsProgress = false;
                    _worker.DoWork += new DoWorkEventHandler(PopulateFields_BackgroundThreadProc);
                    _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PopulateFields_WorkCompleted);

                    // The channel and dates are read here on the UI thread, because WPF controls
                    // throw when they are accessed from another thread.
                    object[] args = new object[] { DataChannel, StartDate, EndDate };
                    _worker.RunWorkerAsync(args);
                }

                // The value lists now match the current date range, so the next focus change does
                // not refetch them.
                _fieldsDirty = false;
            }
        }

    	/// <summary>
		/// Populates the field combo boxes.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void PopulateFields_BackgroundThreadProc(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = sender as BackgroundWorker;
            object[] args = e.Argument as object[];
            // Anything other than the three-element array built by PopulateFields is ignored.
            if ((args != null) && (args.Length == 3))
            {
                IDataChannel channel = args[0] as IDataChannel;
                // The dates arrive in the user's selected format and are converted to GMT before
                // the field values are queried.
                DateTime startTime = ApplicationTimeFormat.ConvertTime(channel, (DateTime)args[1], ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);
                DateTime endTime = ApplicationTimeFormat.ConvertTime(channel, (DateTime)args[2], ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);

                if (channel != null)
                {
                    DispatcherOperationCallback callback = new DispatcherOperationCallback(BindValues);

                    Array values = null;
                    string allLabel = string.Empty;
                    ComboBox cb = null;

                    // Fields with no matching combo box are skipped, but the cancel check at the
                    // bottom still runs for them.
                    foreach (IDataField field in channel.ChannelType.Fields)
                    {
                        cb = null;
                        allLabel = string.Empty;

                        switch (field.Name)
                        {
                            case "EventType":
                                cb = _cmbEvent;
                                allLabel = "Any event";
                                break;

                            case "CameraName":
                                cb = _cmbCamera;
                                allLabel = "Any camera";
                                break;

                            case "Side":
                                cb = _cmbSide;
                                allLabel = "Any side";
                                break;

                            case "Direction":
                                cb = _cmbDirection;
                                allLabel = "Any direction";
                                break;

                            case "FilterArea":
                                cb = _cmbFilterArea;
                                allLabel = "Any area";
                                break;
                        }

                        if (cb != null)
                        {
                            try
                            {
                                // The channel, the GMT range and the value 30 are passed to the
                                // field's value query.
                                values = field.GetValues(channel, startTime, endTime, 30);
                                List<object> valuesSorted = new List<object>(values.Length);

                                foreach (object ev in values)
                                {
                                    if (field.Name == "CameraSpecifier")
                                    {
                                        // Get the cameraname and create a CameraComboBoxItem.
                                        if (ev != null)
                                        {
                                            string xml = ev.ToString();
                                            ICamera camera = CameraSpecifier.ToCamera(xml);
                                            if (camera != null)
                                                valuesSorted.Add(new CameraComboBoxItem(camera, xml));
                                        }
                                    }
                                    else
                                        valuesSorted.Add(ev);
                                }
                                // The values are sorted by their own IComparable order; if they
                                // cannot be compared, Sort throws, and the catch below leaves this
                                // combo box unchanged.
                                valuesSorted.Sort();
                                // We need to set the cb's items on the main thread. We can do this by
                                // using the cb's dispatcher for Invoke.

                                ArrayList allLabelPlusItems = new ArrayList(valuesSorted.Count + 1);
                                // Add a label for all events.
                                allLabelPlusItems.Add(allLabel);
                                allLabelPlusItems.AddRange(valuesSorted);

                                // Cancellation is checked before the Invoke, so a cancelled worker
                                // stops without touching the controls.
                                if (worker.CancellationPending == true)
                                {
                                    e.Cancel = true;
                                    // The cancel check comes before the Invoke so that a cancelled
                                    // worker never touches the controls. Setting the event
                                    // marks that the worker has stopped.
                                    _workerCancelComplete.Set();
                                    break;
                                }
                                // The synchronous Invoke blocks this worker until the UI thread
                                // has bound the list, at data-binding priority.
                                cb.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, callback,
                                    new object[] { field, cb, allLabelPlusItems });
                            }
                            catch (Exception exc)
                            {
                                // An error while fetching or binding one field is swallowed, and
                                // the loop goes on to the next field.
                                exc.ToString();
                            }
                        }

                        // This check also covers fields that have no combo box, so the worker
                        // stops on its next pass through the loop.
                        if (worker.CancellationPending == true)
                        {
                            e.Cancel = true;
                            _workerCancelComplete.Set();
                            break;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Updates the items in the combobox being populated.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private object BindValues(object args)
        {
            // Expects the field, the combo box and the item list, packed in that order by the
            // background thread.
            object[] values = args as object[];
            if ((values != null) && (values.Length == 3))
            {
                IDataField field = values[0] as IDataField;
                ComboBox cb = values[1] as ComboBox;
                IList allLabelPlusItems = values[2] as IList;

                if ((cb != null) && (allLabelPlusItems != null))
                {
                    // Storing the field in the Tag lets GetCurrentEquation find out which property
                    // this combo box filters on.
                    cb.Tag = field;

                    // The text is saved because replacing ItemsSource and selecting the "any"
                    // label would overwrite a value that SetCurrentEquation or the user had
                    // entered.
                    string text = cb.Text;
                    // Bind events to combo box.
                    cb.ItemsSource = allLabelPlusItems;
                    cb.SelectedIndex = 0;
                    cb.Text = text;
                }
            }
            return null;
        }


        /// <summary>
        /// Handles the work completed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void PopulateFields_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only a worker that still has this handler attached reaches here, so clearing it
            // removes the current worker and no newer one.
            CancelFieldPopulation();
        }
        #endregion // Populate Fields

        #region Member Classes

        /// <summary>
        /// Pairs a camera's display name with its XML, so the list shows the name while queries use
        /// the XML.
        /// </summary>
        private class CameraComboBoxItem : IComparable
        {
            private readonly string _name;
            private readonly string _xml;

            public CameraComboBoxItem(ICamera camera, string xml)
            {
                // The display name is captured once when the item is built; a null camera is never
                // passed in, because the caller checks for it first.
                _name = camera.ToString();
                _xml = xml;
            }

            public string Name
            {
                get { return _name; }
            }

            public string Xml
            {
                get { return _xml; }
            }

            /// <summary>
            /// Items compare by display name, so the sort orders cameras by name, and any item
            /// sorts after null.
            /// </summary>
            int IComparable.CompareTo(object obj)
            {
                if (obj == null)
                    return 1;
                else
                    return (this.ToString()).CompareTo(obj.ToString());
            }

            /// <summary>
            /// The combo box shows ToString when no item template is given, so this name is what
            /// the user sees.
            /// </summary>
            public override string ToString()
            {
                return _name;
            }
        }

        #endregion // Member Classes
    }
}
