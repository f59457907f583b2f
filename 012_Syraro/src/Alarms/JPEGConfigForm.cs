/*
 * Edits per-system and global JPEG export settings held in LocalCache.Instance. The list shows
 * each cached system as its IP address and name joined by a tab. LoadForm copies the cached values
 * into the controls, once at construction and again on Cancel. Apply and Save write back the
 * branch number of the selected system and the FTP fields, then persist them. The save folder and
 * JPEG quality are saved as soon as they change, and "save for all" copies the selected system's
 * alarm event IDs to every system. List entries are matched to systems by the IP address before
 * the tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Integral.Common.Persistence;
using Syraro;

namespace Syraro.Alarms
{
    public partial class JPEGConfigForm : TabPage
    {
        #region Class fields

        /// <summary>
        /// Index of the list item whose text the tooltip now shows. A value of -1 means none, so
        /// the next hover always sets the tooltip again.
        /// </summary>
        int _toolTipIndex = -1;

        #endregion

        /// <summary>
        /// KeyDown sets this for each keystroke before its KeyPress runs, so KeyPress reads the
        /// flag for the same key.
        /// </summary>
        bool IsBackOrDel = false;

        /// <summary>
        /// Initializes the JPEGConfigForm object.
        /// </summary>
        public JPEGConfigForm()
        {
            InitializeComponent();
            LoadForm();
        }

        private string toolTipInfo
        {
            get;
            set;
        }

        #region Helper methods

        /// <summary>
        /// Clears the list before filling it, so calling this again on Cancel does not add
        /// duplicate entries.
        /// </summary>
        private void LoadForm()
        {
            lBoxSystems.Items.Clear();

            foreach (IIntegralSystem sys in LocalCache.Instance.Systems)
            {
                // The tab separator matters: every handler below splits on '\t' and uses part [0],
                // the IP address, to find the system again.
                lBoxSystems.Items.Add(sys.IpAddress + "\t" + sys.Name);
                
                if (LocalCache.Instance.JPEGSavePath != null)
                {
                    textBoxSavePath.Text = LocalCache.Instance.JPEGSavePath;
                }
            }

            // A cached 0 counts as unset and keeps the designer default of 75. A cached value
            // outside 1 to 100 would make the TrackBar setter throw.
            if (LocalCache.Instance.JPEGQuality != 0)
            {
                trackBarJPEGQuality.Value = LocalCache.Instance.JPEGQuality;
            }

            // A value of 75 shows as "75%".
            lblJPEGQualityValue.Text = trackBarJPEGQuality.Value.ToString() + "%";

            // The text "False" (bool.FalseString) means "not set" in the cache. It loads as an
            // empty box, or as the placeholder URL on the line after next, which mirrors how Apply
            // stores empty fields.
            txtBoxFtpUsername.Text = (LocalCache.Instance.AlarmPopup.FTPUsername == null || LocalCache.Instance.AlarmPopup.FTPUsername == bool.FalseString) ? string.Empty : LocalCache.Instance.AlarmPopup.FTPUsername;
            txtBoxFtpPassword.Text = (LocalCache.Instance.AlarmPopup.FTPPassword == null || LocalCache.Instance.AlarmPopup.FTPPassword == bool.FalseString) ? string.Empty : LocalCache.Instance.AlarmPopup.FTPPassword;
            txtBoxFtpUrl.Text = (LocalCache.Instance.AlarmPopup.FTPURL == null || LocalCache.Instance.AlarmPopup.FTPURL == bool.FalseString) ? "example.com/example" : LocalCache.Instance.AlarmPopup.FTPURL;
            // Ticks the checkbox as well as showing or hiding the FTP fields, so the form matches
            // the cached UseFTP flag.
            ChangeFTPVisibility(LocalCache.Instance.AlarmPopup.UseFTP);
        }


        #endregion

        #region Events

        /// <summary>
        /// MouseMove event handler for the systems list. Displays the full item text in a tooltip window when the mouse 
        /// hovers over it.
        /// </summary>
        private void lBoxSystems_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the pointer is not over an item, and the check on the
            // next line skips that case.
            int currentIndex = lBoxSystems.IndexFromPoint(new Point(e.X, e.Y));

            // The tooltip is set again only when the pointer moves onto a different item, not on
            // every mouse move.
            if (currentIndex >= 0 && currentIndex != _toolTipIndex)
            {
                _toolTipIndex = currentIndex;
                toolTipSystems.SetToolTip(lBoxSystems, lBoxSystems.Items[currentIndex].ToString());
            }
        }

        /// <summary>
        /// MouseLeave event handler for the systems list. Used to set the tooltipIndex field to -1 when
        /// the mouse leaves the control.
        /// </summary>
        private void lBoxSystems_MouseLeave(object sender, EventArgs e)
        {
            _toolTipIndex = -1;
        }

        /// <summary>
        /// Click event handler for the Save button. Applies the values from the control's fields.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Save and Apply run the same code.
            btnApply_Click(sender, e);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            {
                //Saves the branch number for the currently selected system
                if (lBoxSystems.SelectedIndex >= 0)
                {
                    // Part [0] is the IP address. The branch number goes to the first cached
                    // system with that address.
                    string[] sys = lBoxSystems.SelectedItem.ToString().Split('\t');

                    foreach (IIntegralSystem iSys in LocalCache.Instance.Systems)
                    {
                        if (sys[0] == iSys.IpAddress)
                        {
                            LocalCache.Instance.Systems[LocalCache.Instance.Systems.IndexOf(iSys)].BranchNumber = textBoxBranchNum.Text;
                            break;
                        }
                    }
                }

                // Empty username and password are stored as "False". An empty URL, or one still
                // showing the placeholder, is stored as "False" too, so LoadForm reads each of
                // them back as unset.
                LocalCache.Instance.AlarmPopup.FTPUsername = (txtBoxFtpUsername.Text == string.Empty) ? bool.FalseString : txtBoxFtpUsername.Text;
                LocalCache.Instance.AlarmPopup.FTPPassword = (txtBoxFtpPassword.Text == string.Empty) ? bool.FalseString : txtBoxFtpPassword.Text;
                LocalCache.Instance.AlarmPopup.FTPURL = (txtBoxFtpUrl.Text == "example.com/example" || txtBoxFtpUrl.Text == string.Empty) ? bool.FalseString : txtBoxFtpUrl.Text;
                LocalCache.Instance.AlarmPopup.UseFTP = chkBoxUseFtp.Checked;
                // Persists the whole cache. The branch number is written only for the selected
                // system, and only when one is selected.
                LocalCache.Instance.Save();
            }
        }

        /// <summary>
        /// SelectedIndexChanged event handler for the systems list control. Enables the buttons for configuring and
        /// saving an alarm configuration, and sets the value for the branch number.
        /// </summary>
        private void lBoxSystems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing selected: the buttons and the branch number box are left as they are.
            if (lBoxSystems.SelectedIndex < 0)
                return;

            //Enables the buttons that require a valid selected system
            btnConfigAlarms.Enabled = true;
            btnSaveForAll.Enabled = true;


            string[] sys = lBoxSystems.SelectedItem.ToString().Split('\t');

            if (sys.Length <= 0) return;

            // Loads the branch number of the first system whose IP matches the selected entry.
            foreach (IIntegralSystem iSys in LocalCache.Instance.Systems)
            {
                if (sys[0] != iSys.IpAddress)
                    continue;

                //Populates the branch number control for the selected system
                textBoxBranchNum.Text = iSys.BranchNumber;
                break;
            }
        }

        private void btnBrowseSave_Click(object sender, EventArgs e)
        {
            if (folderSavePath.ShowDialog() == DialogResult.OK)
            {
                // Sets the text box and the cached path together and saves at once, without Apply.
                // Cancelling the folder dialog leaves both unchanged.
                LocalCache.Instance.JPEGSavePath = textBoxSavePath.Text = folderSavePath.SelectedPath;
                LocalCache.Instance.Save();
            }
        }

        private void textBoxSavePath_MouseHover(object sender, EventArgs e)
        {
            toolTipSystems.SetToolTip(textBoxSavePath, textBoxSavePath.Text);
        }

        private void textBoxSavePath_MouseClick(object sender, MouseEventArgs e)
        {
            // A click on the read-only path box opens the same folder dialog. The handler does not
            // use its arguments, so nulls are acceptable.
            btnBrowseSave_Click(null, null);
        }

        private void btnConfigAlarms_Click(object sender, EventArgs e)
        {
            AlarmConfig alarmConfig;

            if (lBoxSystems.SelectedIndex < 0)
                return;

            string[] sys = lBoxSystems.SelectedItem.ToString().Split('\t');

            if (sys.Length > 0)
            {
                // A new modal dialog is created on each click and told the IP address of the
                // selected system.
                alarmConfig = new AlarmConfig();

                alarmConfig.SystemIP = sys[0];

                alarmConfig.ShowDialog();
            }
        }

        private void btnSaveForAll_Click(object sender, EventArgs e)
        {
            //Create an IIntegralSystem object to save information from the selected system's configuration
            IIntegralSystem toSave = new IntegralSystem();

            // Does nothing when no system is selected.
            if (lBoxSystems.SelectedIndex >= 0)
            {
                string[] sys = lBoxSystems.SelectedItem.ToString().Split('\t');

                foreach (IIntegralSystem iSys in LocalCache.Instance.Systems)
                {
                    if (sys[0] == iSys.IpAddress)
                    {
                        toSave = LocalCache.Instance.Systems[LocalCache.Instance.Systems.IndexOf(iSys)];
                        break;
                    }
                }

                //Saves the configuration from the selected system to all listed systems
                for (int i = 0; i < LocalCache.Instance.Systems.Count; i++)
                {
                    // Each system gets its own dictionary. The copy constructor is shallow,
                    // though, so every system shares the same List<string> instances as the
                    // source.
                    LocalCache.Instance.Systems[i].AlarmEventIDs = new Dictionary<string, List<string>>(toSave.AlarmEventIDs);
                }

                LocalCache.Instance.Save();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Reloads the controls from the cache, discarding unsaved text edits. Quality and save
            // folder were already saved when they changed, so they stay as set.
            LoadForm();
        }

        private void trackBarJPEGQuality_Scroll(object sender, EventArgs e)
        {
            // Writes and saves the cache on every Scroll event while the thumb moves.
            LocalCache.Instance.JPEGQuality = Convert.ToInt32((sender as TrackBar).Value);
            LocalCache.Instance.Save();
            lblJPEGQualityValue.Text = (sender as TrackBar).Value.ToString() + "%";
        }

        /// <summary>
        /// This method was added to catch anything inside the textbox
        /// that is either not a number, or is not a backspace or delete.
        /// </summary>
        private void textBoxBranchNum_KeyPress(object sender, KeyPressEventArgs e)
        {
            int num = 0;
            if (!IsBackOrDel)
            {
                // Parses the single typed character: '7' passes, while 'a' or '-' is marked
                // handled and never reaches the box. Backspace's '\b' would be blocked too, except
                // while the KeyDown flag is set.
                e.Handled = !int.TryParse(e.KeyChar.ToString(), out num);
            }
        }
        /// <summary>
        /// This method was added to set IsBackOrDel to true if backspace or
        /// delete is pressed.
        /// </summary>
        private void textBoxBranchNum_KeyDown(object sender, KeyEventArgs e)
        {
            // Reset first, so a flag from an earlier Delete or Backspace does not let the next key
            // through.
            IsBackOrDel = false;
            if (e.KeyCode == System.Windows.Forms.Keys.Delete || e.KeyCode == System.Windows.Forms.Keys.Back)
            {
                IsBackOrDel = true;
            }
        }

        private void txtBoxFtpUrl_Leave(object sender, EventArgs e)
        {
            // Shows the placeholder URL when the box is left empty.
            if (txtBoxFtpUrl.Text == string.Empty)
            {
                txtBoxFtpUrl.Text = "example.com/example";
            }
        }

        private void txtBoxFtpUrl_Enter(object sender, EventArgs e)
        {
            // Clears the placeholder when the box gets focus, so the user types into an empty box.
            if (txtBoxFtpUrl.Text == "example.com/example")
            {
                txtBoxFtpUrl.Text = string.Empty;
            }
        }

        private void chkBoxUseFtp_CheckedChanged(object sender, EventArgs e)
        {
            // Shows or hides the FTP fields to match the checkbox.
            ChangeFTPVisibility(chkBoxUseFtp.Checked);
        }

        private void ChangeFTPVisibility(bool ftpEnabled)
        {
            // When LoadForm calls this, setting Checked to a new value fires CheckedChanged, which
            // calls this method once more with the same value. That second call changes nothing,
            // so no further event fires.
            this.chkBoxUseFtp.Checked = ftpEnabled;
            this.lblFtpUsername.Enabled = ftpEnabled;
            this.lblFtpUsername.Visible = ftpEnabled;
            this.txtBoxFtpUsername.Enabled = ftpEnabled;
            this.txtBoxFtpUsername.Visible = ftpEnabled;
            this.lblFtpPassword.Enabled = ftpEnabled;
            this.lblFtpPassword.Visible = ftpEnabled;
            this.txtBoxFtpPassword.Enabled = ftpEnabled;
            this.txtBoxFtpPassword.Visible = ftpEnabled;
            this.lblFtpUrl.Enabled = ftpEnabled;
            this.lblFtpUrl.Visible = ftpEnabled;
            this.txtBoxFtpUrl.Enabled = ftpEnabled;
            this.txtBoxFtpUrl.Visible = ftpEnabled;
        }
        #endregion
    }
}
