/*
 * Shows a note dialog. Save is enabled only while the trimmed text is non-empty and differs from a
 * fixed placeholder phrase; it stores the trimmed text in SavedAlarmNote and then closes. Cancel
 * empties the box and closes, so SavedAlarmNote keeps its earlier value, which is an empty string
 * for a new dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Syraro;

namespace Syraro
{
    public partial class AlarmNote : Form
    {
        #region Class properties
        private string _savedAlarmNote;
        private bool _required;
        public string SavedAlarmNote
        {
            get { return _savedAlarmNote; }
            // Null is ignored and any other value is trimmed, so "  door open " is stored as "door
            // open".
            private set
            {
                if (value != null)
                    _savedAlarmNote = value.Trim();
            }
        }
        #endregion

        public AlarmNote()
        {
            InitializeComponent();
            _savedAlarmNote = string.Empty;
            _required = false;
        }

        public AlarmNote(bool isMassAcknowledged)
            : this()
        {
            _required = isMassAcknowledged;
        }

        private void btnSaveNote_Click(object sender, EventArgs e)
        {
            SavedAlarmNote = txtAlarmNote.Text;
            this.Close();
        }

        private void btnCancelNote_Click(object sender, EventArgs e)
        {
            // The cancel button also carries DialogResult.Cancel, which a caller of ShowDialog can
            // check in place of the note.
            txtAlarmNote.Clear();
            this.Close();
        }

        private void txtAlarmNote_TextChanged(object sender, EventArgs e)
        {
            string note = txtAlarmNote.Text.Trim();

            bool result = true;
            // Text made only of spaces trims to an empty string and so keeps Save disabled.
            result = result && !String.IsNullOrEmpty(note);
            // Text that equals the placeholder phrase after trimming also keeps Save disabled.
            result = result && (note != "Generic Alarm Description...");            

            btnSaveNote.Enabled = result;            
        }
    }
}
