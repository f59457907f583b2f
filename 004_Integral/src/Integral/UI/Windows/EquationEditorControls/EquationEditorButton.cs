using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Equations;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// The button the condition strips are made of. A Dropdown button offers DropdownMenuItems in a
	/// menu and shows the chosen item; a button with a ClickControl shows that control in its place
	/// for editing and takes its text back. It draws itself in the normal, mouse-over (highlight)
	/// and pressed colours, with an optional image.
	/// </summary>
	[Designer(typeof(EquationEditorButtonDesigner))]
	public class EquationEditorButton : Control
	{
		#region Defaults
		public static readonly Color DefaultHighlightColor = SystemColors.Highlight;
		public static readonly Color DefaultHightlightTextColor = SystemColors.HighlightText;
		public static readonly Color DefaultPressedColor = SystemColors.ControlDark;
		public static readonly Color DefaultPressedTextColor = SystemColors.HighlightText;
		public static readonly Color DefaultTextColor = SystemColors.ControlText;

		// Room for the drop-down triangle, and the padding around text and image.
		private const int ARROW_WIDTH = 12;
		private const int PADDING = 4;
		#endregion

		#region Members
		private eButtonForm m_ButtonForm = eButtonForm.Dropdown;
		private Control m_ClickControl = null;
		private object m_DefaultDropdownMenuItem = null;
		private IList m_DropdownMenuItems = null;
		private object m_SelectedPredicate = null;
		private Image m_HottrackImage = null;
		private Image m_NormalImage = null;
		private Image m_PressedImage = null;
		private bool m_OnlyShowBitmap = false;
		private eTextAlign m_TextAlign = eTextAlign.Left;
		private string m_ToolTipText = null;
		private System.Windows.Forms.ToolTip m_ToolTip = null;
		private bool m_UpdateDropdownButtonText = true;
		private Color m_HighlightColor = DefaultHighlightColor;
		private Color m_HighlightTextColor = DefaultHightlightTextColor;
		private Color m_PressedColor = DefaultPressedColor;
		private Color m_PressedTextColor = DefaultPressedTextColor;
		private Color m_TextColor = DefaultTextColor;
		private EquationEditorButton m_BuddyButton = null;
		private eBuddyButtonAlign m_BuddyButtonAlign = eBuddyButtonAlign.None;
		private bool m_Hot = false;
		private bool m_Pressed = false;
		#endregion

		public EquationEditorButton()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			TabStop = true;
			FitToContent();
		}

		#region Events
		/// <summary>
		/// Raised when an item was chosen from the drop-down menu.
		/// </summary>
		public event EventHandler DropdownMenuClosed;

		/// <summary>
		/// Raised before the drop-down menu shows, so that its items can be enabled or disabled.
		/// </summary>
		public event UpdateMenuUiEventHandler UpdateMenuUi;

		protected virtual void OnDropdownMenuClosed(EventArgs e)
		{
			if (DropdownMenuClosed != null)
				DropdownMenuClosed(this, e);
		}

		protected virtual void OnUpdateMenuUi(UpdateMenuUiEventArgs e)
		{
			if (UpdateMenuUi != null)
				UpdateMenuUi(this, e);
		}
		#endregion

		#region Properties
		[Category("Appearance"), DefaultValue(eButtonForm.Dropdown)]
		public eButtonForm ButtonForm
		{
			get { return m_ButtonForm; }
			set { m_ButtonForm = value; FitToContent(); Invalidate(); }
		}

		/// <summary>
		/// The control shown in place of the button when it is clicked; its text becomes the
		/// button's text when editing ends.
		/// </summary>
		[Browsable(false)]
		public Control ClickControl
		{
			get { return m_ClickControl; }
			set
			{
				if (m_ClickControl != null)
				{
					m_ClickControl.Leave -= new EventHandler(ClickControl_Leave);
					m_ClickControl.KeyDown -= new KeyEventHandler(ClickControl_KeyDown);
				}
				m_ClickControl = value;
				if (m_ClickControl != null)
				{
					m_ClickControl.Leave += new EventHandler(ClickControl_Leave);
					m_ClickControl.KeyDown += new KeyEventHandler(ClickControl_KeyDown);
				}
			}
		}

		/// <summary>
		/// The item selected when the button gets its menu; null keeps the current selection.
		/// </summary>
		[Browsable(false)]
		public object DefaultDropdownMenuItem
		{
			get { return m_DefaultDropdownMenuItem; }
			set
			{
				m_DefaultDropdownMenuItem = value;
				if (value != null)
					SelectItem(value);
			}
		}

		/// <summary>
		/// The menu items; each is shown by its ToString(). The selection is kept when the new
		/// list holds it, otherwise the first item is selected.
		/// </summary>
		[Browsable(false)]
		public IList DropdownMenuItems
		{
			get { return m_DropdownMenuItems; }
			set
			{
				m_DropdownMenuItems = value;
				if (value == null || value.Count == 0)
					SelectItem(null);
				else if (m_SelectedPredicate == null || !value.Contains(m_SelectedPredicate))
					SelectItem(value[0]);
				FitToContent();
			}
		}

		/// <summary>
		/// The item chosen from the menu, or the value given through MenuFromText.
		/// </summary>
		[Browsable(false)]
		public object SelectedPredicate
		{
			get { return m_SelectedPredicate; }
		}

		/// <summary>
		/// Selects the menu item whose text is the value's text; a value matching no item is kept
		/// as the selection and shown as text, also in the ClickControl.
		/// </summary>
		[Browsable(false)]
		public object MenuFromText
		{
			get { return Text; }
			set
			{
				string text = value == null ? string.Empty : value.ToString();
				if (m_DropdownMenuItems != null)
				{
					foreach (object item in m_DropdownMenuItems)
					{
						if (item != null && string.Compare(item.ToString(), text) == 0)
						{
							m_SelectedPredicate = item;
							Text = text;
							return;
						}
					}
				}
				m_SelectedPredicate = value;
				Text = text;
				if (m_ClickControl != null)
					m_ClickControl.Text = text;
			}
		}

		[Category("Behavior"), DefaultValue(true)]
		public bool UpdateDropdownButtonText
		{
			get { return m_UpdateDropdownButtonText; }
			set { m_UpdateDropdownButtonText = value; }
		}

		[Category("Appearance"), DefaultValue(null)]
		public Image HottrackImage
		{
			get { return m_HottrackImage; }
			set { m_HottrackImage = value; FitToContent(); Invalidate(); }
		}

		[Category("Appearance"), DefaultValue(null)]
		public Image NormalImage
		{
			get { return m_NormalImage; }
			set { m_NormalImage = value; FitToContent(); Invalidate(); }
		}

		[Category("Appearance"), DefaultValue(null)]
		public Image PressedImage
		{
			get { return m_PressedImage; }
			set { m_PressedImage = value; FitToContent(); Invalidate(); }
		}

		[Category("Appearance"), DefaultValue(false)]
		public bool OnlyShowBitmap
		{
			get { return m_OnlyShowBitmap; }
			set { m_OnlyShowBitmap = value; FitToContent(); Invalidate(); }
		}

		/// <summary>
		/// Where the text sits beside the image.
		/// </summary>
		[Category("Appearance"), DefaultValue(eTextAlign.Left)]
		public eTextAlign TextAlign
		{
			get { return m_TextAlign; }
			set { m_TextAlign = value; FitToContent(); Invalidate(); }
		}

		[Category("Appearance"), DefaultValue(null)]
		public string ToolTip
		{
			get { return m_ToolTipText; }
			set
			{
				m_ToolTipText = value;
				if (m_ToolTip == null && !string.IsNullOrEmpty(value))
					m_ToolTip = new System.Windows.Forms.ToolTip();
				if (m_ToolTip != null)
					m_ToolTip.SetToolTip(this, value);
			}
		}

		[Category("Appearance"), Description("The \"mouse over\" color of the button")]
		public Color HighlightColor
		{
			get { return m_HighlightColor; }
			set { m_HighlightColor = value; Invalidate(); }
		}

		[Category("Appearance"), Description("The \"mouse over\" color of the button text")]
		public Color HighlightTextColor
		{
			get { return m_HighlightTextColor; }
			set { m_HighlightTextColor = value; Invalidate(); }
		}

		[Category("Appearance"), Description("The background color of the button when pressed")]
		public Color PressedColor
		{
			get { return m_PressedColor; }
			set { m_PressedColor = value; Invalidate(); }
		}

		[Category("Appearance"), Description("The text color of the button when pressed")]
		public Color PressedTextColor
		{
			get { return m_PressedTextColor; }
			set { m_PressedTextColor = value; Invalidate(); }
		}

		[Category("Appearance"), Description("The color of the text on the control")]
		public Color TextColor
		{
			get { return m_TextColor; }
			set { m_TextColor = value; Invalidate(); }
		}

		/// <summary>
		/// A button that lights up together with this one and is kept beside it
		/// (see BuddyButtonAlign).
		/// </summary>
		[Browsable(false)]
		public EquationEditorButton BuddyButton
		{
			get { return m_BuddyButton; }
			set { m_BuddyButton = value; AlignBuddy(); }
		}

		[Category("Layout"), DefaultValue(eBuddyButtonAlign.None)]
		public eBuddyButtonAlign BuddyButtonAlign
		{
			get { return m_BuddyButtonAlign; }
			set { m_BuddyButtonAlign = value; AlignBuddy(); }
		}
		#endregion

		#region Conversions
		/// <summary>
		/// The selected operator: the item itself, or the operator of a selected condition.
		/// </summary>
		public static explicit operator LogicalOperator(EquationEditorButton button)
		{
			if (button == null)
				return null;
			ICondition condition = button.SelectedPredicate as ICondition;
			if (condition != null)
				return condition.Operator as LogicalOperator;
			return button.SelectedPredicate as LogicalOperator;
		}

		/// <summary>
		/// The selected property condition; any other selection gives a condition without a
		/// Property holding the button's text.
		/// </summary>
		public static explicit operator PropertyCondition(EquationEditorButton button)
		{
			if (button == null)
				return null;
			PropertyCondition condition = button.SelectedPredicate as PropertyCondition;
			if (condition != null)
				return condition;
			return new PropertyCondition(null, button.Text);
		}
		#endregion

		/// <summary>
		/// The button's value: the ClickControl's text when it has one, else its own text.
		/// </summary>
		public override string ToString()
		{
			return m_ClickControl != null ? m_ClickControl.Text : Text;
		}

		#region Selection and editing
		private void SelectItem(object item)
		{
			m_SelectedPredicate = item;
			if (m_UpdateDropdownButtonText)
				Text = item == null ? string.Empty : item.ToString();
		}

		private bool HasMenu
		{
			get { return m_ButtonForm == eButtonForm.Dropdown && m_DropdownMenuItems != null && m_DropdownMenuItems.Count > 0; }
		}

		private void ShowDropdownMenu()
		{
			ContextMenu menu = new ContextMenu();
			foreach (object item in m_DropdownMenuItems)
			{
				MenuItem menuItem = new MenuItem(item == null ? string.Empty : item.ToString(), new EventHandler(MenuItem_Click));
				menuItem.Tag = item;
				menuItem.Checked = m_UpdateDropdownButtonText && object.Equals(item, m_SelectedPredicate);
				menu.MenuItems.Add(menuItem);
			}
			OnUpdateMenuUi(new UpdateMenuUiEventArgs(menu.MenuItems));
			menu.Show(this, new Point(0, Height));
			m_Pressed = false;
			Invalidate();
		}

		private void MenuItem_Click(object sender, EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;
			SelectItem(menuItem.Tag);
			OnDropdownMenuClosed(EventArgs.Empty);
		}

		private void BeginEdit()
		{
			m_ClickControl.Bounds = Bounds;
			m_ClickControl.Visible = true;
			Visible = false;
			m_ClickControl.Focus();
		}

		private void EndEdit()
		{
			if (m_ClickControl == null || !m_ClickControl.Visible)
				return;
			Text = m_ClickControl.Text;
			m_ClickControl.Visible = false;
			Visible = true;
		}

		private void ClickControl_Leave(object sender, EventArgs e)
		{
			EndEdit();
		}

		private void ClickControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				EndEdit();
		}
		#endregion

		#region Mouse and layout
		protected override void OnMouseEnter(EventArgs e)
		{
			SetHot(true);
			if (m_BuddyButton != null)
				m_BuddyButton.SetHot(true);
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			SetHot(false);
			if (m_BuddyButton != null)
				m_BuddyButton.SetHot(false);
			base.OnMouseLeave(e);
		}

		private void SetHot(bool hot)
		{
			m_Hot = hot;
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			m_Pressed = true;
			Invalidate();
			if (HasMenu)
				ShowDropdownMenu();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_Pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnClick(EventArgs e)
		{
			if (!HasMenu && m_ClickControl != null)
				BeginEdit();
			base.OnClick(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			FitToContent();
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			FitToContent();
			base.OnFontChanged(e);
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
			AlignBuddy();
		}

		/// <summary>
		/// A bitmap-only button keeps the size of its image whatever size it is given.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (m_OnlyShowBitmap && m_NormalImage != null && Size != new Size(m_NormalImage.Width + 2, m_NormalImage.Height + 2))
				FitToContent();
			AlignBuddy();
		}

		/// <summary>
		/// Keeps the buddy button at this button's right or left edge.
		/// </summary>
		private void AlignBuddy()
		{
			if (m_BuddyButton == null)
				return;
			if (m_BuddyButtonAlign == eBuddyButtonAlign.Right)
				m_BuddyButton.Location = new Point(Right, m_BuddyButton.Top);
			else if (m_BuddyButtonAlign == eBuddyButtonAlign.Left)
				m_BuddyButton.Location = new Point(Left - m_BuddyButton.Width, m_BuddyButton.Top);
		}

		private Image CurrentImage
		{
			get
			{
				if (m_Pressed && m_PressedImage != null)
					return m_PressedImage;
				if (m_Hot && m_HottrackImage != null)
					return m_HottrackImage;
				return m_NormalImage;
			}
		}

		private bool ShowsText
		{
			get { return !m_OnlyShowBitmap && m_TextAlign != eTextAlign.None && Text.Length > 0; }
		}

		/// <summary>
		/// Sizes the button to its image, text and drop-down triangle.
		/// </summary>
		private void FitToContent()
		{
			Size text = ShowsText ? TextRenderer.MeasureText(Text, Font) : Size.Empty;
			Size image = m_NormalImage != null ? m_NormalImage.Size : Size.Empty;
			int width, height;
			if (m_TextAlign == eTextAlign.Bottom || m_TextAlign == eTextAlign.Middle)
			{
				width = Math.Max(text.Width, image.Width);
				height = m_TextAlign == eTextAlign.Bottom ? text.Height + image.Height : Math.Max(text.Height, image.Height);
			}
			else
			{
				width = text.Width + image.Width;
				height = Math.Max(text.Height, image.Height);
			}
			if (m_OnlyShowBitmap)
				Size = new Size(image.Width + 2, image.Height + 2);
			else
				Size = new Size(width + 2 * PADDING + (HasMenu ? ARROW_WIDTH : 0),
					Math.Max(height, Font.Height) + 2 * PADDING);
		}
		#endregion

		#region Painting
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
			Color back = m_Pressed ? m_PressedColor : (m_Hot ? m_HighlightColor : BackColor);
			Color fore = m_Pressed ? m_PressedTextColor : (m_Hot ? m_HighlightTextColor : m_TextColor);

			using (SolidBrush brush = new SolidBrush(back))
			{
				if (m_ButtonForm == eButtonForm.Ellipse)
					g.FillEllipse(brush, r);
				else
					g.FillRectangle(brush, r);
			}
			using (Pen pen = new Pen(fore))
			{
				if (m_ButtonForm == eButtonForm.Rectangle)
					g.DrawRectangle(pen, r);
				else if (m_ButtonForm == eButtonForm.Ellipse && !m_OnlyShowBitmap)
					g.DrawEllipse(pen, r);
			}

			Rectangle content = new Rectangle(PADDING, PADDING, Width - 2 * PADDING - (HasMenu ? ARROW_WIDTH : 0), Height - 2 * PADDING);
			if (m_OnlyShowBitmap)
				content = new Rectangle(1, 1, Width - 2, Height - 2);
			Image image = CurrentImage;
			Rectangle textRect = content;
			if (image != null)
			{
				Point at;
				switch (m_TextAlign)
				{
					case eTextAlign.Left:
						at = new Point(content.Right - image.Width, content.Top + (content.Height - image.Height) / 2);
						textRect.Width -= image.Width;
						break;
					case eTextAlign.Bottom:
						at = new Point(content.Left + (content.Width - image.Width) / 2, content.Top);
						textRect.Y += image.Height;
						textRect.Height -= image.Height;
						break;
					case eTextAlign.Right:
						at = new Point(content.Left, content.Top + (content.Height - image.Height) / 2);
						textRect.X += image.Width;
						textRect.Width -= image.Width;
						break;
					default:
						at = new Point(content.Left + (content.Width - image.Width) / 2, content.Top + (content.Height - image.Height) / 2);
						break;
				}
				g.DrawImage(image, at.X, at.Y, image.Width, image.Height);
			}
			if (ShowsText)
			{
				TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
					(m_TextAlign == eTextAlign.Left ? TextFormatFlags.Left : TextFormatFlags.HorizontalCenter);
				TextRenderer.DrawText(g, Text, Font, textRect, fore, flags);
			}
			if (HasMenu)
			{
				// The small triangle in the bottom right marks a drop-down.
				int x = Width - ARROW_WIDTH + 2, y = Height - PADDING - 4;
				using (SolidBrush brush = new SolidBrush(fore))
					g.FillPolygon(brush, new Point[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
			}
			if (Focused && ShowFocusCues)
				ControlPaint.DrawFocusRectangle(g, ClientRectangle);
			base.OnPaint(e);
		}
		#endregion
	}
}
