using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Integral.UI.Windows.EquationEditorControls
{
    /// <summary>
    /// This class is necessary because when a combobox is drawn, the edit window of the combo
    /// is the child of the combobox control.  Since we're creating a combobox that only allows
    /// numeric entry, we must subclass the edit window portion of the combobox.
    /// </summary>
    sealed public class ComboEditWindow : NativeWindow
    {
        NumericOnlyComboBox Owner;
        const int WM_PASTE = 0x0302;

        #region Unsafe Code

        /// <summary>
        /// Layout must match the native COMBOBOXINFO structure field for field, or GetComboBoxInfo
        /// fills it wrongly.
        /// </summary>
        struct ComboBoxInfo
        {
            public Int32 cbSize;
            public RECT rcItem;
            public RECT rcButton;
            public Int32 stateButton;
            public IntPtr hwndCombo;
            public IntPtr hwndEdit;
            public IntPtr hwndList;
        }

        struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [DllImport("user32")]
        private static extern bool GetComboBoxInfo(IntPtr hwndCombo,
                                                   ref ComboBoxInfo info);

        #endregion

        ComboBoxInfo cbxinfo = new ComboBoxInfo();

        public ComboEditWindow()
        {
        }

        /// <summary>
        /// This method assigns the handle of the edit window to this
        /// object.  This call actually handles the subclassing.  A handle
        /// that is already assigned is released first with the
        /// ReleaseHandle call.
        /// </summary>
        /// <param name="owner">combobox.</param>
        public void AssignTextBoxHandle(NumericOnlyComboBox owner)
        {
            // Kept as the owner window of the warning box.
            Owner = owner;
            //  Initialize the size of the structure
            cbxinfo.cbSize = Marshal.SizeOf(cbxinfo);
            //  Call the Win32 API command to get the combobxinfo.
            GetComboBoxInfo(Owner.Handle, ref cbxinfo);
            // A combo can recreate its handle, so any old edit window is released before the new
            // one is attached.
            if (!this.Handle.Equals(IntPtr.Zero))
            {
                ReleaseHandle();
            }
            // If GetComboBoxInfo fails, hwndEdit may be zero or stale, and nothing is attached
            // then.
            AssignHandle(cbxinfo.hwndEdit);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE)
            {
                IDataObject iData = Clipboard.GetDataObject();
                // Determines whether data is in a format you can use.
                if (iData.GetData(typeof(String)) is String)
                {
                    String pasteData = (String)Clipboard.GetDataObject().GetData(typeof(String));
                    Boolean is_validPaste = true;
                    foreach(char cSingle in pasteData)
                    {
                        bool isNumericChar = Char.IsDigit(cSingle);
                        bool isDot = cSingle.ToString() == ".";
                        // Repeats the NumericOnlyComboBox key test, because messages sent to the
                        // edit window never reach that OnKeyPress.
                        if(!isNumericChar && !isDot && cSingle != 8 && cSingle != '\r' )
                        {
                            is_validPaste = false;
                            break;
                        }
                    }
                    if (!is_validPaste)
                    {
                        MessageBox.Show(Owner, "Can not paste a non numeric data into numeric-only text box.", "Equation Editor warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    
                }
            }
            // Valid text and every other message go to the native edit window.
            base.WndProc(ref m);
        }
    }
}
