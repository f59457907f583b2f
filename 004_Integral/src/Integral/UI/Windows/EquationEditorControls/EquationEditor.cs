/*
 * Turns an Equation's condition tree into a vertical stack of strip controls that the user can
 * extend or trim, and keeps the tree in step with every edit. The root is an OR LogicalCondition
 * whose operands are AND groups, and each group's operands are comparisons. Each comparison is
 * shown on a strip holding a left-margin label and a four-button condition strip. Each group ends
 * with an add-filter strip whose button appends to that group and whose dropdown can also start a
 * new OR group. Each strip's UserData links it to its tree node: the AND group for an add-filter
 * strip, the comparison for a condition strip. EquationSet rebuilds all strips from the tree,
 * while AddCondition and the cancel handler insert or remove one strip and its node;
 * AdjustControlCollection then restacks strips by their index in Controls with alternating colors,
 * ComputeSizeChanges decides whether to scroll, and EquationChanged reports each change.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using Equations;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// A graphical tool to build an Equation
	/// </summary>
	[Designer(typeof(EquationEditorDesigner))]
	public class EquationEditor : System.Windows.Forms.UserControl, IEquationEditor
	{
		#region Constants
		/// <summary>
		/// Left-margin captions: the AND caption labels the very first condition strip, and the OR
		/// caption labels the first strip of each later group; add-filter strips size their hidden
		/// label to the longer of the two.
		/// </summary>
		const String LeftMarginANDstring = "Where:";
		const String LeftMarginORstring ="Also include other items where:";
		#endregion

		#region Private Members
		private System.Drawing.Color m_HighlightColor = EquationEditorButton.DefaultHighlightColor;
		private System.Drawing.Color m_HighlightTextColor = EquationEditorButton.DefaultHightlightTextColor;
		private System.Drawing.Color m_PressedColor = EquationEditorButton.DefaultPressedColor;
		private System.Drawing.Color m_PressedTextColor = EquationEditorButton.DefaultPressedTextColor;
		private System.Drawing.Color m_TextColor = EquationEditorButton.DefaultTextColor;
		private System.Drawing.Color m_AltColorOne = Color.White;
		private System.Drawing.Color m_AltColorTwo = Color.Gainsboro;
		/// <summary>
		/// Colors cycled over condition strips by AdjustControlCollection; it starts as the two
		/// colors above and is replaced wholesale through StripColors.
		/// </summary>
		private ArrayList m_AltColorArray;
		/// <summary>
		/// Running counter appended to every child control name so names stay distinct; only Clear
		/// resets it to zero.
		/// </summary>
		private int m_totComponentCount;
		private System.Drawing.Point m_startingLocation = new Point (0,0);
		private IList m_Operators = null;
		private Operator m_DefaultOperator = null;
		/// <summary>
		/// The tree being edited; EquationSet replaces a null value with a new internally created
		/// Equation, flagged by m_bInternalEquation so Clear does not report its removal.
		/// </summary>
		private Equation m_Equation = null;
		/// <summary>
		/// Set while EquationSet rebuilds; the add, remove and dropdown handlers check it before
		/// raising EquationChanged, but FireEquationChanged itself does not.
		/// </summary>
		private bool m_bDisableEquationEvents = false;
		private bool m_bInternalEquation = false;
		private System.Drawing.Size m_minSize;
		private bool m_bShowFocusCues = false;
		#endregion
	
		System.ComponentModel.Container components = null;
		#region Construction + Wndows Form Designer
		public EquationEditor() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Size changes drive both the first build of the strips (EquationSet when nothing is
			// shown yet) and later width and scroll adjustments.
			this.SizeChanged += new EventHandler(EquationEditor_SizeChanged);
			m_minSize = new Size(this.Width, this.Height);
			// create arraylist
			m_AltColorArray = new ArrayList();
			// Order matters: AdjustControlCollection cycles through this list by index, so with
			// these defaults condition strips alternate White, Gainsboro, White and so on.
			m_AltColorArray.Add(m_AltColorOne);
			m_AltColorArray.Add(m_AltColorTwo);
		}

		#region Component Designer generated code
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			// 
			// EquationEditor
			// 
			this.SuspendLayout();
			this.Name = "EquationEditor";
			this.Size = new Size(840, 432);
			this.ResumeLayout(false);

		}

		#endregion
		#endregion

		#region Helper Functions
		private EquationEditorGenericConditionStrip AddNewAddFilterStrip(int XOffset)
		{
			return AddNewAddFilterStrip(XOffset, Width);
		}
		
		/// <summary>
		/// Builds, but does not add to Controls, a strip that ends a group: a hidden margin label,
		/// an Add Filter button that appends an AND condition, and a dropdown buddy offering AND or
		/// OR. Callers place it and assign its UserData; XOffset shifts its contents right.
		/// </summary>
		private EquationEditorGenericConditionStrip AddNewAddFilterStrip(int XOffset, int width)
		{
			SuspendLayout();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(
				"EquationEditor.EquationEditorResources", this.GetType().Assembly);

			String compName = "AddFilterStrip";
			// Each created control takes the next counter value, so one call consumes four
			// numbers.
			EquationEditorGenericConditionStrip genStrip = AddNewGenericStrip(compName + m_totComponentCount++, width);

			EquationEditorButton addFilterButton = new EquationEditorButton();
			addFilterButton.BackColor = genStrip.BackColor;
			addFilterButton.ButtonForm = eButtonForm.Rectangle;
			addFilterButton.ClickControl = null;
			addFilterButton.DefaultDropdownMenuItem = null;
			addFilterButton.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((Byte) (0)));
			addFilterButton.HottrackImage = null;
			addFilterButton.Name = "AddFilterButton" + m_totComponentCount++;
			if(resources != null)
			{
				addFilterButton.NormalImage = (Image)resources.GetObject ("AddFilterImage");
			}
			addFilterButton.OnlyShowBitmap = false;
			addFilterButton.PressedImage = null;
			addFilterButton.TabStop = true;
			addFilterButton.Text = "Add Filter";
			addFilterButton.TextAlign = eTextAlign.Right;
			addFilterButton.ToolTip = null;
			addFilterButton.UpdateDropdownButtonText = false;
			addFilterButton.HighlightColor = m_HighlightColor;
			addFilterButton.HighlightTextColor = m_HighlightTextColor;
			addFilterButton.PressedColor = m_PressedColor;
			addFilterButton.PressedTextColor = m_PressedTextColor;
			addFilterButton.TextColor = m_TextColor;


			EquationEditorButton addFilterBuddyButton = new EquationEditorButton();
			addFilterBuddyButton.BackColor = genStrip.BackColor;
			addFilterBuddyButton.ButtonForm = eButtonForm.Dropdown;
			addFilterBuddyButton.ClickControl = null;
			addFilterBuddyButton.DefaultDropdownMenuItem = null;
			addFilterBuddyButton.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((Byte) (0)));
			addFilterBuddyButton.HottrackImage = null;
			addFilterBuddyButton.Name = "AddFilterBuddyButton" + m_totComponentCount++;
			addFilterBuddyButton.NormalImage = null;
			addFilterBuddyButton.OnlyShowBitmap = false;
			addFilterBuddyButton.PressedImage = null;
			addFilterBuddyButton.TabStop = true;
			addFilterBuddyButton.Text = "";
			addFilterBuddyButton.TextAlign = eTextAlign.Middle;
			addFilterBuddyButton.ToolTip = null;
			addFilterBuddyButton.UpdateDropdownButtonText = false;
			addFilterBuddyButton.HighlightColor = m_HighlightColor;
			addFilterBuddyButton.HighlightTextColor = m_HighlightTextColor;
			addFilterBuddyButton.PressedColor = m_PressedColor;
			addFilterBuddyButton.PressedTextColor = m_PressedTextColor;
			addFilterBuddyButton.TextColor = m_TextColor;

			// The dropdown handler picks the action by searching the chosen item's text for OR or
			// AND, so each caption must keep exactly one of those words; the first caption also
			// serves as the default item.
			String[] itemsAND = new string [] {"Add Filter (AND)","Also include other items filter (OR)"};
			addFilterBuddyButton.DropdownMenuItems =itemsAND;			
			addFilterBuddyButton.DefaultDropdownMenuItem = itemsAND[0];

			addFilterBuddyButton.DropdownMenuClosed +=new EventHandler(AddFilterButton_DropdownMenuClosed);
			addFilterBuddyButton.UpdateMenuUi+=new UpdateMenuUiEventHandler(EquationEditor_AddFilterUpdateUi);
			addFilterButton.Click +=new EventHandler(EquationEditor_AddFilterClick);
			addFilterButton.BuddyButton = addFilterBuddyButton;
			addFilterBuddyButton.BuddyButton = addFilterButton;
			addFilterButton.BuddyButtonAlign = eBuddyButtonAlign.Right;

			// Sized for the longer caption and hidden. The removal handler recognises an
			// add-filter strip by the AddFilter name of its second child, so the label must be
			// added first and the button second.
			Control label = GetLeftMarginControl("AddFilterLabel" + m_totComponentCount++, LeftMarginORstring.Length > LeftMarginANDstring.Length ? LeftMarginORstring : LeftMarginANDstring, 0);
			if(label != null)
			{
				label.Visible = false;
			}
		
			genStrip.AddControl(label);
			genStrip.AddControl (addFilterButton);
			genStrip.AddControl (addFilterBuddyButton);
			genStrip.XOffset = XOffset;
			genStrip.UpdateLayout();
			
			ResumeLayout();
			return genStrip;
		}
		/// <summary>
		/// Returns a bottom-left aligned label sized to its text as measured with this control's
		/// font, rounded up, plus indent pixels of extra width; for example a measured width of
		/// 41.2 with indent 0 gives 42.
		/// </summary>
		private Control GetLeftMarginControl(String name, String text, int indent)
		{
			Label leftMargin = new Label ();
			leftMargin.Name = name;
			leftMargin.Text = text;
			using (Graphics g = CreateGraphics())
			{
				SizeF SzF = g.MeasureString (leftMargin.Text, Font);
				leftMargin.Width = (int) Math.Ceiling(SzF.Width) + indent;
				leftMargin.Height = (int) Math.Ceiling(SzF.Height);
			}
			leftMargin.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			return leftMargin;
		}
		/// <summary>
		/// Overwrites a strip's margin label (its first child) with another strip's label size and
		/// text, moves its contents by xOffset and, when bStartLocation is set, moves it to the
		/// starting Y. It then relayouts the strip.
		/// </summary>
		private void AdjustStripDimentions(EquationEditorGenericConditionStrip gs, System.Drawing.Size sz, String text, int xOffset, bool bStartLocation)
		{
			gs.Controls[0].Size = sz;
			gs.Controls[0].Text = text;
			gs.XOffset = xOffset;
			if(bStartLocation)
			{
				gs.Location = new Point(gs.Location.X, m_startingLocation.Y);
			}
			gs.UpdateLayout();
		}
		/// <summary>
		/// Snapshots the children before clearing, so the disposals never iterate a collection that
		/// is changing; the strips are detached first and then disposed.
		/// </summary>
		private void ClearAndDisposeStrips()
		{
			Control[] oldStrips = new Control[Controls.Count];
			Controls.CopyTo(oldStrips, 0);
			Controls.Clear();
			foreach (Control oldStrip in oldStrips)
				oldStrip.Dispose();
		}
		#endregion
		
		#region Event Handlers
		/// <summary>
		/// Before the add-filter dropdown opens, disables the OR item while the editor holds a
		/// single strip, which is the state with no conditions yet, so the first condition cannot
		/// open a second group.
		/// </summary>
		private void EquationEditor_AddFilterUpdateUi(object sender, UpdateMenuUiEventArgs e)
		{
			if(e.MenuItems == null)
				return;
			foreach(MenuItem menuItem in e.MenuItems)
			{
				if(menuItem != null && menuItem.Text.IndexOf("OR") != -1)
				{
					Control ctrl = sender as Control;
					if(ctrl != null)
					{
						EquationEditorGenericConditionStrip parentStrip = ctrl.Parent as EquationEditorGenericConditionStrip;
						if(parentStrip != null)
						{
							if(Controls.Count == 1)
							{
								menuItem.Enabled = false;
							}
							else
							{
								menuItem.Enabled = true;
							}
						}
					}
				}
			}
		}

		#region Fourbutton
		//Triggered on the FourButtonControl Cancel click event
		private void EquationEditor_FourButtonStripClosing(object sender, System.EventArgs e)
		{
			// Removes the condition strip whose cancel was clicked, together with its comparison
			// node. When that leaves its group empty, it also removes the group's add-filter strip
			// and prunes the empty AND node from the root. The surviving strip below inherits the
			// removed strip's margin label so the caption is kept, then strips are restacked, the
			// change is reported and the scroll position is restored.
			lock (this)
			{
				// AutoScrollPosition reads back negative offsets; it is saved here and negated
				// when restored at the end, because the setter expects positive values.
				System.Drawing.Point scrollOffset = AutoScrollPosition;
				ICondition topLogicalUserData = null;
				Control ctrl = sender as Control;
				if (ctrl == null) 
					return;

				EquationEditorGenericConditionStrip parentStrip = ctrl.Parent as EquationEditorGenericConditionStrip;
				if (parentStrip == null)
					return;
				
				int indexOfParentStrip = Controls.IndexOf(parentStrip);
				if (indexOfParentStrip == -1)
					return;
				
				Controls.Remove(parentStrip);
				// When the top strip goes, the strip moving into first place is pinned to the
				// starting Y, because AdjustControlCollection only repositions strips after its
				// start index.
				if (indexOfParentStrip == 0)
					Controls[0].Location = new Point (Controls[0].Location.X, m_startingLocation.Y);
				// After the removal, this index names the strip that sat directly below the
				// removed one, not the one above it.
				EquationEditorGenericConditionStrip prevStrip = Controls[indexOfParentStrip] as EquationEditorGenericConditionStrip;
				if (prevStrip != null)
				{
					// A second child not named AddFilter means the strip below is another
					// condition in the same group. It takes over the removed strip's label
					// visibility, size, text and XOffset, so a shown caption survives the removal.
					if (prevStrip.Controls[1].Name.LastIndexOf("AddFilter") == -1)
					{
						//Case when you just want to remove a button (button to the right or left of than the current one)
						//In this case we take the values returned by the first button and replace the first button strip
						if (prevStrip.Controls.Count > 0 && parentStrip.Controls.Count > 0)
						{
							prevStrip.Controls[0].Visible = parentStrip.Controls[0].Visible;
							AdjustStripDimentions(prevStrip, 
								new Size(parentStrip.Controls[0].Width, parentStrip.Controls[0].Height), 
								parentStrip.Controls[0].Text, parentStrip.XOffset, false);
						}
					}
					else
					{	
						//Case when you are removing an add strip that holds more than one control!
						//this means you must have a new Locical ternary node and you must remove it
						//get rid of the add filter strip (prevStrip), remove it and reset the 
						//other strip that potentially hold multiple conditions

						bool removeAddStrip = false;
						// The strip below is the group's add-filter strip. If the strip above is
						// also an add-filter strip, the removed condition was the only one in its
						// group, so the group's add-filter strip must go as well.
						if (indexOfParentStrip != 0)
						{
							EquationEditorGenericConditionStrip preParentStrip = Controls[indexOfParentStrip-1] as EquationEditorGenericConditionStrip;
							if (preParentStrip != null && preParentStrip.Controls.Count > 1 
								&& preParentStrip.Controls[1].Name.LastIndexOf("AddFilter") != -1)
								removeAddStrip = true;
						}
						else if (indexOfParentStrip == 0 && Controls.Count > 1)
						{
							//The [prev]Strip is really the next strip - it has already been set
							removeAddStrip = true;
							// This is the sole condition of the first group being removed. The
							// next group's first strip is promoted to the top with the removed
							// strip's label, and its XOffset changes by the label width difference
							// so its four-button strip stays in the same column; e.g. XOffset 0,
							// own label 200 and removed label 50 give 150, clamped at 0.
							int offset = ((EquationEditorGenericConditionStrip )Controls[1]).XOffset;
							offset += ((EquationEditorGenericConditionStrip )Controls[1]).Controls[0].Width; 
							offset-= parentStrip.Controls[0].Width;
							AdjustStripDimentions((EquationEditorGenericConditionStrip )Controls[1], 
								new Size(parentStrip.Controls[0].Width, parentStrip.Controls[0].Height), 
								parentStrip.Controls[0].Text, 
								offset > 0 ? offset : 0, true);
						}
						// The add-filter strip's UserData is its AND group. That group's parent,
						// the root, is kept so AdjustTreeLevel can drop the now empty group.
						if (removeAddStrip)
						{
							Controls.Remove(prevStrip);
							//This is done to demote the child node to the parent level
							ICondition removedLogicalUserData = prevStrip.UserData as LogicalCondition;
							topLogicalUserData = removedLogicalUserData.Parent;
							prevStrip.Dispose();
						}
					}
				}
				// Restacking starts one strip above the removal point, so every strip below is
				// moved up and recolored.
				AdjustControlCollection(indexOfParentStrip > 0 ? indexOfParentStrip - 1 : 0);
				// Detaching the comparison first is what leaves its AND group empty, which
				// AdjustTreeLevel then prunes; a null topLogicalUserData skips pruning.
				RemoveEquationLeafNode(parentStrip.UserData as ICondition);
				AdjustTreeLevel(topLogicalUserData);
				parentStrip.Dispose();
				if (!m_bDisableEquationEvents)
				{
					EquationEditor.EquationChangedEventArgs ea = new EquationEditor.EquationChangedEventArgs(EquationEditor.EquationChangedEventArgs.EquationChangeAction.NodeRemoved);
					FireEquationChanged(ea);
				}

				// Fewer strips may now fit without scrolling, which turns AutoScroll off and
				// widens the strips to the control.
				ComputeSizeChanges();
				if (AutoScroll == true)
				{
					System.Drawing.Point newPosition = new Point(-1 * scrollOffset.X, -1 * scrollOffset.Y);
					AutoScrollPosition = newPosition;
				}
			}
		}
		#endregion

		/// <summary>
		/// With no strips and no scrolling, a resize performs the initial build; otherwise it only
		/// recomputes the scroll state and strip widths.
		/// </summary>
		private void EquationEditor_SizeChanged(object sender, System.EventArgs e)
		{
			//if there is no control then it is ok to resize entire control
			if (Controls.Count == 0 && AutoScroll == false)
			{
				EquationSet();
				return;
			}
			//if re-size is due to add/remove node then the entire
			//control is cleared and reset - so be sure not to have
			//controls in the Controls colleciton!
			if (Controls.Count > 0)
			{
				ComputeSizeChanges();
			}
		}

		/// <summary>
		/// Scrolling is needed when the widest strip's MaximumNoScrollExtent exceeds the control
		/// width, or when the summed strip heights exceed its height. For example, a width of 840
		/// against an extent of 900 turns AutoScroll on and leaves widths alone; when everything
		/// fits, every strip is stretched to the control width.
		/// </summary>
		private void ComputeSizeChanges()
		{
			int maxNoScrollExtent = 0;
			int totalHeight = 0;
			foreach (Control ctrl in Controls)
			{
				if (ctrl != null)
				{
					EquationEditorGenericConditionStrip strip = ctrl as EquationEditorGenericConditionStrip;
					if (strip != null)
					{
						maxNoScrollExtent = Math.Max(strip.MaximumNoScrollExtent, maxNoScrollExtent);
						totalHeight += ctrl.Height;
					}
				}
			}
			if (Width < maxNoScrollExtent || Height < totalHeight)
			{
				AutoScroll = true;
			}
			else
			{
				AutoScroll = false;
				foreach (Control ctrl in Controls)
				{
					ResizeStrip(ctrl, Width);
				}
			}
		}
		/// <summary>
		/// When one strip reports a new no-scroll extent, every other strip is resized to that
		/// strip's current width before the scroll state is recomputed.
		/// </summary>
		private void EquationEditor_MaxNoScrollExtentChanged (object sender, System.EventArgs e)
		{
			if (sender == null || !(sender is Control))
				return;
			Control eventCtrl = (Control) sender;
			foreach (Control ctrl in Controls)
			{
				if (ctrl != null && !Object.ReferenceEquals(eventCtrl, ctrl))
				{
					ResizeStrip(ctrl, eventCtrl.Width);
				}
			}
			ComputeSizeChanges();
		}
		/// <summary>
		/// Sets the strip width and, when the strip's second child is a four-button strip, fills
		/// the rest of the row with it: e.g. width 840, label 60 and XOffset 20 leave 760. A
		/// non-positive remainder leaves the four-button width unchanged.
		/// </summary>
		private void ResizeStrip (Control ctrl, int newWidth)
		{
			if (ctrl == null)
				return;
			ctrl.Size = new Size (newWidth, ctrl.Height);
			EquationEditorGenericConditionStrip strip = ctrl as EquationEditorGenericConditionStrip;
			if (strip == null)
				return;
			if (strip.Controls.Count > 1)
			{
				EquationEditorFourButtonConditionStrip fb = strip.Controls[1] as EquationEditorFourButtonConditionStrip;
				if (fb != null)
				{
					int width =  newWidth - strip.Controls[0].Size.Width - strip.XOffset;
					if (width > 0)
					{
						fb.Size = new Size (width, fb.Size.Height);
					}
				}
			}
		}
		//Triggered only after an EquationEditorFourButtonControl has been initilaized!
		private void EquationEditor_AddFilterClick(object sender, System.EventArgs e)
		{
			// The Add Filter button sits in an add-filter strip whose UserData is an AND group, so
			// the new condition joins that group. NodeAdded is raised whatever the sender is.
			EquationEditorButton addFilterButton = sender as EquationEditorButton;
			if(addFilterButton != null)
			{	
				EquationEditorGenericConditionStrip addFilterStrip = 
					addFilterButton.Parent as EquationEditorGenericConditionStrip;			
				AddANDCondition(addFilterStrip);
			}
			if (!m_bDisableEquationEvents)
			{
				EquationEditor.EquationChangedEventArgs ea = new EquationEditor.EquationChangedEventArgs(EquationEditor.EquationChangedEventArgs.EquationChangeAction.NodeAdded);
				FireEquationChanged(ea);
			}
		}
		/// <summary>
		/// Runs when the buddy dropdown closes; the caption of the chosen item decides whether a
		/// new OR group or another AND condition is added. Both tests run, and the current captions
		/// each contain only one of the words.
		/// </summary>
		private void AddFilterButton_DropdownMenuClosed(object sender, System.EventArgs e)
		{
			EquationEditorButton addFilterBuddyButton = sender as EquationEditorButton;
			if(addFilterBuddyButton != null)
			{
				EquationEditorGenericConditionStrip addFilterStrip = 
					addFilterBuddyButton.Parent as EquationEditorGenericConditionStrip;
				if(addFilterBuddyButton.SelectedPredicate.ToString().LastIndexOf("OR") != -1)
				{
					AddORCondition(addFilterStrip);
				}
				if(addFilterBuddyButton.SelectedPredicate.ToString().LastIndexOf("AND") != -1)
				{
					AddANDCondition(addFilterStrip);
				}
				// NodeAdded is raised whenever the sender is a button, even if neither word
				// matched and nothing was added.
				if (!m_bDisableEquationEvents)
				{
					EquationEditor.EquationChangedEventArgs ea = new EquationEditor.EquationChangedEventArgs(EquationEditor.EquationChangedEventArgs.EquationChangeAction.NodeAdded);
					FireEquationChanged(ea);
				}
			}	
		}
		#endregion

		/// <summary>
		/// Remembers whether focus cues were requested so ShowFocusCues stays true afterwards;
		/// AddCondition then re-raises the cue change after adding strips.
		/// </summary>
		protected override void OnChangeUICues (UICuesEventArgs e)
		{
			base.OnChangeUICues (e);
			m_bShowFocusCues = e.ShowFocus;
		}

		protected override bool ShowFocusCues
		{
			get 
			{
				return base.ShowFocusCues || m_bShowFocusCues;
			}
		}

		#region Add Condition Strips
		/// <summary>
		/// Scrolling starts off; ComputeSizeChanges turns it on only once the strips no longer fit.
		/// </summary>
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated (e);
			this.AutoScroll = false;
		}
		private void AddANDCondition(EquationEditorGenericConditionStrip prevStrip)
		{
			AddCondition(prevStrip, eConditionType.ConditionAND);
		}
		private void AddORCondition(EquationEditorGenericConditionStrip prevStrip)
		{
			AddCondition(prevStrip, eConditionType.ConditionOR);
		}
		private void AddCondition(EquationEditorGenericConditionStrip prevStrip, eConditionType conditionType)
		{
			AddCondition(prevStrip, conditionType, null, null);
		}

		/// <summary>
		/// Inserts one condition strip next to prevStrip and links its node into the tree. leafCond
		/// and newLogicalCond are null for user actions; EquationSet passes an existing comparison
		/// and its AND group, so the strip shows that comparison and no new group is created.
		/// </summary>
		private void AddCondition(EquationEditorGenericConditionStrip prevStrip, eConditionType conditionType, ICondition leafCond, ICondition newLogicalCond)
		{
			lock(this)
			{
				System.Drawing.Point scrollOffset = AutoScrollPosition;
				EquationEditorGenericConditionStrip addFilterStrip = null;
				if (prevStrip == null || prevStrip.Controls.Count <= 0)
					return;

				SuspendLayout();
				// The new four-button strip starts where prevStrip's label ends, at prevStrip's
				// XOffset plus its label width.
				int offset = prevStrip.Controls[0].Width;
				offset += prevStrip.XOffset;
		
				EquationEditorGenericConditionStrip genStrip =
				AddNewGenericStrip( "ConditionStrip" + m_totComponentCount++, prevStrip.Width);
				genStrip.MaximumNoScrollExtentChanged +=new EventHandler(EquationEditor_MaxNoScrollExtentChanged);
				String leftMarginString = LeftMarginANDstring;
				if (conditionType == eConditionType.ConditionOR)
					leftMarginString = LeftMarginORstring;
				Control label = GetLeftMarginControl("ConditionLabel" + m_totComponentCount++, leftMarginString, 0);
				if (label != null)
				{
					// Only the first condition strip of the stack and each strip opening an OR
					// group show their caption; later AND strips get a hidden label.
					if (Controls.IndexOf(prevStrip) == 0 || conditionType == eConditionType.ConditionOR) 
					{
						label.Visible = true;
					}
					else
					{
						label.Visible = false;
					}
				}
				EquationEditorFourButtonConditionStrip fbs = AddNewFourButtonConditionStrip(genStrip.Width - offset, genStrip.BackColor, leafCond);
				genStrip.AddControl(label);
				genStrip.AddControl (fbs);
				// The offset is expressed beyond the new label: e.g. offset 60 with a 40-wide
				// label gives XOffset 20, and a label wider than the offset gives 0.
				genStrip.XOffset = offset > label.Width ? (offset - label.Width) : 0; 
				// The strip grows when its contents would not fit, which later makes
				// ComputeSizeChanges switch to scrolling.
				if(genStrip.XOffset + label.Width + fbs.Width > genStrip.Width)
				{	
					genStrip.Width = genStrip.XOffset + label.Width + fbs.Width;
				}
				genStrip.UpdateLayout();
				if (AutoScroll == true)
				{
					genStrip.Location = new Point(scrollOffset.X, 0);
				}
				// Read before the strip is added so the cue state can be re-raised for the new
				// controls at the end.
				bool showFocusCues = ShowFocusCues;
				Controls.Add (genStrip);

				int strip1Level = -1;					
				strip1Level = Controls.GetChildIndex(prevStrip, false);
				
				if(strip1Level != -1)
				{
					// An AND condition, or any condition added at the first strip, takes
					// prevStrip's index and pushes prevStrip down, so the new strip appears just
					// above the add-filter strip that created it.
					if(conditionType == eConditionType.ConditionAND || strip1Level == 0)
					{
						Controls.SetChildIndex(genStrip, strip1Level);
					}
					else
					{
						// An OR condition opens a new group below prevStrip: the new condition
						// strip goes directly after it, and a new add-filter strip for the group
						// right after that. If either move fails, the message is traced, the new
						// strip is discarded and the tree is left untouched.
						if(conditionType == eConditionType.ConditionOR)
						{
							addFilterStrip = AddNewAddFilterStrip(0, prevStrip.Width);
							if (AutoScroll == true)
							{
								addFilterStrip.Location = new Point(scrollOffset.X, 0);
							}
				
							try
							{
								Controls.SetChildIndex(genStrip, strip1Level + 1);
							}
							catch(System.ArgumentException)
							{
								Trace.WriteLine(String.Format("AddCondition error: the control {0} is not in the collection", genStrip.ToString()));
								genStrip.Dispose();
								return;
							}
							Controls.Add(addFilterStrip);
							try
							{
								Controls.SetChildIndex(addFilterStrip, strip1Level + 2);
							}
							catch(System.ArgumentException)
							{
								Trace.WriteLine(String.Format("AddCondition error: the control {0} is not in the collection", genStrip.ToString()));
								Controls.Remove(genStrip);
								genStrip.Dispose();
								return;
							}
						}
					}
					// The first strip is pinned to the starting location, offset by the scroll
					// position, since AdjustControlCollection never moves the strip at its start
					// index.
					if(strip1Level == 0)
					{
						//Without doing this there will be a missing line whn OR'd nodes
						//has a extra line at the top of the control.
						genStrip.Location=new Point(m_startingLocation.X + (AutoScroll ? scrollOffset.X : 0), m_startingLocation.Y + (AutoScroll ? scrollOffset.Y : 0));
					}
				}
				// Restacks and recolors from one strip above the insertion point. strip1Level
				// stays -1 when prevStrip is not a child, which falls back to restacking from the
				// top.
				AdjustControlCollection(strip1Level > 0 ? strip1Level - 1 : 0);
				
				// Links the new comparison, and for OR the new AND group, into the tree and into
				// the UserData of the new strips.
				AddEquationEditorTupleCondition(prevStrip, fbs, addFilterStrip, conditionType, leafCond, newLogicalCond);
				ResumeLayout();
				// Re-raises the focus-cue change when cues were shown before the insertion.
				if (showFocusCues)
				{	
					UICues uiCues = UICues.ShowFocus | UICues.ChangeFocus;
					UICuesEventArgs ea = new UICuesEventArgs(uiCues);
					OnChangeUICues(ea);
				}
				ComputeSizeChanges();
				// Restores the saved scroll position, negated because AutoScrollPosition reads
				// back negative values.
				if (AutoScroll == true)
				{
					System.Drawing.Point newPosition = new Point(-1 * scrollOffset.X, -1 * scrollOffset.Y);
					AutoScrollPosition = newPosition;
				}
			}
		}
	/// <summary>
	/// This procedure allows the control to color correctly so that the alternating
	/// pattern looks correct, be sure to have opaque colors
	/// </summary>
	/// <param name="startIndex">The first index where the control should be inserted</param>
		public void AdjustControlCollection (int startIndex)
		{
			// Leaves strips up to startIndex in place and stacks every later strip directly under
			// the previous one in Controls order, setting TabIndex to the position. Add-filter
			// strips keep their color and condition strips alternate. The strip-level names
			// (AddFilterStrip versus ConditionStrip) tell the two kinds apart. An out-of-range
			// index does nothing.
			int colorIndex = 0;
			if(startIndex < 0 || startIndex >= Controls.Count)
				return;
			Control strip = Controls[startIndex];

			int currTop;
			Point pts = strip.Location;
			currTop = pts.Y + strip.Height;

			strip.TabIndex = startIndex;

			//get the previous control, should not be the AddFilterStrip, get the color so other
			//colors in the alternating sequence can be setup
			for(int i = startIndex; i > 0 && strip.Name.IndexOf("AddFilter") != -1; i--)
			{
				strip = Controls[i];
			}
			
			// The seed is the nearest non-add-filter strip at or above startIndex; with startIndex
			// 0 it is forced to the first color. The next condition strip gets the color after the
			// seed's, e.g. a White seed in the default list gives Gainsboro, and a seed color not
			// in the list restarts at the first color.
			if(m_AltColorArray != null && m_AltColorArray.Count > 0)
			{
				if(startIndex == 0 && strip.Name.IndexOf("AddFilter") == -1)
				{
					strip.BackColor = (Color)m_AltColorArray[0];
				}
				if(m_AltColorArray.Contains(strip.BackColor))
				{
					colorIndex = (m_AltColorArray.IndexOf(strip.BackColor) + 1) % m_AltColorArray.Count;
				}
			}

			for(int i = startIndex + 1; i < Controls.Count; i++)
			{
				if (Controls[i].Name.IndexOf("AddFilter") == -1)
				{
					Controls[i].BackColor = (Color)m_AltColorArray[colorIndex];
					colorIndex = (colorIndex + 1) % m_AltColorArray.Count;
				}
				// Positions come only from the heights of the strips above, so strips of differing
				// heights still stack without gaps or overlap.
				Controls[i].Location = new Point (Controls[i].Location.X, currTop);
				currTop += Controls[i].Height;
				Controls[i].TabIndex = i;
			}

		}
		private EquationEditorGenericConditionStrip AddNewGenericStrip(String name)
		{
			return AddNewGenericStrip(name, Width);
		}
		/// <summary>
		/// New strips take this control's background and font and a fixed height of 40; the caller
		/// adds them to Controls.
		/// </summary>
		private EquationEditorGenericConditionStrip AddNewGenericStrip(String name, int width)
		{
			EquationEditorGenericConditionStrip genStrip = new EquationEditorGenericConditionStrip();
			genStrip.SuspendLayout();
			genStrip.BackColor = BackColor;
			genStrip.Font = Font;
			genStrip.Name = name;
			genStrip.Size = new Size(width, 40);
			genStrip.TabStop=true;
			genStrip.ResumeLayout();
			return genStrip;
		}

		private EquationEditorFourButtonConditionStrip AddNewFourButtonConditionStrip(int width, Color backColor)
		{
			return AddNewFourButtonConditionStrip(width, backColor, null);
		}
		/// <summary>
		/// Creates the comparison editor for one strip, wiring its cancel to the removal handler
		/// and its edits to NodeChanged. Its choices come from the current Equation: the property
		/// list, the operator list and the indices of the defaults within them, or -1 when absent.
		/// Without an Equation, no choices are set.
		/// </summary>
		private EquationEditorFourButtonConditionStrip AddNewFourButtonConditionStrip(int width, Color backColor, ICondition leafCond)
		{
			EquationEditorFourButtonConditionStrip filterStrip = new EquationEditorFourButtonConditionStrip();
			filterStrip.SuspendLayout();
			filterStrip.BackColor = backColor;
			filterStrip.Name = "FourButtonConditionStrip" + m_totComponentCount++;
			filterStrip.Size= new  Size(width,40);
			filterStrip.HighlightColor = m_HighlightColor;
			filterStrip.HighlightTextColor = m_HighlightTextColor;
			filterStrip.PressedColor = m_PressedColor;
			filterStrip.PressedTextColor = m_PressedTextColor;
			filterStrip.TextColor = m_TextColor;
			filterStrip.TabStop = true;
			filterStrip.CancelClicked +=new EventHandler(EquationEditor_FourButtonStripClosing);
			filterStrip.NodeChanged +=new EventHandler(EquationEditor_NodeChanged);
			if (m_Equation != null)
			{
				IList properties = m_Equation.PropertyConditions;
				PropertyCondition defaultProp = m_Equation.DefaultProperty;
				// An empty property list is replaced by a single placeholder entry for the
				// buttons, but PropertyCondtions below still receives the Equation's own list.
				if (properties == null || properties.Count == 0)
					properties = new String [] {"No properties set"};
				// The seven built-in operators are stored into m_Operators, so once a strip has
				// been built the Operators property returns them too.
				if (m_Operators == null || m_Operators.Count == 0)
					m_Operators = new Operator[] 
				{Equations.LogicalOperator.Equal, LogicalOperator.NotEqual, 
					LogicalOperator.GreaterThan, LogicalOperator.GreaterThanOrEqual, 
					LogicalOperator.LessThan,LogicalOperator.LessThanOrEqual, LogicalOperator.Like}; 
				int indexNTclause = -1;
				if (defaultProp != null)
					indexNTclause = properties.IndexOf(defaultProp);
				int logicalOpIndex = -1;
				if (m_DefaultOperator != null)
					logicalOpIndex = m_Operators.IndexOf (m_DefaultOperator);
				filterStrip.PropertyCondtions = m_Equation.PropertyConditions;
				filterStrip.SetButtonAttributes(properties, indexNTclause, m_Operators, logicalOpIndex, m_Equation);
				if (leafCond != null)
					filterStrip.LogicalConditionTuple = leafCond;
			}
			filterStrip.ResumeLayout();
			// The four-button strip is widened to its own no-scroll extent when that exceeds the
			// editor width.
			if (filterStrip.MaximumNoScrollExtent > Width)
				filterStrip.Width = filterStrip.MaximumNoScrollExtent;

			return filterStrip;
		}
		/// <summary>
		/// Rebuilds all strips from m_Equation. It disables events, disposes old strips and fills
		/// in a missing Equation or root, then places the first add-filter strip at the start
		/// location and recreates every group through AddEquationLogicalCondition.
		/// </summary>
		private void EquationSet()
		{
			SuspendLayout();
			m_bDisableEquationEvents = true;
			ClearAndDisposeStrips();

			if (m_Equation == null)
			{
				m_Equation = new Equation("Equation built by the Zenvito EquationEditor");
				m_bInternalEquation = true;
			}

			if (m_Equation.RootCondition == null)
				m_Equation.RootCondition = new LogicalCondition(LogicalOperator.Or);
			

			EquationEditorGenericConditionStrip addFilterStrip = AddNewAddFilterStrip(0, Width);
			if (addFilterStrip != null)
			{
				// The first strip is offset by the scroll position so it lands at the top of the
				// scrolled content.
				addFilterStrip.Location=new Point (m_startingLocation.X + (AutoScroll ? AutoScrollPosition.X : 0), m_startingLocation.Y + (AutoScroll ? AutoScrollPosition.Y : 0));
			}
			Controls.Add (addFilterStrip);

			//re-create the Equation presentation 
			if (m_Equation.RootCondition.Operands.Count > 0)
			{
				//the root node MUST be an OR when the Equation is defined outside of the Editor - can be AND when create
				//inside
				if (m_Equation.RootCondition.Operator != LogicalOperator.Or || ! (m_Equation.RootCondition is LogicalCondition))
					throw new System.NotSupportedException ("The Root Equation node must be a LogicalCondition and contain an OR operator to be supported by this Equation Editor!");
				// Reached only with an OR LogicalCondition root; an empty root produces just the
				// add-filter strip and no EquationAdded event.
				AddEquationLogicalCondition(m_Equation.RootCondition, 0);
				// Raised directly, so it is not muted by m_bDisableEquationEvents.
				EquationEditor.EquationChangedEventArgs ea = new EquationEditor.EquationChangedEventArgs(EquationEditor.EquationChangedEventArgs.EquationChangeAction.EquationAdded);
				FireEquationChanged(ea);
			}
			ResumeLayout();
			m_bDisableEquationEvents = false;
		}
	/// <summary>
	/// Recursive method to handle the tree structure
	/// The UserData property of the EquationEditorGenericConditionStrip is used to hold
	/// the Equation Nodes
	/// </summary>
		private void AddEquationLogicalCondition(ICondition parentCondition, int xOffset)
		{
			// Walks the operands in order and sets each one's Parent. A condition with exactly two
			// LeafCondition operands is a comparison and gets a strip; anything else is recursed
			// into, so the root's AND groups recurse and their comparisons become strips. A
			// group's first comparison opens it as OR unless no condition strip exists yet; later
			// ones join as AND. The walk stops at the first operand that is not a
			// LogicalCondition.
			for (int i=0; i < parentCondition.Operands.Count; i++)
			{
				ICondition condition = parentCondition.Operands[i];
				condition.Parent = parentCondition;
				if (condition == null || !(condition is LogicalCondition))
					return;
				if (condition.Operands.Count != 2 || !(condition.Operands[0] is LeafCondition) || !(condition.Operands[1] is LeafCondition))
					AddEquationLogicalCondition (condition, xOffset);
				else
				{
					EquationEditorGenericConditionStrip lastStrip = null;
					if (Controls.Count > 0)
						lastStrip = (EquationEditorGenericConditionStrip) Controls[Controls.Count - 1];
					if (i == 0 && Controls.Count > 1)
						AddCondition(lastStrip, eConditionType.ConditionOR, condition, parentCondition); 
					else
						AddCondition(lastStrip, eConditionType.ConditionAND, condition, parentCondition); 
				}
			}
		}
		private void AddEquationEditorTupleCondition(EquationEditorGenericConditionStrip prevStrip, EquationEditorFourButtonConditionStrip fbs, EquationEditorGenericConditionStrip addFilterStrip, eConditionType conditionType)
		{
			AddEquationEditorTupleCondition (prevStrip, fbs, addFilterStrip, conditionType, null, null);
		}
		//The main driver for the tree structure, Uses the UserData poperty of a EquationEditorGenericConditinStrip
		//to recursively hold the appropriate relationship of the Equations Node's between the strips.
		private void AddEquationEditorTupleCondition(
			EquationEditorGenericConditionStrip prevStrip, 
			EquationEditorFourButtonConditionStrip fbs, 
			EquationEditorGenericConditionStrip addFilterStrip,
			eConditionType conditionType, 
			ICondition leafCond, ICondition newLogicalCond)
		{
			// Links the comparison shown by fbs under the group in prevStrip.UserData. For AND, it
			// replaces leafCond in place when the group already holds it, or appends. For OR, it
			// does the same under newLogicalCond, first creating a new AND group on the root when
			// no leafCond was passed, and stores that group on the new add-filter strip.
			if(prevStrip == null || fbs == null)
				throw new System.ArgumentNullException("AddEquationLeafCondition: Arguments must not be null!");

			bool bLeafCondGiven = leafCond != null;
			// The first add-filter strip gets its group lazily: the root's first operand, created
			// as an empty AND when the root has none.
			if (prevStrip.UserData == null)
			{
				if (m_Equation.RootCondition != null && m_Equation.RootCondition.Operands.Count == 0)
				{
					m_Equation.RootCondition.Operands.Add(new LogicalCondition(LogicalOperator.And));
				}
				prevStrip.UserData = m_Equation.RootCondition.Operands[0];
				m_Equation.RootCondition.Operands[0].Parent = m_Equation.RootCondition;
			}

			ICondition logical = prevStrip.UserData as LogicalCondition;
			if (logical!= null)
			{
				if (leafCond == null)
					leafCond = fbs.LogicalConditionTuple;
				// The condition strip holding fbs remembers its comparison, which the cancel
				// handler later removes from the tree.
				if (fbs.Parent != null)
					((EquationEditorGenericConditionStrip)fbs.Parent).UserData = fbs.LogicalConditionTuple;
				
				//add AND
				if(conditionType ==eConditionType.ConditionAND)
				{
					fbs.LogicalConditionTuple.Parent = logical;
					// Keeping the existing position preserves operand order when EquationSet
					// rebuilds from an existing tree.
					if (logical.Operands.Contains (leafCond))
					{
						//the leaf node has not been remove and readded (moved) in the collection
						int index = logical.Operands.IndexOf (leafCond);
						logical.Operands.Remove (leafCond);
						logical.Operands.Insert(index, fbs.LogicalConditionTuple); 
					}
					else
						logical.Operands.Add(fbs.LogicalConditionTuple);
					return;

				}
				//addOr
				//we have to create an AND here because the OR node already exists
				if(conditionType == eConditionType.ConditionOR)
				{
					// For a user OR, the new group is created here and added to the parent of
					// prevStrip's group, which is the root; during a rebuild the existing group
					// arrives as newLogicalCond.
					if (!bLeafCondGiven)
					{
						newLogicalCond = new LogicalCondition(LogicalOperator.And);
						logical.Parent.Operands.Add (newLogicalCond);
					}
					fbs.LogicalConditionTuple.Parent = newLogicalCond;
					newLogicalCond.Parent = logical.Parent;
					if(addFilterStrip != null)
						addFilterStrip.UserData = newLogicalCond;
					
					if (newLogicalCond.Operands.Contains (leafCond))
					{
						//the leaf node has not been remove and readded (moved) in the collection
						int index = newLogicalCond.Operands.IndexOf (leafCond);
						newLogicalCond.Operands.Remove (leafCond);
						newLogicalCond.Operands.Insert(index, fbs.LogicalConditionTuple); 
					}
					else
						newLogicalCond.Operands.Add(fbs.LogicalConditionTuple);
				}
				
			}
		}
		/// <summary>
		/// Detaches one comparison from its parent group. A null node or parent does nothing, and
		/// the now empty group is left for AdjustTreeLevel.
		/// </summary>
		private void RemoveEquationLeafNode (ICondition leafCond)
		{
			if (leafCond != null && leafCond.Parent != null)
			{
				ICondition logical = leafCond.Parent;
				if (logical.Operands.Contains (leafCond))
					logical.Operands.Remove (leafCond);
			}

		}
		/// <summary>
		/// Removes operands that have no operands of their own, scanning from the end so removals
		/// do not shift indices still to be visited; a null or non-LogicalCondition argument does
		/// nothing.
		/// </summary>
		private void AdjustTreeLevel (ICondition treeLevel)
		{
			if (treeLevel is LogicalCondition  &&  treeLevel != null)
				for (int i = (treeLevel.Operands.Count -1); i >=0; i--)
				{
					ICondition c = treeLevel.Operands[i];
					if (c != null && c.Operands.Count <= 0)
						treeLevel.Operands.Remove (c);
					
				}

		}
		/// <summary>
		/// Resets to an empty editor. It reports EquationRemoved only for an Equation supplied from
		/// outside, disposes strips, restarts name numbering and, unless bKeepOperators is set,
		/// forgets the operator list and default. EquationSet then builds a fresh internal
		/// Equation.
		/// </summary>
		private void Clear(bool bKeepOperators)
		{
			if(!m_bInternalEquation)
			{
				EquationEditor.EquationChangedEventArgs ea = new EquationEditor.EquationChangedEventArgs(EquationEditor.EquationChangedEventArgs.EquationChangeAction.EquationRemoved);
				FireEquationChanged(ea);
			}
			ClearAndDisposeStrips();
			m_Equation = null;
			m_totComponentCount = 0;
			if (!bKeepOperators)
			{
				m_Operators = null;
				m_DefaultOperator = null;
			}
			EquationSet();
		}
		#endregion

		#region Properties
		/// <summary>
		/// A Array of colors use for the alternating color scheme used in the control.
		/// </summary>
		[Description("Alternating Strip Color Array - color(s) used for all the condition strips (excluding AddFilter)")]
		[Category("Appearance")]
		public System.Drawing.Color[] StripColors
		{
			// Returns a copy, so changing the returned array does not affect the editor.
			get 
			{
				Array ret = Array.CreateInstance(typeof(System.Drawing.Color), m_AltColorArray.Count); 
				m_AltColorArray.CopyTo(ret);
				return (System.Drawing.Color[])ret;
			}
			set 
			{
				lock (this)
				{
					if (value == null)
						return;
				
					// A null array is ignored. The new colors reach strips only when
					// AdjustControlCollection next recolors them; existing strips keep theirs
					// until then.
					m_AltColorArray.Clear();
					m_AltColorArray.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the background color of the button when the mouse moves over the button
		/// </summary>
		[Description("The \"mouse over\" color of the button")]
		[Category("Appearance")]
		public System.Drawing.Color HighlightColor
		{
			get{return m_HighlightColor;}
			set
			{
				// Stored for strips created later and applied to any direct child that is a
				// four-button strip; the four color properties below follow the same pattern.
				m_HighlightColor = value;
				foreach(Control ctrl in Controls)
				{
					if(ctrl is EquationEditorFourButtonConditionStrip)
					{
						EquationEditorFourButtonConditionStrip ctrlFourConditionStrip =
							ctrl as EquationEditorFourButtonConditionStrip;
						ctrlFourConditionStrip.HighlightColor = m_HighlightColor;
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the text color of the button when the mouse moves over the button
		/// </summary>
		[Description("The \"mouse over\" color of the button text")]
		[Category("Appearance")]
		public System.Drawing.Color HighlightTextColor
		{
			get{return m_HighlightTextColor;}
			set
			{
				m_HighlightTextColor = value;
				foreach(Control ctrl in Controls)
				{
					if(ctrl is EquationEditorFourButtonConditionStrip)
					{
						EquationEditorFourButtonConditionStrip ctrlFourConditionStrip =
							ctrl as EquationEditorFourButtonConditionStrip;
						ctrlFourConditionStrip.HighlightTextColor = m_HighlightTextColor;
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the background color of the button when the button is pressed
		/// </summary>
		[Description("The background color of the button when pressed")]
		[Category("Appearance")]
		public System.Drawing.Color PressedColor
		{
			get{return m_PressedColor;}
			set
			{
				m_PressedColor = value;
				foreach(Control ctrl in Controls)
				{
					if(ctrl is EquationEditorFourButtonConditionStrip)
					{
						EquationEditorFourButtonConditionStrip ctrlFourConditionStrip =
							ctrl as EquationEditorFourButtonConditionStrip;
						ctrlFourConditionStrip.PressedColor = m_PressedColor;
					}
				}
			}
		}
		/// <summary>
		/// /Gets or sets the text color of the button when the button is pressed
		/// </summary>
		[Description("The text color of the button when pressed")]
		[Category("Appearance")]
		public System.Drawing.Color PressedTextColor
		{
			get{return m_PressedTextColor;}
			set
			{
				m_PressedTextColor = value;
				foreach(Control ctrl in Controls)
				{
					if(ctrl is EquationEditorFourButtonConditionStrip)
					{
						EquationEditorFourButtonConditionStrip ctrlFourConditionStrip =
							ctrl as EquationEditorFourButtonConditionStrip;
						ctrlFourConditionStrip.PressedTextColor = m_PressedTextColor;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the text color of the button
		/// </summary>
		[Description("The color of the text on the control")]
		[Category("Appearance")]
		public System.Drawing.Color TextColor
		{
			get{return m_TextColor;}
			set
			{
				m_TextColor = value;
				foreach(Control ctrl in Controls)
				{
					if(ctrl is EquationEditorFourButtonConditionStrip)
					{
						EquationEditorFourButtonConditionStrip ctrlFourConditionStrip =
							ctrl as EquationEditorFourButtonConditionStrip;
						ctrlFourConditionStrip.TextColor = m_TextColor;
					}
				}
			}
		}

		#region IEquationEditor Members
		[Browsable(false)]
		public System.Windows.Forms.Control Control
		{
			get
			{
				return this;
			}
		}

		[Browsable(false)]
		public Equation Equation
		{
			get
			{
				return m_Equation;
			}
			// Clears the editor while keeping the operator configuration, then rebuilds from the
			// new value; null leaves a fresh internal Equation, which a later Clear will not
			// report as removed.
			set
			{
				lock (this)
				{
					//Clear the Control
					Clear(true);
					m_Equation = value;
					m_bInternalEquation = m_Equation == null ? true : false;
					EquationSet();
				}
			}
		}
		#endregion

		#region Operator Logic
		/// <summary>
		/// Operators contained in the combo in the 4th node of the EquationEditor's strips.
		/// </summary>
		/// <remarks>
		/// A list of operators in the form:
		/// {Equal | NotEqual | GreaterThan | GreaterThanOrEqual | LessThan | LessThanOrEqual | Like}; 
		/// These are the only operators supported in the Equation Editor at this time,
		/// by setting the contents to null, the predefined operators will be set.
		///</remarks>
		[Browsable(false)]
		public Operator[] Operators
		{	
			get
			{
				return m_Operators as Operator[];
			}
			// Assigning null makes the next strip fall back to the built-in operators. The current
			// default is kept only if the new list contains it.
			set
			{
				lock (this)
				{
					m_Operators = value;
					if (m_Operators == null)
						m_DefaultOperator = null;  //The Default has to be changed as well
					if (m_Operators != null && m_DefaultOperator  != null && !m_Operators.Contains(m_DefaultOperator))
						m_DefaultOperator = null;    //the oiginal list contains the old default - this is not valid

				}
			}
		}

		/// <summary>
		/// The default operator that should be used in the 4th node.
		/// </summary>
		/// <remarks>
		/// Any member of the Operators must be chosen, if thet are not specified,
		/// the predefined ones will be used.  The ones that otherwise
		/// must be selected are:
		///	Equal | NotEqual | GreaterThan | GreaterThanOrEqual | LessThan | LessThanOrEqual | Like
		/// </remarks>
		[Browsable(false)]
		public Operator DefaultOperator
		{
			get
			{
				return m_DefaultOperator;
			}
			// The operator list must exist first, either assigned or filled by building a strip. A
			// null value is ignored, and a value outside the list throws ArgumentException.
			set
			{
				lock (this)
				{
					if (value == null)
						return;
					if (m_Operators  == null)
						throw new System.ArgumentException("{0} error: operator list is not initialized", "DefaultOperator");
					if (m_Operators.Contains(value))
						m_DefaultOperator = value;
					else
						throw new System.ArgumentException("{0} error: operator list does not contain the specifed value", "DefaultOperator");
				}
			}
		}
		/// <summary>
		/// Only the getter is overridden; setting still goes to the base class.
		/// </summary>
		public override bool AutoScroll
		{
			get { return base.AutoScroll; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Public reset: unlike setting Equation to null, this also forgets Operators and
		/// DefaultOperator.
		/// </summary>
		public void Clear()
		{
			lock (this)
			{
				Clear(false);
			}
		}

		#endregion



		#endregion

		#region Accessors

		#region Events

		//
		// EquationEditor will 'fire' an EquationChangedEventArgs event
		// when ever there is a change in the underlining equation
		// this could be an equation added or remove or a node has been added or removed
		//
		
		[Description("Fired when equation node added/removed or when equation object added or removed from the editor"), Category("Equation Editor Events")]
		public event EquationChangedEventHandler EquationChanged;

		/// <summary>
		/// Edits inside a four-button strip are reported regardless of m_bDisableEquationEvents.
		/// </summary>
		private void EquationEditor_NodeChanged(object sender, EventArgs e)
		{
			FireEquationChanged(new EquationChangedEventArgs(EquationChangedEventArgs.EquationChangeAction.NodeChanged));
		}

		/// <summary>
		/// Raises EquationChanged synchronously when there are subscribers; it does not consult
		/// m_bDisableEquationEvents.
		/// </summary>
		protected void FireEquationChanged(EquationChangedEventArgs e)
		{
			if (EquationChanged != null)
			{
				EquationChanged(this, e);			
			}
		}
		#endregion
		/// <summary>
		/// Carries which kind of change happened. The editor raises NodeAdded and NodeRemoved for
		/// user edits, NodeChanged for edits within a strip, EquationAdded after rebuilding a
		/// non-empty tree, and EquationRemoved when an outside Equation is cleared.
		/// </summary>
		public class EquationChangedEventArgs : System.EventArgs
		{
			public enum EquationChangeAction
			{
				NodeAdded,
				NodeRemoved,
				NodeChanged,
				EquationAdded,
				EquationRemoved
			}
			
			public EquationChangeAction Action;
			
			public EquationChangedEventArgs(EquationChangeAction action)
			{
				Action = action;
			}
		}
		public delegate void EquationChangedEventHandler(object sender, EquationChangedEventArgs e);
		#endregion

		/// <summary>
		/// AND adds a condition to the group of the add-filter strip used; OR opens a new group
		/// with its own add-filter strip.
		/// </summary>
		private enum eConditionType
		{
			ConditionAND,
			ConditionOR
		}
		
	}
}
