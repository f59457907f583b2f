using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Equations;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Class EquationEditorFourButtonConditionStrip.
	/// </summary>
	public class EquationEditorFourButtonConditionStrip: EquationEditorGenericConditionStrip
	{

		//The minium spacing for each control in the strip
		private const int MIN_CONTROL_SPACING = 0;
	
		//a constant used to compute the height of the layout control panel
		private const int CONTROL_HEIGHT_FACTOR = 8;

		//members
		private EquationEditorButton m_LeftPredicateButton 	= null;
		/// <summary>
		/// The four buttons are created once in InitializeButtonStrip and are never null
		/// afterwards.
		/// </summary>
		private EquationEditorButton m_RightPredicateButton = null;
		private EquationEditorButton m_OperatorButton 			= null;
		private EquationEditorButton m_Cancel 						= null;
		private Color m_HighlightColor = EquationEditorButton.DefaultHighlightColor;
		private Color m_HighlightTextColor = EquationEditorButton.DefaultHightlightTextColor;
		private Color m_PressedColor = EquationEditorButton.DefaultPressedColor;
		private Color m_PressedTextColor = EquationEditorButton.DefaultPressedTextColor;
		private Color m_TextColor = EquationEditorButton.DefaultTextColor;
		/// <summary>
		/// Text of the last chosen left predicate, used to skip rebuilding the value control when
		/// the same field is picked again.
		/// </summary>
		private object m_LeftPredicateSelectedObjectHistory;
		/// <summary>
		/// Maps a PropertyCondition to an object[] of allowed right-hand values; null means no
		/// value controls are built.
		/// </summary>
		private Equations.Equation m_rightPredicateValues;
		/// <summary>
		/// Last size that passed the width check in SizeChanged, restored when a resize would
		/// squeeze the buttons.
		/// </summary>
		private Size m_SizeHistory;
		/// <summary>
		/// Created lazily by InitializeLogicalTuple and reused afterwards; only its Parent is
		/// replaced on later calls.
		/// </summary>
		private Equations.ICondition m_LogicCondTuple = null;
		/// <summary>
		/// Field list searched by name when the left predicate text changes; it must be set before
		/// that text changes or the loop fails on null.
		/// </summary>
		private Equations.PropertyCondition[] _props;

		//Components and members
		private System.ComponentModel.Container components;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public EquationEditorFourButtonConditionStrip() 
		{
			InitializeComponent();
			// Buttons are built after the base size is set so m_SizeHistory starts at 664 by 32.
			InitializeButtonStrip();
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		public EquationEditorFourButtonConditionStrip(
			IList ilLeftPredicateAttributes, int intDefaultLPAttribute, 
			IList ilOperatorAttributes, int intDefaultOpAttribute, 
			IList ilRightPredicateAttributes, int intDefaultRPAttribute
		) 
		{
			InitializeComponent();
			InitializeButtonStrip();
			// Attributes need the buttons to exist, so this must follow InitializeButtonStrip.
			SetButtonAttributes(ilLeftPredicateAttributes, intDefaultLPAttribute, ilOperatorAttributes, intDefaultOpAttribute, ilRightPredicateAttributes, intDefaultRPAttribute);
		}

		/// <summary>
		/// Turn off resources for garbage collection.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Grab focus when asked to create the control.
		/// </summary>
		protected override void OnCreateControl()
		{
			// Set focus to the left button...
			if (m_LeftPredicateButton != null)
				this.m_LeftPredicateButton.Focus();

			base.OnCreateControl ();
		}

		/// <summary>
		/// Disallow UICues from floating up to the parent.
		/// </summary>
		protected override void OnChangeUICues(UICuesEventArgs e)
		{
		}

		private void InitializeComponent()
		{
			this.Name = "EquationEditorFourButtonConditionStrip";
			this.Size = new System.Drawing.Size(664, 32);
			this.AutoScroll = false;
		}

		private void InitializeButtonStrip()
		{
			// A missing resource makes GetObject throw rather than return null, so the null checks
			// below do not guard against it.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager("EquationEditor.EquationEditorResources", this.GetType().Assembly);

			// Layout is suspended while the four buttons are added and tagged, then resumed once
			// at the end.
			this.SuspendLayout();

			// Left Predicate Button
			m_LeftPredicateButton = new EquationEditorButton();
			m_LeftPredicateButton.ButtonForm = eButtonForm.Dropdown;
			m_LeftPredicateButton.ClickControl = null;
			m_LeftPredicateButton.DefaultDropdownMenuItem = null;
			m_LeftPredicateButton.HottrackImage = null;
			m_LeftPredicateButton.Name = "eqStripLeftButton";
			m_LeftPredicateButton.NormalImage = null;
			m_LeftPredicateButton.OnlyShowBitmap = false;
			m_LeftPredicateButton.PressedImage = null;
			m_LeftPredicateButton.TabIndex = 0;
			m_LeftPredicateButton.Text = "Left Predicate";
			m_LeftPredicateButton.TextAlign = eTextAlign.Left;
			m_LeftPredicateButton.ToolTip = null;
			m_LeftPredicateButton.Font = this.Font;
			// Any button size change relays out the row and may widen the strip.
			m_LeftPredicateButton.SizeChanged += new System.EventHandler(EquationEditorButton_SizeChanged);
			// The left button has its own text handler so the operator list can follow the field
			// type.
			m_LeftPredicateButton.TextChanged += new System.EventHandler(m_LeftPredicateButton_TextChanged);


			//Operator Button
			m_OperatorButton = new EquationEditorButton();
			m_OperatorButton.ButtonForm = eButtonForm.Dropdown;
			m_OperatorButton.ClickControl = null;
			m_OperatorButton.DefaultDropdownMenuItem = null;
			m_OperatorButton.HottrackImage = null;
			m_OperatorButton.Name = "Operator";
			m_OperatorButton.NormalImage = null;
			m_OperatorButton.OnlyShowBitmap = false;
			m_OperatorButton.PressedImage = null;
			m_OperatorButton.TabIndex = 1;
			m_OperatorButton.Text = "Left Predicate";
			m_OperatorButton.TextAlign = eTextAlign.Left;
			m_OperatorButton.ToolTip = null;
			m_OperatorButton.Font = this.Font;
			m_OperatorButton.SizeChanged += new System.EventHandler(EquationEditorButton_SizeChanged);
			m_OperatorButton.TextChanged += new System.EventHandler(NodePart_TextChanged);
		
			//RightPredicate
			m_RightPredicateButton = new EquationEditorButton();
			m_RightPredicateButton.ButtonForm = eButtonForm.Rectangle;
			m_RightPredicateButton.ClickControl = null;
			m_RightPredicateButton.DefaultDropdownMenuItem = null;
			m_RightPredicateButton.HottrackImage = null;
			m_RightPredicateButton.Name = "Right Predicate";
			m_RightPredicateButton.NormalImage = null;
			m_RightPredicateButton.OnlyShowBitmap = false;
			m_RightPredicateButton.PressedImage = null;
			m_RightPredicateButton.TabIndex = 2;
			m_RightPredicateButton.Text = "Right Predicate";
			m_RightPredicateButton.TextAlign = eTextAlign.Left;
			m_RightPredicateButton.ToolTip = null;
			m_RightPredicateButton.Font = this.Font;
			m_RightPredicateButton.SizeChanged += new System.EventHandler(EquationEditorButton_SizeChanged);
			m_RightPredicateButton.TextChanged += new System.EventHandler(NodePart_TextChanged);

			//Cancel button
			m_Cancel = new EquationEditorButton();
			m_Cancel.ButtonForm = eButtonForm.Ellipse;
			m_Cancel.ClickControl = null;
			m_Cancel.BackColor = SystemColors.InactiveBorder;
			m_Cancel.HighlightColor = Color.Transparent;
			if (resources != null)
				m_Cancel.HottrackImage = ((Image)(resources.GetObject("CancelActiveImage")));
			m_Cancel.Name = "Cancel";
			if (resources != null)
				m_Cancel.NormalImage = ((Image)(resources.GetObject("CancelPassiveImage")));
			m_Cancel.OnlyShowBitmap = true;
			if (resources != null)
				m_Cancel.PressedImage = ((Image)(resources.GetObject("CancelActiveImage")));
			// Start size of 2 by 2; the real size comes from the button's own sizing.
			m_Cancel.Width = 2;
			m_Cancel.Height = 2;
			m_Cancel.TabIndex = 3;
			m_Cancel.Text = "";
			m_Cancel.ToolTip = null;
			// The cancel button shares the strip's SizeChanged handler, so resizing it also
			// re-anchors it at the right edge.
			m_Cancel.SizeChanged += new System.EventHandler(EquationEditorFourButtonConditionStrip_SizeChanged);
			m_Cancel.Click += new System.EventHandler(EquationEditorFourButtonConditionStrip_CancelClick);
			// The strip's SizeChanged keeps the cancel button on the right edge and restores the
			// last good size if too narrow.
			this.SizeChanged += new System.EventHandler(EquationEditorFourButtonConditionStrip_SizeChanged);

			//Add the buttons to the container
			AddControl (m_LeftPredicateButton);
			AddControl (m_OperatorButton);
			AddControl (m_RightPredicateButton);
			// Add order sets layout order: left field, operator, value, cancel.
			AddControl (m_Cancel);

			//Special tagging.
			ControlTagProperties	pCtrlTagLeftPredBtn = new ControlTagProperties();
			pCtrlTagLeftPredBtn.bPinToYLocation = false;
			pCtrlTagLeftPredBtn.bPinToXLocation = false;
			m_LeftPredicateButton.Tag = pCtrlTagLeftPredBtn;

			ControlTagProperties pCtrlTagOpBtn = new ControlTagProperties();
			pCtrlTagOpBtn.bPinToYLocation = false;
			pCtrlTagOpBtn.bPinToXLocation = false;
			m_OperatorButton.Tag = pCtrlTagOpBtn;
			
			ControlTagProperties pCtrlTagRightPredBtn = new ControlTagProperties();
			pCtrlTagRightPredBtn.bPinToYLocation = false;
			pCtrlTagRightPredBtn.bPinToXLocation = false;
			m_RightPredicateButton.Tag = pCtrlTagRightPredBtn;

			ControlTagProperties pCtrlTagCancelBtn = new ControlTagProperties();
			pCtrlTagCancelBtn.bPinToYLocation = false;
			// Cancel is pinned on x so layout keeps it where the SizeChanged handler put it at the
			// right edge.
			pCtrlTagCancelBtn.bPinToXLocation = true;
			m_Cancel.Tag = pCtrlTagCancelBtn;

			//change the history of size
			m_SizeHistory = new Size(this.Size.Width, this.Size.Height);

			this.ResumeLayout();
		}
		
		/// <summary>
		/// Builds the condition from the buttons the first time, then only re-parents it on later
		/// calls.
		/// </summary>
		private void InitializeLogicalTuple(Equations.ICondition lcParent)
		{
			// if the pointer has not yet been initialized create an LCT from the 
			// defaults, otherwise, keep the default from the specification
			if (m_LogicCondTuple == null) {
				try {
					// A default operator item that is not a LogicalOperator throws
					// InvalidCastException and falls back to And below.
					m_LogicCondTuple = new EquationEditorLogicalCondition(
						this.m_OperatorButton,
						(this.m_OperatorButton.DefaultDropdownMenuItem != null && 
						 (Equations.LogicalOperator) 
						 this.m_OperatorButton.DefaultDropdownMenuItem != null) ? 
						(Equations.LogicalOperator) 
						this.m_OperatorButton.DefaultDropdownMenuItem : Equations.LogicalOperator.And
					);
				}	catch (InvalidCastException)	{
					m_LogicCondTuple = new EquationEditorLogicalCondition(
						this.m_OperatorButton,
						Equations.LogicalOperator.And
					);
				}
				Equations.ICondition LeftPredicate = new EquationEditorPropertyCondition
				(
					this.m_LeftPredicateButton,
					null
				);
				// Left is a property condition and right is a leaf; operand order is left then
				// right.
				LeftPredicate.Parent = m_LogicCondTuple;
				
				Equations.ICondition rightPredicate = new Equations.LeafCondition(this.m_RightPredicateButton);
				rightPredicate.Parent = m_LogicCondTuple;
				
				m_LogicCondTuple.Operands.Add(LeftPredicate);
				m_LogicCondTuple.Operands.Add(rightPredicate);
			}
			

			//Always change the parent regardless.
			m_LogicCondTuple.Parent = lcParent;
		}

		/// <summary>
		/// Set up the buttons of the strip from a logical condition and take over its parent
		/// </summary>
		/// <param name="logicCond"></param>

		private void EquationEditorLogicalConditionFromText(Equations.LogicalCondition logicCond)
		{
			if (logicCond == null)
				throw new System.ArgumentNullException("logicCond", 
					"EquationEditorLogicalConditionFromText: Required argument is null!");

			// Needs at least two leaf operands; extra operands past the second are ignored.
			if (logicCond.Operands.Count < 2
					|| !(logicCond.Operands[0] is Equations.LeafCondition) 
					|| !(logicCond.Operands[1] is Equations.LeafCondition)
					)
				throw new System.ArgumentException(
					"EquationEditorLogicalConditionFromText: required argument does not " + 
					"contain the proper number of operands (2) or types (LeafCondition)!");

			// Menu text on each button is set from the operands before the tuple is built, so the
			// tuple reflects the restored selections.
			this.m_LeftPredicateButton.MenuFromText = logicCond.Operands[0];
			this.m_RightPredicateButton.MenuFromText = logicCond.Operands[1];
			this.m_OperatorButton.MenuFromText = logicCond;
		
			if (this.m_LeftPredicateButton.ButtonForm != eButtonForm.Rectangle)
			{
				this.m_RightPredicateButton.ClickControl = null;
				this.m_OperatorButton.ButtonForm = eButtonForm.Rectangle;
			}
	
			// Takes the parent of the given condition, but only the first call builds the tuple
			// from these buttons.
			InitializeLogicalTuple(logicCond.Parent);
		}

		/// <summary>
		/// Override the child class to include the cancel button
		/// </summary>
		protected override  void RecomputeLayout()
		{
			//call the inherited layout function
			base.RecomputeLayout();

			//size the right based on the values on the left.
			Point pnt = m_Cancel.Location;

			//resize the controls to fit the new space.
			int dim = pnt.X - m_RightPredicateButton.Location.X ;
			// The value button stretches to fill up to the cancel button; if cancel lies left of
			// it the width is left alone.
			if (dim > 0)
				m_RightPredicateButton.Width = m_Cancel.Location.X - m_RightPredicateButton.Location.X;
		}

		/// <summary>
		/// whenever a button changes size recompute the layout and widen the strip if needed.
		/// </summary>
		private void EquationEditorButton_SizeChanged(object sender, System.EventArgs e)
		{
			//change the layout
			RecomputeLayout();

			// Adds the cancel width on top of the extent, so the strip grows past the space the
			// buttons need.
			if (MaximumNoScrollExtent > this.Width)
				this.Width = MaximumNoScrollExtent + m_Cancel.Width;

		}


		/// <summary>
		/// Width must fit cancel, left and operator buttons plus the indent, e.g. 30 + 100 + 60 +
		/// 10 = 200; anything narrower snaps back to the last good size, which raises this handler
		/// again.
		/// </summary>
		private void EquationEditorFourButtonConditionStrip_SizeChanged(object sender, System.EventArgs e)
		{
			//store the size of this control in case it changes outside the range of legal readings in which case
			//reverse to last known good values
			if (this.Width - this.m_Cancel.Width >=
				this.m_LeftPredicateButton.Width + m_OperatorButton.Width + this.XOffset)
			{
				// Cancel is placed at the right edge and centred vertically before layout, which
				// keeps it there because it is pinned on x.
				this.m_Cancel.Location = new Point(this.Width - this.m_Cancel.Width, (this.Height - this.m_Cancel.Height) / 2);
				this.RecomputeLayout();
				// Only sizes that pass the check become the fallback.
				m_SizeHistory = new Size(this.Size.Width, this.Size.Height);
			}
			else
				this.Size = new Size (m_SizeHistory.Width, m_SizeHistory.Height);
		}

		private void EquationEditorFourButtonConditionStrip_CancelClick(object sender, System.EventArgs e)
		{
			//pass this event on if there are any subscribers.
			if (CancelClicked != null)
				CancelClicked(this, e);
		}

		/// <summary>
		/// Runs when the left drop-down closes and once from SetButtonAttributes; picking the same
		/// field again returns early by comparing text.
		/// </summary>
		private void EquationEditorButton_LeftPredicateButtonClick(object sender, System.EventArgs e)
		{
			//if the history of the right predicate control is the same as the current value don't do anything
			if (m_LeftPredicateSelectedObjectHistory != null && 
				m_LeftPredicateSelectedObjectHistory.ToString().CompareTo(this.m_LeftPredicateButton.SelectedPredicate.ToString()) == 0)
				return;

			//coerce the label from the left predicate button
			this.m_RightPredicateButton.Text = "Specify the " + m_LeftPredicateButton.Text;

			//store the history
			this.m_LeftPredicateSelectedObjectHistory = this.m_LeftPredicateButton.SelectedPredicate.ToString();

			//terminate if the right predicate values are null;
			if (m_rightPredicateValues == null)
				return;

			//get the control that reflects the selected left predicate
			Control referencedControl = null;
			// Value controls are only built for PropertyCondition selections; others leave the
			// current control in place.
			Equations.PropertyCondition pc = this.m_LeftPredicateButton.SelectedPredicate as Equations.PropertyCondition;
			if ( pc != null )
			{
				//look up the left predicate value in the hashtable containing predicate values	
				object[] aryRightPredVals = m_rightPredicateValues[pc] as object[];
				if (aryRightPredVals != null && aryRightPredVals.Length > 0)
				{
					// Builds an array type name from the field type, e.g. Int32 becomes
					// "System.Int32[]"; Type.GetType returns null for types outside the System
					// namespace.
					String rightPredicateValTypeName = "System." + pc.Property.Type.Name + "[]";
					System.Type rightPredicateValListType = Type.GetType(rightPredicateValTypeName);
					referencedControl = EquationPropertyToWindowsControl.ToControl(rightPredicateValListType); 
					if (referencedControl != null)
					{
						ComboBox cb = referencedControl as ComboBox;
					
						if (cb != null)
						{
							// Fills the combo with the allowed values and selects the first, which
							// needs at least one value (checked above).
							cb.Items.AddRange(aryRightPredVals);
							if (pc.Property.Type == Type.GetType("System.Collections.ArrayList"))
							{
								cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
							}
							cb.SelectedIndex = 0;
						}
					}
				}
				else
				{
					referencedControl = EquationPropertyToWindowsControl.ToControl(pc.Property.Type);
				}
			}

			// The old value control is removed and disposed before the new one is added, so only
			// one is ever shown.
			if ( referencedControl != null )
			{
				//remove the old right predicate click control if it still exists
				if ((m_RightPredicateButton.ClickControl != null)
					&& (this.Controls.Contains(m_RightPredicateButton.ClickControl)))
				{
					this.Controls.Remove(m_RightPredicateButton.ClickControl);
					m_RightPredicateButton.ClickControl.Dispose();
				}
			
				m_RightPredicateButton.ClickControl = referencedControl;
				this.Controls.Add(referencedControl);
			}
		}

		internal Equations.PropertyCondition[] PropertyCondtions
		{
			set {_props = value; }
		}

		private void NodePart_TextChanged(object sender, EventArgs e)
		{
			OnNodeChanged(e);
		}
			
		/// <summary>
		/// Rebuilds the operator list for the current field by running the text handler with null
		/// arguments.
		/// </summary>
		internal void hackOperatorList()
		{
			//fake out the text change to refresh the operators...
			m_LeftPredicateButton_TextChanged(null, null);
		}

		/// <summary>
		/// ok this is an ugly ass hack 
		/// basically what it does is if the user changes the criteria it checks for the matching property info
		/// from the _props collection and changes the operators according to the type
		/// </summary>
		private void m_LeftPredicateButton_TextChanged(object sender, EventArgs e)
		{
            System.Diagnostics.Trace.WriteLine("~~~~~~~~~~~~~~~~~~m_LeftPredicateButton_TextChanged" );
			string lrp = m_LeftPredicateButton.Text;
			Operator[] ops;
			// Matches the field by exact, case-sensitive name; the first match wins and no match
			// leaves the operator list unchanged.
			foreach (Equations.PropertyCondition pc in _props)
			{
				if (string.Compare(pc.Property.Name,lrp)==0)
				{
					ops = null;
					try
					{
                        Type type = pc.Property.Type;

                        // Numeric and date types get ordering operators; strings get Like instead;
                        // any other type gets both.
                        if (type.ToString().Equals("System.Decimal")
                            || type.ToString().Equals("System.DateTime")
                            || type.ToString().Equals("System.Int32")
                            || type.ToString().Equals("System.Double"))
                        {
                            ops = new Operator[6]{
                                                     LogicalOperator.Equal,
                                                     LogicalOperator.NotEqual,
                                                     LogicalOperator.GreaterThan,
                                                     LogicalOperator.GreaterThanOrEqual,
                                                     LogicalOperator.LessThan,
                                                     LogicalOperator.LessThanOrEqual };
                        }
                        else if (type.ToString().Equals("System.String"))
                        {
                            ops = new Operator[3]{
                                                     LogicalOperator.Equal,
                                                     LogicalOperator.NotEqual,
                                                     LogicalOperator.Like};
                        }
                        else
                        {
                            ops = new Operator[7]{
                                                     LogicalOperator.Equal,
                                                     LogicalOperator.NotEqual,
                                                     LogicalOperator.GreaterThan,
                                                     LogicalOperator.GreaterThanOrEqual,
                                                     LogicalOperator.LessThan,
                                                     LogicalOperator.LessThanOrEqual ,
                                                     LogicalOperator.Like
                                                 };
                        }
						// Errors while setting operators are traced and swallowed, so the button
						// keeps its previous list.
						m_OperatorButton.DropdownMenuItems = ops;
						Trace.WriteLine("# of ops is now: " + ops.Length);
					}
					catch( Exception ex )
					{
						Trace.WriteLine(ex);
						Trace.WriteLine(ex.StackTrace);
					}
					break;
				}
			}
			//notify any subscriber of a node change
			OnNodeChanged(e);
		}

		/// <summary>
		/// Extend the OnBackColorChanged Event so as to apply the backcolor to the
		/// internal buttons.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{

			// Base already copies the back colour to every child, buttons included.
			base.OnBackColorChanged (e);
		}

		/// <summary>
		/// Set the text for each applicable button
		/// </summary>
		public void SetButtonText(EquationEditorFourButtonConditionStrip fbs)
		{
			// Copies text from another strip; a null strip does nothing.
			if (fbs != null)
			{
				this.m_LeftPredicateButton.MenuFromText = fbs.m_LeftPredicateButton.Text;
				this.m_OperatorButton.MenuFromText = fbs.m_OperatorButton.Text;
				this.m_RightPredicateButton.Text = fbs.m_RightPredicateButton.Text;
			}
		}

		/// <summary>
		/// Set the dropdown menu attributes of each button
		/// </summary>
		public void SetButtonAttributes (IList ilLeftPredicateAttributes, int intDefaultLPAttribute, IList ilOperatorAttributes, int intDefaultOpAttribute, Equation htRightPredicateValues)
		{

			// set the right predicate values
			m_rightPredicateValues = htRightPredicateValues;

			//route to the main function
			this.SetButtonAttributes (ilLeftPredicateAttributes, intDefaultLPAttribute, 
				ilOperatorAttributes, intDefaultOpAttribute, null, 0);

			//set the logical condition
			InitializeLogicalTuple(null);
		}


		/// <summary>
		/// Set the dropdown menu attributes of each button for each button
		/// </summary>
		public void SetButtonAttributes (IList ilLeftPredicateAttributes, int intDefaultLPAttribute, IList ilOperatorAttributes, int intDefaultOpAttribute, IList ilRightPredicateAttributes, int intDefaultRPAttribute)
		{
			//left
			if (m_LeftPredicateButton != null)
			{
				this.m_LeftPredicateButton.DropdownMenuItems = ilLeftPredicateAttributes;
				if (ilLeftPredicateAttributes != null && intDefaultLPAttribute >= 0 && intDefaultLPAttribute < ilLeftPredicateAttributes.Count)
				{
					this.m_LeftPredicateButton.DefaultDropdownMenuItem = ilLeftPredicateAttributes[intDefaultLPAttribute];
				}

				// Each call adds another handler, so calling this more than once runs the click
				// logic several times per close.
				m_LeftPredicateButton.DropdownMenuClosed += new System.EventHandler(EquationEditorButton_LeftPredicateButtonClick);
			}
		
			if (m_OperatorButton != null)
			{
				this.m_OperatorButton.DropdownMenuItems = ilOperatorAttributes;
				if (ilOperatorAttributes != null && intDefaultOpAttribute >= 0 && intDefaultOpAttribute < ilOperatorAttributes.Count)
				{
					this.m_OperatorButton.DefaultDropdownMenuItem = ilOperatorAttributes[intDefaultOpAttribute];
				}
			}
			if (m_RightPredicateButton != null)
			{
				this.m_RightPredicateButton.DropdownMenuItems = ilRightPredicateAttributes;
				if (ilRightPredicateAttributes != null && intDefaultRPAttribute >= 0 && intDefaultRPAttribute < ilRightPredicateAttributes.Count)
				{
					this.m_RightPredicateButton.DefaultDropdownMenuItem = ilRightPredicateAttributes[intDefaultRPAttribute];
				}
			}

			//recompute the layout of the control
			RecomputeLayout();

			//trigger the left predicate button clicked event so the right predicate is set correctly 
			//in case the end-user saves immediately after creating a new condition strip.
			EquationEditorButton_LeftPredicateButtonClick (m_LeftPredicateButton, null);
		}

		/// <summary>
		/// can the size of the control be changed?
		/// </summary>
		public bool CanResize (Size sz)
		{
			// Refuses widths under half the last good width, e.g. under 332 when it was 664.
			if (sz.Width < this.m_SizeHistory.Width / 2)
				return false;

			return true;
		}

		/// <summary>
		/// Enumerate each of the buttons on the control to build a string that contains the text of the
		/// Left Predicate, Operator, and Right Predicate buttons, separated by spaces.
		/// </summary>
		public override string ToString()
		{
			// Unlike the base class, this includes hidden buttons and has no leading space.
			return m_LeftPredicateButton.Text + " " + m_OperatorButton.Text + " " + m_RightPredicateButton.Text;
		}

		#region accessor

		/// <summary>
		/// Color of button when activated by mouse
		/// </summary>
		[Category("Appearance"),
		Description("The \"mouse over\" color of the button")]
		public Color HighlightColor
		{
			get { return m_HighlightColor; }
			set 
			{
				m_HighlightColor = value;
				m_LeftPredicateButton.HighlightColor = m_HighlightColor;
				m_RightPredicateButton.HighlightColor = m_HighlightColor;
				m_OperatorButton.HighlightColor = m_HighlightColor;
				m_Cancel.HighlightColor = m_HighlightColor;
			}
		}

		/// <summary>
		/// Color of text when button is in mouse over state
		/// </summary>
		[Category("Appearance"),
		Description("The \"mouse over\" color of the button text")]
		public Color HighlightTextColor
		{
			get { return m_HighlightTextColor; }
			set 
			{
				m_HighlightTextColor = value;
				m_LeftPredicateButton.HighlightTextColor = m_HighlightTextColor;
				m_RightPredicateButton.HighlightTextColor = m_HighlightTextColor;
				m_OperatorButton.HighlightTextColor = m_HighlightTextColor;
				m_Cancel.HighlightTextColor = m_HighlightTextColor;
			}
		}

		/// <summary>
		/// Color of Background color or solid color brush when pressed
		/// </summary>
		[Category("Appearance"),
		Description("The background color of the button when pressed")]
		public Color PressedColor
		{
			get { return m_PressedColor; }
			set 
			{
				m_PressedColor = value;
				m_LeftPredicateButton.PressedColor = m_PressedColor;
				m_RightPredicateButton.PressedColor = m_PressedColor;
				m_OperatorButton.PressedColor = m_PressedColor;
				m_Cancel.PressedColor = m_PressedColor;
			}
		}

		/// <summary>
		/// Color of text when button is pressed
		/// </summary>
		[Category("Appearance"),
		Description("The text color of the button when pressed")]
		public Color PressedTextColor
		{
			get { return m_PressedTextColor; }
			set 
			{
				m_PressedTextColor = value;
				m_LeftPredicateButton.PressedTextColor = m_PressedTextColor;
				m_RightPredicateButton.PressedTextColor = m_PressedTextColor;
				m_OperatorButton.PressedTextColor = m_PressedTextColor;
				m_Cancel.PressedTextColor = m_PressedTextColor;
			}
		}

		/// <summary>
		/// Color of the text on the control
		/// </summary>
		[Category("Appearance"),
		Description("The color of the text on the control")]
		public Color TextColor
		{
			get { return m_TextColor; }
			set 
			{
				m_TextColor = value;
				m_LeftPredicateButton.TextColor = m_TextColor;
				m_RightPredicateButton.TextColor = m_TextColor;
				m_OperatorButton.TextColor = m_TextColor;
				m_Cancel.TextColor = m_TextColor;
			}
		}

		/// <summary>
		/// return the left predicate as represented by the menu item selected
		/// </summary>
		[Browsable(false)]
		public object SelectedLeftPredicate
		{		
			get { return this.m_LeftPredicateButton.SelectedPredicate; }
		}

		/// <summary>
		/// return the right predicate as represented by the menu item selected
		/// </summary>
		[Browsable(false)]
		public object SelectedRightPredicate
		{		
			get { return this.m_RightPredicateButton.SelectedPredicate; }
		}

		/// <summary>
		/// return the operator as represented by the menu item selected
		/// </summary>
		[Browsable(false)]
		public object SelectedOperator
		{		
			get { return this.m_OperatorButton.SelectedPredicate; }
		}

		/// <summary>
		/// retrieve the logical condition tuple 
		/// </summary>
		[Browsable(false)]
		public Equations.ICondition LogicalConditionTuple
		{		
			get { return m_LogicCondTuple; }

			set {
				if (value == null)
					return;

				// Values that are not LogicalCondition become null and throw
				// ArgumentNullException.
				EquationEditorLogicalConditionFromText(value as LogicalCondition);
			}
		}

		/// <summary>
		/// Compute the maximum non-scrolling->x-axis extent (width) of the button strip.
		/// </summary>
		[Browsable(false)]
		public override int MaximumNoScrollExtent
		{		
			get {
				int maxNonScrollExt;
				// Measures the value text instead of using the value button's width, since that
				// button stretches to fill the row.
				using (Graphics g = this.CreateGraphics())
				{
					// The 20 pixels are fixed padding; the cancel width is not included here.
					maxNonScrollExt = XOffset + this.m_LeftPredicateButton.Width +
											this.m_OperatorButton.Width +
											((int) Math.Ceiling(g.MeasureString(this.m_RightPredicateButton.Text, this.Font).Width))
											+ 20;
				}
				return maxNonScrollExt;
			}
		}

		#endregion

		/// <summary>
		/// Notification slot to indicate to subscribers that the "Cancel" button has
		/// been pressed.
		/// </summary>
		public event EventHandler CancelClicked;
	}
}
