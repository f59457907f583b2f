namespace Syraro.Alarms
{
    partial class JPEGConfigForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JPEGConfigForm));
            this.lblSystems = new System.Windows.Forms.Label();
            this.lBoxSystems = new System.Windows.Forms.ListBox();
            this.toolTipSystems = new System.Windows.Forms.ToolTip(this.components);
            this.lblBranchNumber = new System.Windows.Forms.Label();
            this.textBoxBranchNum = new System.Windows.Forms.TextBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lvlJPEGSavePath = new System.Windows.Forms.Label();
            this.textBoxSavePath = new System.Windows.Forms.TextBox();
            this.folderSavePath = new System.Windows.Forms.FolderBrowserDialog();
            this.btnBrowseSave = new System.Windows.Forms.Button();
            this.lblConfigAlarms = new System.Windows.Forms.Label();
            this.btnConfigAlarms = new System.Windows.Forms.Button();
            this.btnSaveForAll = new System.Windows.Forms.Button();
            this.lvlSaveForAll = new System.Windows.Forms.Label();
            this.trackBarJPEGQuality = new System.Windows.Forms.TrackBar();
            this.lblJPEGQuality = new System.Windows.Forms.Label();
            this.lblJPEGQualityValue = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblFtpUsername = new System.Windows.Forms.Label();
            this.txtBoxFtpUsername = new System.Windows.Forms.TextBox();
            this.lblFtpPassword = new System.Windows.Forms.Label();
            this.txtBoxFtpPassword = new System.Windows.Forms.TextBox();
            this.lblFtpUrl = new System.Windows.Forms.Label();
            this.txtBoxFtpUrl = new System.Windows.Forms.TextBox();
            this.chkBoxUseFtp = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarJPEGQuality)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSystems
            // 
            resources.ApplyResources(this.lblSystems, "lblSystems");
            this.lblSystems.Name = "lblSystems";
            // 
            // lBoxSystems
            // 
            this.lBoxSystems.FormattingEnabled = true;
            resources.ApplyResources(this.lBoxSystems, "lBoxSystems");
            this.lBoxSystems.Name = "lBoxSystems";
            this.lBoxSystems.SelectedIndexChanged += new System.EventHandler(this.lBoxSystems_SelectedIndexChanged);
            this.lBoxSystems.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lBoxSystems_MouseMove);
            this.lBoxSystems.MouseLeave += new System.EventHandler(this.lBoxSystems_MouseLeave);
            // 
            // toolTipSystems
            // 
            this.toolTipSystems.AutoPopDelay = 5000;
            this.toolTipSystems.InitialDelay = 5000;
            this.toolTipSystems.ReshowDelay = 100;
            // 
            // lblBranchNumber
            // 
            resources.ApplyResources(this.lblBranchNumber, "lblBranchNumber");
            this.lblBranchNumber.Name = "lblBranchNumber";
            // 
            // textBoxBranchNum
            // 
            resources.ApplyResources(this.textBoxBranchNum, "textBoxBranchNum");
            this.textBoxBranchNum.Name = "textBoxBranchNum";
            this.textBoxBranchNum.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxBranchNum_KeyDown);
            this.textBoxBranchNum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxBranchNum_KeyPress);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lvlJPEGSavePath
            // 
            resources.ApplyResources(this.lvlJPEGSavePath, "lvlJPEGSavePath");
            this.lvlJPEGSavePath.Name = "lvlJPEGSavePath";
            // 
            // textBoxSavePath
            // 
            resources.ApplyResources(this.textBoxSavePath, "textBoxSavePath");
            this.textBoxSavePath.Name = "textBoxSavePath";
            this.textBoxSavePath.ReadOnly = true;
            this.textBoxSavePath.TabStop = false;
            this.textBoxSavePath.MouseClick += new System.Windows.Forms.MouseEventHandler(this.textBoxSavePath_MouseClick);
            this.textBoxSavePath.MouseHover += new System.EventHandler(this.textBoxSavePath_MouseHover);
            // 
            // btnBrowseSave
            // 
            resources.ApplyResources(this.btnBrowseSave, "btnBrowseSave");
            this.btnBrowseSave.Name = "btnBrowseSave";
            this.btnBrowseSave.TabStop = false;
            this.btnBrowseSave.UseVisualStyleBackColor = true;
            this.btnBrowseSave.Click += new System.EventHandler(this.btnBrowseSave_Click);
            // 
            // lblConfigAlarms
            // 
            resources.ApplyResources(this.lblConfigAlarms, "lblConfigAlarms");
            this.lblConfigAlarms.Name = "lblConfigAlarms";
            // 
            // btnConfigAlarms
            // 
            resources.ApplyResources(this.btnConfigAlarms, "btnConfigAlarms");
            this.btnConfigAlarms.Name = "btnConfigAlarms";
            this.btnConfigAlarms.UseVisualStyleBackColor = true;
            this.btnConfigAlarms.Click += new System.EventHandler(this.btnConfigAlarms_Click);
            // 
            // btnSaveForAll
            // 
            resources.ApplyResources(this.btnSaveForAll, "btnSaveForAll");
            this.btnSaveForAll.Name = "btnSaveForAll";
            this.btnSaveForAll.UseVisualStyleBackColor = true;
            this.btnSaveForAll.Click += new System.EventHandler(this.btnSaveForAll_Click);
            // 
            // lvlSaveForAll
            // 
            resources.ApplyResources(this.lvlSaveForAll, "lvlSaveForAll");
            this.lvlSaveForAll.MaximumSize = new System.Drawing.Size(136, 0);
            this.lvlSaveForAll.Name = "lvlSaveForAll";
            // 
            // trackBarJPEGQuality
            // 
            resources.ApplyResources(this.trackBarJPEGQuality, "trackBarJPEGQuality");
            this.trackBarJPEGQuality.Maximum = 100;
            this.trackBarJPEGQuality.Minimum = 1;
            this.trackBarJPEGQuality.Name = "trackBarJPEGQuality";
            this.trackBarJPEGQuality.TickFrequency = 5;
            this.trackBarJPEGQuality.Value = 75;
            this.trackBarJPEGQuality.Scroll += new System.EventHandler(this.trackBarJPEGQuality_Scroll);
            // 
            // lblJPEGQuality
            // 
            resources.ApplyResources(this.lblJPEGQuality, "lblJPEGQuality");
            this.lblJPEGQuality.Name = "lblJPEGQuality";
            // 
            // lblJPEGQualityValue
            // 
            resources.ApplyResources(this.lblJPEGQualityValue, "lblJPEGQualityValue");
            this.lblJPEGQualityValue.Name = "lblJPEGQualityValue";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblFtpUsername
            // 
            resources.ApplyResources(this.lblFtpUsername, "lblFtpUsername");
            this.lblFtpUsername.Name = "lblFtpUsername";
            // 
            // txtBoxFtpUsername
            // 
            resources.ApplyResources(this.txtBoxFtpUsername, "txtBoxFtpUsername");
            this.txtBoxFtpUsername.Name = "txtBoxFtpUsername";
            // 
            // lblFtpPassword
            // 
            resources.ApplyResources(this.lblFtpPassword, "lblFtpPassword");
            this.lblFtpPassword.Name = "lblFtpPassword";
            // 
            // txtBoxFtpPassword
            // 
            resources.ApplyResources(this.txtBoxFtpPassword, "txtBoxFtpPassword");
            this.txtBoxFtpPassword.Name = "txtBoxFtpPassword";
            // 
            // lblFtpUrl
            // 
            resources.ApplyResources(this.lblFtpUrl, "lblFtpUrl");
            this.lblFtpUrl.Name = "lblFtpUrl";
            // 
            // txtBoxFtpUrl
            // 
            resources.ApplyResources(this.txtBoxFtpUrl, "txtBoxFtpUrl");
            this.txtBoxFtpUrl.Name = "txtBoxFtpUrl";
            this.txtBoxFtpUrl.Leave += new System.EventHandler(this.txtBoxFtpUrl_Leave);
            this.txtBoxFtpUrl.Enter += new System.EventHandler(this.txtBoxFtpUrl_Enter);
            // 
            // chkBoxUseFtp
            // 
            resources.ApplyResources(this.chkBoxUseFtp, "chkBoxUseFtp");
            this.chkBoxUseFtp.Name = "chkBoxUseFtp";
            this.chkBoxUseFtp.UseVisualStyleBackColor = true;
            this.chkBoxUseFtp.CheckedChanged += new System.EventHandler(this.chkBoxUseFtp_CheckedChanged);
            // 
            // JPEGConfigForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.chkBoxUseFtp);
            this.Controls.Add(this.txtBoxFtpUrl);
            this.Controls.Add(this.lblFtpUrl);
            this.Controls.Add(this.txtBoxFtpPassword);
            this.Controls.Add(this.lblFtpPassword);
            this.Controls.Add(this.txtBoxFtpUsername);
            this.Controls.Add(this.lblFtpUsername);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lblJPEGQualityValue);
            this.Controls.Add(this.lblJPEGQuality);
            this.Controls.Add(this.trackBarJPEGQuality);
            this.Controls.Add(this.lvlSaveForAll);
            this.Controls.Add(this.btnSaveForAll);
            this.Controls.Add(this.btnConfigAlarms);
            this.Controls.Add(this.lblConfigAlarms);
            this.Controls.Add(this.btnBrowseSave);
            this.Controls.Add(this.textBoxSavePath);
            this.Controls.Add(this.lvlJPEGSavePath);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.textBoxBranchNum);
            this.Controls.Add(this.lblBranchNumber);
            this.Controls.Add(this.lBoxSystems);
            this.Controls.Add(this.lblSystems);
            this.Name = "JPEGConfigForm";
            ((System.ComponentModel.ISupportInitialize)(this.trackBarJPEGQuality)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblSystems;
        private System.Windows.Forms.ListBox lBoxSystems;
        private System.Windows.Forms.ToolTip toolTipSystems;
        private System.Windows.Forms.Label lblBranchNumber;
        private System.Windows.Forms.TextBox textBoxBranchNum;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lvlJPEGSavePath;
        private System.Windows.Forms.TextBox textBoxSavePath;
        private System.Windows.Forms.FolderBrowserDialog folderSavePath;
        private System.Windows.Forms.Button btnBrowseSave;
        private System.Windows.Forms.Label lblConfigAlarms;
        private System.Windows.Forms.Button btnConfigAlarms;
        private System.Windows.Forms.Button btnSaveForAll;
        private System.Windows.Forms.Label lvlSaveForAll;
        private System.Windows.Forms.TrackBar trackBarJPEGQuality;
        private System.Windows.Forms.Label lblJPEGQuality;
        private System.Windows.Forms.Label lblJPEGQualityValue;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblFtpUsername;
        private System.Windows.Forms.TextBox txtBoxFtpUsername;
        private System.Windows.Forms.Label lblFtpPassword;
        private System.Windows.Forms.TextBox txtBoxFtpPassword;
        private System.Windows.Forms.Label lblFtpUrl;
        private System.Windows.Forms.TextBox txtBoxFtpUrl;
        private System.Windows.Forms.CheckBox chkBoxUseFtp;
    }
}
