using System;
using System.Windows.Forms;
using System.Drawing;

namespace Integral.UI.Windows.EquationEditorControls
{
	/// <summary>
	/// Maps a value type to an input control; every control but the date picker starts hidden and
	/// gets a unique name.
	/// </summary>
	public class EquationPropertyToWindowsControl
	{
		/// <summary>
		/// Shared by all callers and only ever incremented, so control names are never reused
		/// within a process.
		/// </summary>
		static int ctrlID=0;
		/// <summary>
		/// Converts the type of an Equation property to a Windows control:
		/// the control that takes the value in the SET editor, with the value check its input type needs.
		/// </summary>
		public static Control ToControl(Type type )
		{
			Control windowsControl=null;

            // Used only by the array test below; it is read before any type check, and a type whose
            // BaseType is null is not treated as an array.
            Type baseType = type.BaseType;

            // Matched by short type name only, so other numeric types such as Decimal or Byte fall
            // through to a plain TextBox.
            if (type.Name.CompareTo("Single") == 0
                || type.Name.CompareTo("Double") == 0
                || type.Name.CompareTo("Int16") == 0
                || type.Name.CompareTo("Int64") == 0
                || type.Name.CompareTo("Int32") == 0
                )
            {
                //invalid input need to handle before condition
                windowsControl = new NumericOnlyTextBox();
                windowsControl.Name = "NumericTextBox" + (ctrlID++);
                windowsControl.Size = new Size(20, 10);
                windowsControl.Visible = false;
                return windowsControl;
            }           

            if (type.Name.CompareTo("DateTime") == 0 
                || type.Name.CompareTo("DateTime[]") == 0
                )
            {
                //invalid input need to handle before condition
                windowsControl = new DateTimePicker();
                // The custom format follows the current thread culture, short date then long time,
                // so the text shown differs between cultures.
                System.Globalization.DateTimeFormatInfo info = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                string dateTimeFormat = string.Format("{0} {1}",info.ShortDatePattern ,info.LongTimePattern );
                (windowsControl as DateTimePicker).Format = DateTimePickerFormat.Custom;
               (windowsControl as DateTimePicker).CustomFormat = dateTimeFormat;
                
                windowsControl.Name = "DateTime" + (ctrlID++);
                windowsControl.Size = new Size(20,10);
                return windowsControl;
            }

            if( type.Name.CompareTo("ArrayList") == 0
                ||(baseType != null && baseType.Name.CompareTo("Array") == 0)
                )
			{
                // Every array except String[] gets the digits-only combo; a string list accepts
                // any text.
                if (type.Name.CompareTo("String[]") != 0)
                {
                    //if numeric type Combo
                    windowsControl = new NumericOnlyComboBox();
                }
                else
                {
                    //if Any Type Combo
                    windowsControl = new ComboBox();
                }

				windowsControl.Name = "ComboBox" + (ctrlID++);
				windowsControl.Size = new Size(20,10);
                windowsControl.Visible = false;
			    return windowsControl;
			}

           
			// Default for every type not matched above.
			windowsControl = new TextBox();
			windowsControl.Name = "TextBox" + (ctrlID++);
			windowsControl.Size = new Size(20,10);
            windowsControl.Visible = false;
			return windowsControl;
		}
	}

    /// <summary>
    /// Numeric only allowed Control
    /// </summary>
    public class NumericOnlyTextBox : TextBox
    {
        /// <summary>
        /// This overrides the OnKeyPress method so that we can
        /// make sure only numeric characters may be entered?
        /// </summary>
        /// <param name="e">arguments.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Check for a naughty character in the KeyPress event.
            bool isNumericChar = Char.IsDigit(e.KeyChar);
            // Only '.' counts as a decimal point, whatever the culture; several dots and a leading
            // minus sign are never checked or allowed.
            bool isDot = e.KeyChar.ToString() == (".");

            //range check here
            if (!isNumericChar && !isDot && e.KeyChar != 8 && e.KeyChar != '\r' )
            {
                // Stop the character from being entered into the control since it is illegal.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Override Wndpro to stop pasting 
        /// </summary>
        protected override void  WndProc(ref Message m)
        {
            // The paste is checked one character at a time through OnKeyPress, so it follows the
            // same rules as typing.
            const int WM_PASTE = 0x0302;
             //WM_PASTE
            if (m.Msg == WM_PASTE)
            {
                IDataObject iData = Clipboard.GetDataObject();
                // Determines whether data is in a format you can use.
                if (iData.GetData(typeof(String)) is String)
                {
                    // An empty string passes the check and is pasted.
                    String pasteData = (String)Clipboard.GetDataObject().GetData(typeof(String));

                    Boolean is_validPaste = true;
                    foreach (char cSingle in pasteData)
                    {
                        KeyPressEventArgs keyPressE = new KeyPressEventArgs(cSingle);
                        keyPressE.Handled = false;
                        this.OnKeyPress(keyPressE);
                        if (keyPressE.Handled)
                        {
                            is_validPaste = false;
                            break;
                        }
                    }
                    if (!is_validPaste)
                    {
                        MessageBox.Show(this, "Can not paste a non numeric data into numeric-only text box.", "Equation Editor warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        // Returning before base.WndProc drops the whole paste; nothing is
                        // inserted.
                        return;
                    }
                   
                }
            }
            // Let the standard control do the paste operation.
            base.WndProc( ref m);
        }
    }

    /// <summary>
    /// Typing is filtered here, but pasting goes to the separate edit window, so ComboEditWindow
    /// checks it.
    /// </summary>
    public class NumericOnlyComboBox : ComboBox
    {

        ComboEditWindow EditBox = new ComboEditWindow();

        /// <summary>
        /// This override assigns a new handle to the edit window
        /// portion of the combobox.
        /// </summary>
        /// <param name="e">arguments.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The edit child exists only once the combo handle does, and a new handle means a new
            // edit window, so this runs on every handle creation.
            EditBox.AssignTextBoxHandle(this);
        }

        /// <summary>
        /// This overrides the OnKeyPress method so that we can
        /// make sure only numeric characters may be entered?
        /// </summary>
        /// <param name="e">arguments.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Check for a naughty character in the KeyPress event.
            bool isNumericChar = Char.IsDigit(e.KeyChar);
            bool isDot = e.KeyChar.ToString() == ".";

            //range check here
            if (!isNumericChar && !isDot && e.KeyChar != 8 && e.KeyChar != '\r')
            {
                // Stop the character from being entered into the control since it is illegal.
                e.Handled = true;
            }
        }
    }

}
