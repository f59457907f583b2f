using System.Drawing;
using System.Windows.Forms;

namespace ServerCacheConversionWizard
{
    /// <summary>
    /// Step 2 of the wizard: whether the existing cache file is copied to a .backup file before
    /// it is replaced.
    /// </summary>
    public class BackupPanel : UserControl
    {
        private readonly RadioButton _rbBackup;
        private readonly RadioButton _rbNoBackup;

        public BackupPanel()
        {
            Size = new Size(473, 190);
            _rbBackup = new RadioButton();
            _rbBackup.AutoSize = true;
            _rbBackup.Checked = true;
            _rbBackup.Location = new Point(20, 20);
            _rbBackup.TabIndex = 0;
            _rbBackup.TabStop = true;
            _rbBackup.Text = "Back up the existing cache file";
            _rbBackup.UseVisualStyleBackColor = true;

            _rbNoBackup = new RadioButton();
            _rbNoBackup.AutoSize = true;
            _rbNoBackup.Location = new Point(20, 50);
            _rbNoBackup.TabIndex = 1;
            _rbNoBackup.Text = "Do not back up the existing cache file";
            _rbNoBackup.UseVisualStyleBackColor = true;

            Controls.Add(_rbBackup);
            Controls.Add(_rbNoBackup);
        }

        /// <summary>
        /// True when the user chose to back up the existing cache.
        /// </summary>
        public bool Backup
        {
            get { return _rbBackup.Checked; }
        }
    }
}
