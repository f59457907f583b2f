/*
 * Lets a user build a search filter for cash-register records from a date range and per-field
 * criteria, and converts between those controls and an Equation tree. Assigning DataChannel starts
 * a BackgroundWorker. For each recognised field of the channel type, it fetches values inside the
 * chosen dates, sorts them, puts an "Any ..." label first and hands the list to BindValues on the
 * UI thread. Reading Equation rebuilds the tree from the controls only after a change handler has
 * marked the page dirty. Assigning Equation pushes its Equal, >= and <= conditions back into the
 * controls. A new load cancels and detaches the previous worker under a lock on the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Equations;


namespace Syraro
{
    /// <summary>
    /// Interaction logic for CashRegisterSearchSetupPage.xaml
    /// </summary>
    public partial class CashRegisterSearchSetupPage : TaskDialog
    {
        // signalled when the background worker has finished cancelling...
        private ManualResetEvent _workerCancelComplete = new ManualResetEvent(false);


        public CashRegisterSearchSetupPage()
        {
            InitializeComponent();

            // Start can be chosen from five years before today up to two days ahead. It opens six
            // days before now, so together with the End default below the initial window covers
            // about a week.
            this._txtStartDate.MinDate = DateTime.Today.AddYears(-5);
            this._txtStartDate.MaxDate = DateTime.Now.AddDays(2);
            this._txtStartDate.Value = DateTime.Now.AddDays(-6);

            // End shares Start's earliest date, but its latest date is measured from Today
            // (midnight) rather than Now. It opens one tick before the same clock time tomorrow;
            // for example, opened at 10:00 it shows 09:59:59.9999999 on the next day.
            this._txtEndDate.MinDate = this._txtStartDate.MinDate;
            this._txtEndDate.MaxDate = DateTime.Today.AddDays(2);
            this._txtEndDate.Value = DateTime.Now.AddDays(1).AddTicks(-1);
        }


        /// <summary>
        /// Channel whose type supplies the empty equation template, the field list and the
        /// combo-box values. Assigning the same reference again is ignored, so it does not restart
        /// or cancel a load that is already running.
        /// </summary>
        public IDataChannel DataChannel
        {
            get { return this._channel; }
            set
            {
                if (!Object.ReferenceEquals(this.DataChannel, value))
                {
                    this._channel = value;
                    // A new channel invalidates every loaded list, so a fresh background load
                    // starts using the current date range.
                    this.PopulateFields();
                }
            }
        }
        private IDataChannel _channel;

        /// <summary>
        /// Cached tree. The getter calls GetCurrentEquation only when _dirty is set and otherwise
        /// returns the last built or assigned tree. With no DataChannel the rebuild yields null.
        /// </summary>
        public Equation Equation
        {
            get
            {
                if (this._dirty)
                {
                    this._equation = this.GetCurrentEquation();
                    this._dirty = false;
                }
                return this._equation;
            }
            set
            {
                this._equation = value;
                // If the controls raise their change handlers while SetCurrentEquation fills them,
                // those handlers set _dirty. Clearing the flag afterwards keeps the next read from
                // discarding the equation that was just assigned.
                this.SetCurrentEquation(value);
                this._dirty = false;
            }
        }
        /// <summary>
        /// Last built or assigned tree; it is stale whenever _dirty is true.
        /// </summary>
        private Equation _equation;


        /// <summary>
        /// Before the picker exists, the getter falls back to midnight seven days before today and
        /// the setter does nothing.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                if (this._txtStartDate != null)
                    return this._txtStartDate.Value;
                return DateTime.Today.AddDays(-7);
            }
            set
            {
                if (this._txtStartDate != null)
                    this._txtStartDate.Value = value;
            }
        }

        /// <summary>
        /// Before the picker exists, the getter falls back to the last tick of today
        /// (23:59:59.9999999) and the setter does nothing.
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                if (this._txtEndDate != null)
                    return this._txtEndDate.Value;
                return DateTime.Today.AddDays(1).AddTicks(-1);
            }
            set
            {
                if (this._txtEndDate != null)
                    this._txtEndDate.Value = value;
            }
        }


        /// <summary>
        /// A value that parses is returned exactly as typed. When the box is missing or its text is
        /// not an integer, the result is 0. That 0 is lowered only when the maximum parses to a
        /// negative number; for example, a blank min with a max of "-3" gives -3.
        /// </summary>
        private int MinSeverity
        {
            get
            {
                int val = 0;
                if (this._txtMinSeverity != null)
                {
                    if(Int32.TryParse(this._txtMinSeverity.Text, out val))
                    {
                        return val;
                    }
                }
                int maxVal;
                if (this._txtMaxSeverity != null && Int32.TryParse(this._txtMaxSeverity.Text, out maxVal) && val > maxVal)
                    return maxVal;
                return val;
            }
            set
            {
                if (this._txtMinSeverity != null)
                    this._txtMinSeverity.Text = value.ToString();
            }
        }

        /// <summary>
        /// A value that parses is returned as typed. Missing or unparsable text yields 0, which is
        /// raised to MinSeverity when that is larger; for example, a blank max with a min of "4"
        /// gives 4. MinSeverity reads both text boxes directly and never calls this getter, so the
        /// two properties do not recurse.
        /// </summary>
        private int MaxSeverity
        {
            get
            {
                int val = 0;
                if (this._txtMaxSeverity != null)
                {
                    if (Int32.TryParse(this._txtMaxSeverity.Text, out val))
                    {
                        return val;
                    }
                }
                if (val < this.MinSeverity)
                    return this.MinSeverity;
                return val;
            }
            set
            {
                if (this._txtMaxSeverity != null)
                    this._txtMaxSeverity.Text = value.ToString();
            }
        }

        /// <summary>
        /// Each Min/Max range property reads its own combo box through GetComboBoxValueHelper,
        /// where -1 stands for "no bound". The setter passes both boxes of the pair to
        /// SetComboBoxValueHelper, with a flag saying which end is being set.
        /// </summary>
        private double MinTotalSale
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMinTotalSale);
            }
            set
            {
                this.SetComboBoxValueHelper(true, value, this._cmbMinTotalSale, this._cmbMaxTotalSale);
            }
        }

        private double MaxTotalSale
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMaxTotalSale);
            }
            set
            {
                this.SetComboBoxValueHelper(false, value, this._cmbMinTotalSale, this._cmbMaxTotalSale);
            }
        }

        private double MinAmountTendered
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMinAmountTendered);
            }
            set
            {
                this.SetComboBoxValueHelper(true, value, this._cmbMinAmountTendered, this._cmbMaxAmountTendered);
            }
        }

        private double MaxAmountTendered
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMaxAmountTendered);
            }
            set
            {
                this.SetComboBoxValueHelper(false, value, this._cmbMinAmountTendered, this._cmbMaxAmountTendered);
            }
        }

        private double MinChangeGiven
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMinChangeGiven);
            }
            set
            {
                this.SetComboBoxValueHelper(true, value, this._cmbMinChangeGiven, this._cmbMaxChangeGiven);
            }
        }

        private double MaxChangeGiven
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMaxChangeGiven);
            }
            set
            {
                this.SetComboBoxValueHelper(false, value, this._cmbMinChangeGiven, this._cmbMaxChangeGiven);
            }
        }

        private double MinItemsOrdered
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMinItemsOrdered);
            }
            set
            {
                this.SetComboBoxValueHelper(true, value, this._cmbMinItemsOrdered, this._cmbMaxItemsOrdered);
            }
        }

        private double MaxItemsOrdered
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMaxItemsOrdered);
            }
            set
            {
                this.SetComboBoxValueHelper(false, value, this._cmbMinItemsOrdered, this._cmbMaxItemsOrdered);
            }
        }

        private double MinUnitCost
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMinUnitCost);
            }
            set
            {
                this.SetComboBoxValueHelper(true, value, this._cmbMinUnitCost, this._cmbMaxUnitCost);
            }
        }

        private double MaxUnitCost
        {
            get
            {
                return GetComboBoxValueHelper(this._cmbMaxUnitCost);
            }
            set
            {
                this.SetComboBoxValueHelper(false, value, this._cmbMinUnitCost, this._cmbMaxUnitCost);
            }
        }

        /// <summary>
        /// Turns a range combo box into a number, or -1 for "no bound". A missing box, the "Any
        /// ..." entry and text that fails to convert all give -1. A genuine bound of -1 or lower
        /// therefore reads the same as no bound.
        /// </summary>
        private double GetComboBoxValueHelper(ComboBox cb)
        {
            double dVal = -1;

            if (cb != null)
            {
                try
                {
                    // Index 0 is the "Any ..." label that the background load puts first, so it
                    // falls through and leaves -1. Any higher index is a listed value; for
                    // example, picking "12.5" returns 12.5.
                    if (cb.SelectedIndex > 0)
                    {
                        string selectedItem = cb.SelectedItem.ToString();
                        dVal = Convert.ToDouble(selectedItem);
                    }
                    else if (cb.SelectedIndex == -1)
                    {
                        dVal = Convert.ToDouble(cb.Text);
                    }
                }
                catch { }
            }

            return dVal;
        }

        private void SetComboBoxValueHelper(bool bSetMin, double value, ComboBox cbMin, ComboBox cbMax)
        {
        }


        /// <summary>
        /// Tri-state. A null value from an indeterminate checkbox means no Alarmed condition is
        /// built. When the checkbox is absent, the getter reports false rather than null.
        /// </summary>
        private bool? Alarmed
        {
            get
            {
                if (this._chkAlarmed != null)
                    return this._chkAlarmed.IsChecked;
                return false;
            }
            set
            {
                if (this._chkAlarmed != null)
                    this._chkAlarmed.IsChecked = value;
            }
        }


        /// <summary>
        /// Builds a new equation from the channel type's empty template, rooted at an And whose
        /// operands are two-operand conditions. Each pairs a PropertyCondition from the template
        /// with a LeafCondition value. Returns null when there is no channel or the template is
        /// null. The date range is not placed in this tree.
        /// </summary>
        private Equation GetCurrentEquation()
        {
            Equation eqn = null;

            IDataChannel dataChannel = this.DataChannel;
            if (dataChannel != null)
            {
                // Every condition below reuses a PropertyCondition taken from this template, so a
                // property the template lacks gets no condition at all.
                eqn = dataChannel.ChannelType.CreateEmptyEquation();
            }
            if (eqn != null)
            {
                LogicalCondition root = new LogicalCondition(Equations.LogicalOperator.And);
                LogicalCondition andCondition = null;

                // look at combo boxes first...
                foreach (UIElement fieldElement in this._container.Children)
                {
                    // is this a combo box...
                    ComboBox fieldComboBox = fieldElement as ComboBox;
                    if (fieldComboBox == null)
                        continue;

                    // exception is the 0 index item, which means "All Items" or "Any method"
                    if (fieldComboBox.SelectedIndex <= 0)
                        continue;

                    // get the field associated with the combo box...
                    IDataField field = fieldComboBox.Tag as IDataField;
                    // Only boxes whose Tag BindValues set to an IDataField reach this point. Boxes
                    // given a null Tag are skipped, and the range fields are handled by name
                    // further down.
                    if (field == null)
                        continue;

                    // find the PropertyCondition from the eqn for the DataField
                    andCondition = new LogicalCondition(Equations.LogicalOperator.Equal);

                    // Names are matched with a case-sensitive String.Compare. The Equal condition
                    // compares the field with the box's displayed Text, so a typed value that is
                    // not in the list is used as entered.
                    foreach (PropertyCondition pc in eqn.PropertyConditions)
                    {
                        if (String.Compare(pc.Property.Name, field.Name) == 0)
                        {
                            // add the condition associated with the data field...
                            andCondition.Operands.Add(pc);

                            // add the resulting comparison value
                            andCondition.Operands.Add(new LeafCondition(fieldComboBox.Text));
                            break;
                        }
                    }

                    // add the condition to the root logical And condition
                    root.Operands.Add(andCondition);
                }


                // Each range block finds the first template PropertyCondition with the exact name.
                // It then adds a >= and a <= condition, both pointing at that same
                // PropertyCondition object.
                PropertyCondition existPC = null;

                // look for min / max severity conditions...
                foreach (PropertyCondition pc in eqn.PropertyConditions)
                {
                    if (String.Compare(pc.Property.Name, "Severity") == 0)
                    {
                        existPC = pc;
                        break;
                    }
                }
                // Severity gets both bounds whenever the template has it, because MinSeverity and
                // MaxSeverity fall back to numbers rather than to a "no bound" marker. For
                // example, both boxes blank gives 0 <= Severity <= 0.
                if (existPC != null)
                {
                    andCondition = new LogicalCondition(Equations.LogicalOperator.GreaterThanOrEqual);

                    // add the condition associated with the data field...
                    andCondition.Operands.Add(existPC);

                    // add the resulting comparison value
                    andCondition.Operands.Add(new Equations.LeafCondition(this.MinSeverity));

                    // add the condition to the root logical And condition
                    root.Operands.Add(andCondition);

                    // add the maximum severity condition
                    andCondition = new LogicalCondition(Equations.LogicalOperator.LessThanOrEqual);

                    // add the condition associated with the data field...
                    andCondition.Operands.Add(existPC);

                    // add the resulting comparison value
                    andCondition.Operands.Add(new Equations.LeafCondition(this.MaxSeverity));

                    // add the condition to the root logical And condition
                    root.Operands.Add(andCondition);
                }

                existPC = null;

                // look for min / max Total Sale conditions...
                foreach (PropertyCondition pc in eqn.PropertyConditions)
                {
                    if (String.Compare(pc.Property.Name, "Total Sale") == 0)
                    {
                        existPC = pc;
                        break;
                    }
                }
                if (existPC != null)
                {
                    // Each bound is added only when its box gives a number above -1. For example,
                    // a min of 10 with the max left on "Any amount" yields just Total Sale >= 10.
                    if (this.MinTotalSale > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.GreaterThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MinTotalSale));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }

                    if (this.MaxTotalSale > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.LessThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MaxTotalSale));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }
                }

                existPC = null;

                // look for min / max Amount Tendered conditions...
                foreach (PropertyCondition pc in eqn.PropertyConditions)
                {
                    if (String.Compare(pc.Property.Name, "Amount Tendered") == 0)
                    {
                        existPC = pc;
                        break;
                    }
                }
                if (existPC != null)
                {
                    // Same rule as Total Sale: either side may be omitted independently, so a
                    // max-only filter produces a single <= operand.
                    if (this.MinAmountTendered > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.GreaterThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MinAmountTendered));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }

                    if (this.MaxAmountTendered > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.LessThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MaxAmountTendered));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }
                }

                existPC = null;

                // look for min / max Change Given conditions...
                foreach (PropertyCondition pc in eqn.PropertyConditions)
                {
                    if (String.Compare(pc.Property.Name, "Change Given") == 0)
                    {
                        existPC = pc;
                        break;
                    }
                }
                if (existPC != null)
                {
                    // A change bound of 0 is kept, since only -1 is treated as "no bound". For
                    // example, min 0 and max 5 gives two operands.
                    if (this.MinChangeGiven > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.GreaterThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MinChangeGiven));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }

                    if (this.MaxChangeGiven > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.LessThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MaxChangeGiven));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }
                }

                existPC = null;

                // look for min / max Items Ordered conditions...
                foreach (PropertyCondition pc in eqn.PropertyConditions)
                {
                    if (String.Compare(pc.Property.Name, "Items Ordered") == 0)
                    {
                        existPC = pc;
                        break;
                    }
                }
                if (existPC != null)
                {
                    // Item counts go through the same double conversion as the money fields. A
                    // selected "3" becomes the LeafCondition value 3.0.
                    if (this.MinItemsOrdered > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.GreaterThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MinItemsOrdered));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }

                    if (this.MaxItemsOrdered > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.LessThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MaxItemsOrdered));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }
                }

                existPC = null;

                // look for min / max Unit Cost conditions...
                foreach (PropertyCondition pc in eqn.PropertyConditions)
                {
                    // "Unit cost" is spelled with a lowercase c here, in SetCurrentEquation and in
                    // the background loader's switch. All three must change together or this field
                    // stops round-tripping.
                    if (String.Compare(pc.Property.Name, "Unit cost") == 0)
                    {
                        existPC = pc;
                        break;
                    }
                }
                if (existPC != null)
                {
                    // Same omission rule: a box left on "Any amount", or holding text that fails
                    // to convert, contributes no operand.
                    if (this.MinUnitCost > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.GreaterThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MinUnitCost));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }

                    if (this.MaxUnitCost > -1)
                    {
                        andCondition = new LogicalCondition(Equations.LogicalOperator.LessThanOrEqual);

                        // add the condition associated with the data field...
                        andCondition.Operands.Add(existPC);

                        // add the resulting comparison value
                        andCondition.Operands.Add(new Equations.LeafCondition(this.MaxUnitCost));

                        // add the condition to the root logical And condition
                        root.Operands.Add(andCondition);
                    }
                }


                // The root is attached to the equation before the Alarmed check. The Alarmed
                // operand below is then added to that same root object.
                eqn.RootCondition = root;


                // look for isAlarmed condition...
                existPC = null;

                foreach (PropertyCondition pc in eqn.PropertyConditions)
                {
                    if (String.Compare(pc.Property.Name, "Alarmed") == 0)
                    {
                        existPC = pc;
                        break;
                    }
                }
                // Skipped when the checkbox is indeterminate or the template has no Alarmed
                // property. A checked box becomes Alarmed = 1 and a cleared box Alarmed = 0. With
                // no checkbox the getter returns false, so Alarmed = 0 is still added.
                // SetCurrentEquation reads 1 back as checked.
                if (existPC != null && this.Alarmed != null)
                {
                    andCondition = new LogicalCondition(Equations.LogicalOperator.Equal);

                    // add the condition associated with the data field...
                    andCondition.Operands.Add(existPC);

                    // add the resulting comparison value
                    if (this.Alarmed.Value)
                        andCondition.Operands.Add(new LeafCondition(1));
                    else
                        andCondition.Operands.Add(new LeafCondition(0));

                    // add the condition to the root logical And condition
                    root.Operands.Add(andCondition);
                }
            }

            return eqn;
        }

        /// <summary>
        /// Reverses GetCurrentEquation. It locates the And group and walks its operands by
        /// operator: Equal goes to the filter combo boxes or the checkbox, and &gt;= and &lt;= go
        /// to the min and max controls chosen by field name. A null equation leaves every control
        /// unchanged, and operands with any other operator are ignored.
        /// </summary>
        private void SetCurrentEquation(Equation eqn)
        {
            if (eqn != null)
            {
                ICondition subEqn = null;

                // A root that is itself an And is used directly. Otherwise the first And child is
                // used and any later And children are ignored. When there is no And group at all,
                // nothing is set.
                if (eqn.RootCondition.Operator == Equations.LogicalOperator.And)
                {
                    subEqn = eqn.RootCondition;
                }
                else
                {
                    // 1st loop so we set up combo boxes before we set up range fields...
                    foreach (ICondition childCondition in eqn.RootCondition.Operands)
                    {
                        if (childCondition.Operator == Equations.LogicalOperator.And)
                        {
                            subEqn = childCondition;
                            break;
                        }
                    }
                }
                if (subEqn != null)
                {
                    // Every operand of the group must be an Equations.Condition, and every inner
                    // operand an ICondition, or the casts in these loops throw.
                    foreach (Equations.Condition condition in subEqn.Operands)
                    {
                        if (condition.Operator == Equations.LogicalOperator.Equal)
                        {
                            // figure out which control to set - based on field name
                            string fieldName = null;
                            object fieldValue = null;

                            // The last PropertyCondition seen names the field and the last
                            // LeafCondition gives the value, so the order of the two operands does
                            // not matter.
                            foreach (object subCondition in condition.Operands)
                            {
                                ICondition ic = (ICondition)subCondition;
                                if (ic is PropertyCondition)
                                {
                                    PropertyCondition pc = ic as PropertyCondition;
                                    fieldName = pc.Property.Name;
                                }
                                else if (ic is LeafCondition)
                                {
                                    LeafCondition lc = ic as LeafCondition;
                                    fieldValue = lc.Object;
                                }
                            }

                            // is it a combo box?
                            ComboBox cb = null;

                            // Names missing from the switch, including range fields compared with
                            // Equal, leave cb null and change nothing.
                            switch (fieldName)
                            {
                                // Matches the "Payment Method" and "Item Desc" names that the
                                // background loader looks for.
                                case "Payment Method":
                                    cb = this._cmbPaymentMethod;
                                    break;
                                case "Item Desc":
                                    cb = this._cmbItemDescription;
                                    break;
                                case "Alarmed":
                                    // if empty, do nothing with it
                                    if (fieldValue == null)
                                        break;
                                    // checkbox is invisible if server version is not correct
                                    if (this._chkAlarmed == null)
                                        break;

                                    // Only a value converting to 1 checks the box; 0, 2 or any
                                    // other integer clears it. A value that Convert.ToInt32 cannot
                                    // handle throws out of this method.
                                    if (Convert.ToInt32(fieldValue) == 1)
                                    {
                                        this._chkAlarmed.IsChecked = true;
                                    }
                                    else
                                    {
                                        this._chkAlarmed.IsChecked = false;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            if (cb != null)
                            {
                                if (fieldValue != null)
                                {
                                    // While a box has no items (before the background load has
                                    // bound them), only its text can be set. Otherwise the value
                                    // is selected by object equality, and the text is the fallback
                                    // when no item equals it, such as a stored "Cash" missing from
                                    // the list.
                                    if (cb.Items.Count == 0)
                                        cb.Text = fieldValue.ToString();
                                    else
                                    {
                                        cb.SelectedItem = fieldValue;
                                        if (cb.SelectedIndex == -1)
                                            cb.Text = fieldValue.ToString();
                                    }
                                }
                            }

                        }
                        else if (condition.Operator == Equations.LogicalOperator.GreaterThanOrEqual)
                        {
                            // Min value
                            string fieldName = null;
                            // Severity text is copied from the value's string form. The other
                            // fields go through their setter properties after a round trip from
                            // string to double with the current culture; for example, a leaf of
                            // 12.5 becomes "12.5" and then 12.5. A value whose string is not
                            // numeric throws.
                            object fieldValue = null;

                            foreach (object subCondition in condition.Operands)
                            {
                                ICondition ic = (ICondition)subCondition;
                                if (ic is PropertyCondition)
                                {
                                    PropertyCondition pc = ic as PropertyCondition;
                                    fieldName = pc.Property.Name;
                                }
                                else if (ic is LeafCondition)
                                {
                                    LeafCondition lc = ic as LeafCondition;
                                    fieldValue = lc.Object;
                                }
                            }

                            // assign to proper text box - text boxes are hard coded...
                            if (fieldName == "Severity")
                            {
                                // severity
                                if (fieldValue != null && this._txtMinSeverity != null)
                                    this._txtMinSeverity.Text = fieldValue.ToString();
                            }
                            else if (fieldName == "Total Sale")
                            {
                                // Total Sale
                                if (fieldValue != null && this._cmbMinTotalSale != null)
                                    this.MinTotalSale = Convert.ToDouble(fieldValue.ToString());
                            }
                            else if (fieldName == "Amount Tendered")
                            {
                                // Amount Tendered
                                if (fieldValue != null && this._cmbMinAmountTendered != null)
                                    this.MinAmountTendered = Convert.ToDouble(fieldValue.ToString());
                            }
                            else if (fieldName == "Change Given")
                            {
                                // Change Given
                                if (fieldValue != null && this._cmbMinChangeGiven != null)
                                    this.MinChangeGiven = Convert.ToDouble(fieldValue.ToString());
                            }
                            else if (fieldName == "Items Ordered")
                            {
                                // Items Ordered
                                if (fieldValue != null && this._cmbMinItemsOrdered != null)
                                    this.MinItemsOrdered = Convert.ToDouble(fieldValue.ToString());
                            }
                            else if (fieldName == "Unit cost")
                            {
                                // Unit cost
                                if (fieldValue != null && this._cmbMaxUnitCost != null)
                                    this.MinUnitCost = Convert.ToDouble(fieldValue.ToString());
                            }
                        }
                        else if (condition.Operator == Equations.LogicalOperator.LessThanOrEqual)
                        {
                            // Max value
                            string fieldName = null;
                            // Mirrors the >= branch for <= conditions. The field names must match
                            // GetCurrentEquation's names exactly, or that bound is silently
                            // dropped when the equation is loaded.
                            object fieldValue = null;

                            foreach (object subCondition in condition.Operands)
                            {
                                ICondition ic = (ICondition)subCondition;
                                if (ic is PropertyCondition)
                                {
                                    PropertyCondition pc = ic as PropertyCondition;
                                    fieldName = pc.Property.Name;
                                }
                                else if (ic is LeafCondition)
                                {
                                    LeafCondition lc = ic as LeafCondition;
                                    fieldValue = lc.Object;
                                }
                            }

                            // assign to proper text box - text boxes are hard coded...
                            if (fieldName == "Severity")
                            {
                                // severity
                                if (fieldValue != null && this._txtMaxSeverity != null)
                                    this._txtMaxSeverity.Text = fieldValue.ToString();
                            }
                            else if (fieldName == "Total Sale")
                            {
                                // Total Sale
                                if (fieldValue != null && this._cmbMaxTotalSale != null)
                                    this.MaxTotalSale = Convert.ToDouble(fieldValue.ToString());
                            }
                            else if (fieldName == "Amount Tendered")
                            {
                                // Amount Tendered
                                if (fieldValue != null && this._cmbMaxAmountTendered != null)
                                    this.MaxAmountTendered = Convert.ToDouble(fieldValue.ToString());
                            }
                            else if (fieldName == "Change Given")
                            {
                                // Change Given
                                if (fieldValue != null && this._cmbMaxChangeGiven != null)
                                    this.MaxChangeGiven = Convert.ToDouble(fieldValue.ToString());
                            }
                            else if (fieldName == "Items Ordered")
                            {
                                // Items Ordered
                                if (fieldValue != null && this._cmbMaxItemsOrdered != null)
                                    this.MaxItemsOrdered = Convert.ToDouble(fieldValue.ToString());
                            }
                            else if (fieldName == "Unit cost")
                            {
                                // Unit cost
                                if (fieldValue != null && this._cmbMaxUnitCost != null)
                                    this.MaxUnitCost = Convert.ToDouble(fieldValue.ToString());
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Any selection change invalidates the cached Equation, so the next read rebuilds it from
        /// the controls.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this._dirty = true;
        }

        /// <summary>
        /// Shared value-change handler for the remaining controls; it only invalidates the cached
        /// Equation.
        /// </summary>
        private void Control_ValueChanged(object sender, RoutedEventArgs e)
        {
            this._dirty = true;
        }

        /// <summary>
        /// A date change also marks the value lists stale, because they were loaded for the old
        /// range. The reload waits for DateRange_FocusChange instead of running on every change.
        /// </summary>
        private void DateRange_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime> e)
        {
            this._dirty = true;
            this._fieldsDirty = true;
        }

        /// <summary>
        /// Reloads only when a date changed since the last population. PopulateFields clears
        /// _fieldsDirty, so repeated focus changes without a new date do nothing.
        /// </summary>
        private void DateRange_FocusChange(object sender, EventArgs e)
        {
            if (this._fieldsDirty)
            {
                this.PopulateFields();
            }
        }


        /// <summary>
        /// Abandons the current worker under the page lock, and is also called from PopulateFields
        /// while that lock is held; Monitor locks are re-entrant, so this does not block.
        /// CancelAsync only raises a flag that the background loop polls. With no worker, the
        /// method just clears the field.
        /// </summary>
        public void CancelFieldPopulation()
        {
            lock (this)
            {
                BackgroundWorker worker = this._worker;
                if (worker != null)
                {
                    // Removing DoWork does not stop a DoWork call that is already running; that
                    // call continues until it sees CancellationPending.
                    worker.DoWork -= new DoWorkEventHandler(this.PopulateFields_BackgroundThreadProc);
                    worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.PopulateFields_WorkCompleted);
                    if (worker.IsBusy)
                    {
                        worker.CancelAsync();
                    }
                }
                this._worker = null;
            }
        }
        /// <summary>
        /// True when a control changed after Equation was last built or assigned.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// True when a date changed after the value lists were last requested.
        /// </summary>
        private bool _fieldsDirty;

        /// <summary>
        /// Starts a fresh background load of the combo-box value lists for the current channel and
        /// dates, after cancelling any load still in progress. It runs from the DataChannel setter
        /// and the date focus handler.
        /// </summary>
        private void PopulateFields()
        {
            lock (this)
            {
                // send cancellation request...
                if (this._worker != null)
                {
                    // detach the running worker before cancelling it, otherwise its
                    // completion can reset the _worker field after this part of the
                    // code has already initialized a new worker and is in the middle
                    // of the initialization stage
                    this.CancelFieldPopulation();
                }
                // now we can safely begin setting up the new worker object...
                if (this._worker == null)
                {
                    // The channel and dates are read here on the UI thread and passed as the
                    // worker argument, because WPF controls may only be read on the thread that
                    // owns them.
                    Object[] arguments = new Object[] { this.DataChannel, this.StartDate, this.EndDate };

                    // Unsignalled until this new worker leaves through one of its cancellation
                    // exits.
                    _workerCancelComplete.Reset();

                    this._worker = new BackgroundWorker();
                    this._worker.WorkerSupportsCancellation = true;
                    this._worker.WorkerReportsProgress = false;
                    this._worker.DoWork += new DoWorkEventHandler(this.PopulateFields_BackgroundThreadProc);
                    this._worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.PopulateFields_WorkCompleted);

                    this._worker.RunWorkerAsync(arguments);
                }
                // Cleared even when DataChannel is null; in that case the worker does nothing.
                this._fieldsDirty = false;
            }
        }
        /// <summary>
        /// The worker that currently owns the lists. It is assigned and cleared only inside
        /// lock(this).
        /// </summary>
        private BackgroundWorker _worker;

        /// <summary>
        /// Runs on a thread-pool thread. For each channel field with a recognised name, it queries
        /// values in the converted date range, sorts them, adds the field's "Any ..." label first
        /// and passes the list to BindValues through the box's Dispatcher. Fields with other names
        /// are skipped.
        /// </summary>
        private void PopulateFields_BackgroundThreadProc(object sender, DoWorkEventArgs e)
        {
            // Uses the sender rather than the _worker field, which by now may be null or a newer
            // worker. Polling the sender's own CancellationPending is what lets an abandoned load
            // stop.
            BackgroundWorker _worker = sender as BackgroundWorker;

            Object[] arguments = e.Argument as Object[];
            // An argument of any other shape ends the work without touching a combo box.
            if (arguments != null && arguments.Length == 3)
            {
                IDataChannel dataStream = arguments[0] as IDataChannel;
                // Dates are turned from the user's selected time format into GMT
                // before they are passed to GetValues. This happens before the null check on the
                // channel.
                DateTime startDateTime = ApplicationTimeFormat.ConvertTime(dataStream, (DateTime)arguments[1], ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);
                DateTime endDateTime = ApplicationTimeFormat.ConvertTime(dataStream, (DateTime)arguments[2], ApplicationTimeFormat.SelectedTimeFormat, ClientTimeFormat.GMT);

                if (dataStream != null)
                {
                    // One delegate is reused for every box.
                    DispatcherOperationCallback updateComboBox = new DispatcherOperationCallback(this.BindValues);

                    Array array;
                    string emptyString = String.Empty;
                    ComboBox[] comboBoxList = null;

                    foreach (IDataField field in dataStream.ChannelType.Fields)
                    {
                        comboBoxList = null;
                        emptyString = String.Empty;

                        // which combo box...
                        switch (field.Name)
                        {
                            // Range pairs get "Any amount" or "Any value", and the single filter
                            // boxes get "Any method" or "All items". Matching is exact, so "Unit
                            // cost" and "Item Desc" must be spelled the same as in the rest of the
                            // page.
                            case "Total Sale":
                                comboBoxList = new ComboBox[] { this._cmbMinTotalSale, this._cmbMaxTotalSale };
                                emptyString = "Any amount";
                                break;
                            case "Amount Tendered":
                                comboBoxList = new ComboBox[] { this._cmbMinAmountTendered, this._cmbMaxAmountTendered };
                                emptyString = "Any amount";
                                break;
                            case "Change Given":
                                comboBoxList = new ComboBox[] { this._cmbMinChangeGiven, this._cmbMaxChangeGiven };
                                emptyString = "Any amount";
                                break;
                            case "Items Ordered":
                                comboBoxList = new ComboBox[] { this._cmbMinItemsOrdered, this._cmbMaxItemsOrdered };
                                emptyString = "Any value";
                                break;
                            case "Unit cost":
                                comboBoxList = new ComboBox[] { this._cmbMinUnitCost, this._cmbMaxUnitCost };
                                emptyString = "Any amount";
                                break;
                            case "Payment Method":
                                comboBoxList = new ComboBox[] { this._cmbPaymentMethod };
                                emptyString = "Any method";
                                break;
                            case "Item Desc":
                                comboBoxList = new ComboBox[] { this._cmbItemDescription };
                                emptyString = "All items";
                                break;
                        }

                        if (comboBoxList != null)
                        {
                            foreach (ComboBox comboBox in comboBoxList)
                            {
                                try
                                {
                                    // Values are fetched separately for each box, so the min and
                                    // max boxes of a pair each make their own GetValues call with
                                    // identical arguments.
                                    array = field.GetValues(dataStream, startDateTime, endDateTime, 30);

                                    List<Object> values = new List<Object>(array.Length);
                                    foreach (Object value in array)
                                    {
                                        values.Add(value);
                                    }

                                    // sort the list...
                                    values.Sort();

                                    // The sort above uses the default comparer, which throws if
                                    // the values cannot be compared with each other; the catch
                                    // below then skips this box. The label goes first so it sits
                                    // at index 0. For example, values 9, 2, 5 become "Any amount",
                                    // 2, 5, 9, and the getters read index 0 as "no bound".
                                    ArrayList daList = new ArrayList(values.Count + 1);

                                    if (emptyString != String.Empty)
                                    {
                                        daList.Add(emptyString);
                                        daList.AddRange(values);
                                    }
                                    else
                                    {
                                        daList.AddRange(values);
                                    }

                                    // we're about to perform a UI operation, if cancelation is pending, don't bother
                                    // and skip right to the cancellation routine
                                    if (_worker.CancellationPending)
                                    {
                                        // Sets Cancel before returning so RunWorkerCompleted
                                        // reports the run as cancelled. The event tells any waiter
                                        // that this worker will make no further Invoke call.
                                        e.Cancel = true;

                                        // inform cancellation function that we've cleaned up
                                        _workerCancelComplete.Set();
                                        return;
                                    }

                                    // Only single-box lists pass their IDataField, which
                                    // BindValues stores in Tag. Range boxes receive null, which
                                    // keeps them out of the combo-box loop in GetCurrentEquation.
                                    if (comboBoxList.Length == 1)
                                    {
                                        // Invoke runs synchronously on the UI thread.
                                        comboBox.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, updateComboBox, new Object[] { field, comboBox, daList });
                                    }
                                    else
                                    {
                                        comboBox.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, updateComboBox, new Object[] { null, comboBox, daList });
                                    }
                                }
                                catch (Exception except)
                                {
                                    // A failure for one box, whether from GetValues, the sort or
                                    // Invoke, is discarded. The loop moves on to the next box and
                                    // leaves that box's previous list in place.
                                    except.ToString();
                                }
                            }
                        }

                        // just in case...
                        if (_worker.CancellationPending)
                        {
                            // Checked after every field as well, so cancellation also stops the
                            // loop across fields that have no combo boxes or whose boxes all
                            // failed.
                            e.Cancel = true;
                            _workerCancelComplete.Set();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke. It replaces the box's items with the
        /// new list, selects index 0, then writes back the text the box showed before, so a reload
        /// does not wipe what the user typed or chose. Returns null because
        /// DispatcherOperationCallback requires an object result.
        /// </summary>
        private object BindValues(object args)
        {
            Object[] arguments = args as Object[];
            if (arguments != null && arguments.Length == 3)
            {
                IDataField field = arguments[0] as IDataField;
                ComboBox cb = arguments[1] as ComboBox;
                IList values = arguments[2] as IList;

                if (cb != null && values != null)
                {
                    // Overwritten on every bind, so a range box's Tag is set back to null each
                    // time.
                    cb.Tag = field;

                    string currentText = cb.Text;

                    // this operation first clears the selected index and text box contents...
                    cb.ItemsSource = values;
                    cb.SelectedIndex = 0;

                    // ... so try to reassign it here...
                    cb.Text = currentText;
                }
            }

            return null;
        }

        /// <summary>
        /// Reached only by a worker whose handlers are still attached, meaning one that
        /// CancelFieldPopulation has not already abandoned. That call then detaches the worker and
        /// clears _worker, so the next PopulateFields starts with no worker.
        /// </summary>
        private void PopulateFields_WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.CancelFieldPopulation();
        }
    }
}
