using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// A strip of controls for creating a condition expression
	/// </summary>
	public class EquationEditorGenericConditionStrip : UserControl
	{
		//Components and members
		private Container components;

		//The minium spacing for each control in the strip
		private const int MIN_CONTROL_SPACING = 0;
	
		//a constant used to compute the height of the layout control panel
		private const int CONTROL_HEIGHT_FACTOR = 8;

		/// <summary>
		/// Opaque value carried for the owner; the strip never reads it.
		/// </summary>
		private Object m_UserData = null;

		//management of nesting level
		private int m_Level = 1;

		/// <summary>
		/// Left indent in pixels applied before the first unpinned child in layout and added to
		/// every width check.
		/// </summary>
		private int m_XOffset = 0;

		/// <summary>
		/// Constructor
		/// </summary>
		public EquationEditorGenericConditionStrip() 
		{
			// InitializeComponent sets AutoScroll false too; the repeat keeps it off even if the
			// generated code is regenerated.
			InitializeComponent();
			AutoScroll = false;
		}


		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			// 
			// EquationEditorGenericConditionStrip
			// 
			this.Name = "EquationEditorGenericConditionStrip";
			this.Size = new System.Drawing.Size(664, 32);
			this.AutoScroll = false;
		}
		#endregion

		/// <summary>
		/// Recompute the layout of the child controls
		/// </summary>
		protected virtual void RecomputeLayout()
		{
			int major_v = 0;
			// Unpinned controls are placed left to right starting at the indent, so with XOffset
			// 10 and widths 100 and 40 they land at x 10 and 110.
			int cur_x = XOffset;

			//don't start unless there are controls
			if (this.Controls.Count <= 0)
				return;

			// Pin flags come from a ControlTagProperties Tag; controls without one are treated as
			// unpinned on both axes.
			bool bPinned_X = false;
			bool bPinned_Y = false;

			//normalize the x-axis of the controls
			int i;
			for ( i = 0; i < this.Controls.Count ; i++ )
			{
				Control c = this.Controls[i];

				if (c == null)
					continue;

				bPinned_X = bPinned_Y = false;

				ControlTagProperties tag = c.Tag as ControlTagProperties;
				if (tag != null)	{
					bPinned_X = tag.bPinToXLocation;
					bPinned_Y = tag.bPinToYLocation;
				}

				// A pinned axis keeps the control's current coordinate, but its width is still
				// added to cur_x below, so pinned controls reserve space in the row.
				c.Location = new Point(((bPinned_X) ? c.Location.X : cur_x),
										((bPinned_Y) ? c.Location.Y : 0));

				cur_x += c.Width;

				// The tallest child sets the row height used for centring and for the strip's own
				// height.
				if (major_v < c.Height)
					major_v = c.Height;


			}

			//center the controls with the hieght of the container
			foreach( Control c in this.Controls )
			{
				bPinned_Y = false;

				if (c == null)
					continue;

				ControlTagProperties tag = c.Tag as ControlTagProperties;
				if (tag != null)	{
					bPinned_Y = tag.bPinToYLocation;
				}

				// Vertical centring: with a row height of 32 and a child of 20 the child sits at y
				// 6; integer division rounds odd gaps down.
				if (!bPinned_Y)
					c.Location = new Point(c.Location.X, (major_v - c.Height) / 2);
			}

			//normalize the height (again!) of the controls and container
			if (this.Height != major_v)
				this.Height = major_v; 
		}

		/// <summary>
		/// Capture a change in the background color of this control.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			// Children take the strip's back colour before the base raises BackColorChanged to
			// subscribers.
			foreach( Control c in this.Controls )
				c.BackColor = this.BackColor;

			base.OnBackColorChanged (e);
		}

		/// <summary>
		/// Respond to a resizing border when the sizing of child controls 
		/// exceeds the size of the strip for nesting purposes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnChildSizeChanged(object sender, System.EventArgs e)
		{
			// Only nested strips are wired to this handler (see AddControl). The strip only grows
			// here, never shrinks, and owners are told only when it grows.
			int w = 0;
			foreach ( Control c in this.Controls )
				if (c != null)
					w += c.Width;

			if (this.Width < w + XOffset)	{
				this.Width = w + XOffset;
				OnMaximumNoScrollExtentChanged (null);
			}
		}
	
		/// <summary>
		/// Capture the parent control's change of UI Cues event to propagate to the child controls
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
	 		base.OnParentChanged (e);
			// Each parent change adds a handler to the new parent; the old parent's handler is
			// never removed.
			if (this.Parent != null)
				this.Parent.ChangeUICues += new UICuesEventHandler(Parent_ChangeUICues);
		}

		/// <summary>
		/// Propagate the change UI cues event from the parent control to the child controls
		/// </summary>
		protected virtual void Parent_ChangeUICues(object sender, UICuesEventArgs e)
		{
			// Calls the base handler directly because this class's own OnChangeUICues override is
			// empty, so parent cue changes still reach the base handling.
			base.OnChangeUICues(e);
		}

		/// <summary>
		/// Override the change UI cues method to prevent it from propagating out to the parent control.
		/// </summary>
		protected override void OnChangeUICues(UICuesEventArgs e)
		{
		}

		/// <summary>
		/// Add a control to the strip
		/// </summary>
		public void AddControl(Control ctrl)
		{
			this.Controls.Add (ctrl);
			// Only nested strips are watched for size changes so the outer strip can widen to hold
			// them.
			if (ctrl is EquationEditorGenericConditionStrip)
				(ctrl as EquationEditorGenericConditionStrip).SizeChanged 
					+= new EventHandler(this.OnChildSizeChanged);
		}

	
		/// <summary>
		/// Encapsulates the Control Collection and provide indexer + safety
		/// </summary>
		public Control GetControlAt (int iPosition)
		{
			// Index is checked against the live Controls collection; out of range throws
			// ArgumentException rather than the collection's own exception.
			if (iPosition < 0 || iPosition >= this.Controls.Count)
				throw new System.ArgumentException(
					string.Format("GetControlAt error: cannot get the control at the " +
					              "position {0}", iPosition), "iPosition");
			
			return this.Controls[iPosition];
		}

		/// <summary>
		/// Force an update to the layout of the control.
		/// </summary>
		public void UpdateLayout()
		{
			this.RecomputeLayout();
		}

		/// <summary>
		/// The text of a condition strip is represented by the string representation of the control.
		/// </summary>
		public override string Text
		{
			get { 
				// Text is read only and derived, so it changes whenever any visible child's text
				// changes.
				return this.ToString();
			}
		}

		/// <summary>
		/// Return a string representation of the control
		/// </summary>
		public override string ToString()
		{
			string strLogicCond = "";
			// Each visible child's text is prefixed by a space, so the result starts with a space
			// and is empty when no child is visible.
			foreach( Control c in this.Controls )
			{
				if (c != null && c.Visible)
					strLogicCond += " " + c.Text;
			}
			return strLogicCond;
		}

		/// <summary>
		/// User data for the strip.
		/// </summary>
		[Browsable(false)]
		public object UserData
		{		
			get { return m_UserData; }
			set { m_UserData = value; }
		}

		/// <summary>
		/// Nesting level of the condition strip.
		/// </summary>
		[Browsable(false)]
		public int Level
		{		
			get { return m_Level; }
			set { m_Level = value; }
		}

		/// <summary>
		/// Offset from the zero-based x axis for the condition strip, similar to a 
		/// paragraph indentation.
		/// </summary>
		[Browsable(false)]
		public int XOffset
		{		
			get { return m_XOffset; }
			set { m_XOffset = value; }
		}

		/// <summary>
		/// Compute the maximum extent of the control with no autoscroll.
		/// </summary>
		[Browsable(false)]
		public virtual int MaximumNoScrollExtent
		{		
			get {
				int maxNonScrollExt = 0;
				//add the maximum non-scroll extent of all sub strips.
				foreach( Control c in this.Controls )
				{
					// Nested strips report their own extent recursively instead of their current
					// width, which may be larger after growth.
					EquationEditorGenericConditionStrip b = c as EquationEditorGenericConditionStrip;
					if (b == null) 
						maxNonScrollExt += c.Width;
					else 
						maxNonScrollExt += b.MaximumNoScrollExtent;
				}
	
				// Example: XOffset 10 with children of 100 and 50 gives 160.
				return this.XOffset + maxNonScrollExt;
			}
		}
			
		/// <summary>
		/// Notify the owner of a change in the MaximumNoScrollExtent property.
		/// </summary>
		public event EventHandler MaximumNoScrollExtentChanged;

		/// <summary>
		/// Fire and event if the MaximumNoScrollExtentChanged property is subscribed to.
		/// </summary>
		protected void OnMaximumNoScrollExtentChanged(EventArgs e)
		{
			if (MaximumNoScrollExtentChanged != null)
				this.MaximumNoScrollExtentChanged(this, e);
		}

		/// <summary>
		/// Notify the owner of a change in a part of the condition node.
		/// </summary>
		public event EventHandler NodeChanged;

		/// <summary>
		/// Fire and event if the NodeChanged event is subscribed to.
		/// </summary>
		protected void OnNodeChanged(EventArgs e)
		{
			if (NodeChanged != null)
				this.NodeChanged(this, e);
		}


	}
}
