namespace Syraro.Tasks.Setup
{
    partial class SettingsForm
    {
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.TabPage tabPageBandwidthControl;
        private System.Windows.Forms.TabPage tabPageGeneralSettings;
        private System.Windows.Forms.TabPage tabPageSync;
        private System.Windows.Forms.GroupBox gbBandwidth;
        private System.Windows.Forms.Label labelTest;
        private System.Windows.Forms.Label labelBandwidthDescription;
        private System.Windows.Forms.TrackBar trackBarBandwidth;
        private System.Windows.Forms.GroupBox gbGeneralSettings;
        private System.Windows.Forms.CheckBox cbOpenPrevious;
        private System.Windows.Forms.Timer tmrBand;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label labelSyncSettings;
        private System.Windows.Forms.Button buttonExportSettings;
        private System.Windows.Forms.SaveFileDialog saveFileDialogSync;
        private System.Windows.Forms.Button buttonImportSettings;
        private System.Windows.Forms.OpenFileDialog openFileDialogSync;
        private System.Windows.Forms.Label labelStatusInformation;
        private System.Windows.Forms.ComboBox languageBox;
        private System.Windows.Forms.Label labelLanguage;
        private System.Windows.Forms.Label labelLine1;
        private System.Windows.Forms.Label labelTimeFormat;
        private System.Windows.Forms.Label labelLine2;
        private System.Windows.Forms.RadioButton radioButtonGmt;
        private System.Windows.Forms.RadioButton radioButtonRecorder;
        private System.Windows.Forms.RadioButton radioButtonLocal;
        private System.Windows.Forms.GroupBox gbSyncSettings;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonImportSystems;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxRequireAlarmNote;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnLoadGlobal;
        private System.Windows.Forms.Button btnSaveGlobal;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panelGeneralSettings;
        private System.Windows.Forms.Panel panelSync;
        private System.Windows.Forms.CheckBox checkBoxEnableAlarmPauseTimeout;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.GroupBox gbThrottleOverride;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.RadioButton rbThrottleSystem;
        private System.Windows.Forms.RadioButton rbThrottleAll;
        private System.Windows.Forms.CheckBox cbAllowOverride;
        private System.Windows.Forms.GroupBox gbDwellInfo;
        private System.Windows.Forms.Label lblOverrideDwell;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown tbOverrideLength;
        private System.Windows.Forms.NumericUpDown tbReOverrideLength;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button buttonSharedSettings;
        private System.Windows.Forms.CheckBox checkBoxEnableSharedSettings;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.NumericUpDown numDXNoVideoInterval;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Panel panelBandwidth;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel8;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel7;
        private System.Windows.Forms.CheckBox checkBoxForceGdi;
        private System.Windows.Forms.TabPage tabPageExport;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.GroupBox groupBoxExport;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.SaveFileDialog saveFileDialogExport;
        private System.Windows.Forms.TextBox textBoxAlarmExportPath;
        private System.Windows.Forms.Button buttonSaveAlarmExports;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Panel panelExport;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelExport;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.RadioButton radioButtonSimpleEmail;
        private System.Windows.Forms.RadioButton radioButtonAdvancedEmail;
        private System.Windows.Forms.Panel panelExportAdvanced;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox textBoxSmtpPassword;
        private System.Windows.Forms.TextBox textBoxSmtpUsername;
        private System.Windows.Forms.TextBox textBoxSmtpPort;
        private System.Windows.Forms.TextBox textBoxSmtpServer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label labelEmailFrom;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox textBoxEmailTo;
        private System.Windows.Forms.TextBox textBoxEmailBody;
        private System.Windows.Forms.TextBox textBoxEmailSubject;
        private System.Windows.Forms.TextBox textBoxEmailFrom;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.CheckBox checkBoxDisableCreateGroups;
        private System.Windows.Forms.CheckBox checkBoxAutoClearAckAlarms;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel9;
        private System.Windows.Forms.NumericUpDown numericUpDownRecallList;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox txtSyncLocation;
        private System.Windows.Forms.ComboBox cmbAutoSync;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.GroupBox grpbxCameraRestrictions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.CheckBox cbEnableRemoteMode;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.RadioButton rdbtn1Camera;
        private System.Windows.Forms.RadioButton rdbtn4Cameras;
        private System.Windows.Forms.RadioButton rdbtn9Cameras;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel10;
        private System.Windows.Forms.Label lblMaxCameras;
        private System.Windows.Forms.NumericUpDown tbMaxCameraStreams;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.CheckBox cbEnableCameraRestrictions;
        private System.Windows.Forms.CheckBox chkUpdates;
        private System.Windows.Forms.CheckBox checkBoxLowBandwidth;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabPageGeneralSettings = new System.Windows.Forms.TabPage();
            this.gbGeneralSettings = new System.Windows.Forms.GroupBox();
            this.panelGeneralSettings = new System.Windows.Forms.Panel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbOpenPrevious = new System.Windows.Forms.CheckBox();
            this.checkBoxRequireAlarmNote = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableAlarmPauseTimeout = new System.Windows.Forms.CheckBox();
            this.checkBoxForceGdi = new System.Windows.Forms.CheckBox();
            this.checkBoxDisableCreateGroups = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoClearAckAlarms = new System.Windows.Forms.CheckBox();
            this.chkUpdates = new System.Windows.Forms.CheckBox();
            this.checkBoxLowBandwidth = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel9 = new System.Windows.Forms.FlowLayoutPanel();
            this.numericUpDownRecallList = new System.Windows.Forms.NumericUpDown();
            this.label29 = new System.Windows.Forms.Label();
            this.labelLine1 = new System.Windows.Forms.Label();
            this.labelLanguage = new System.Windows.Forms.Label();
            this.languageBox = new System.Windows.Forms.ComboBox();
            this.labelLine2 = new System.Windows.Forms.Label();
            this.labelTimeFormat = new System.Windows.Forms.Label();
            this.radioButtonLocal = new System.Windows.Forms.RadioButton();
            this.radioButtonRecorder = new System.Windows.Forms.RadioButton();
            this.radioButtonGmt = new System.Windows.Forms.RadioButton();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.numDXNoVideoInterval = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.tabPageBandwidthControl = new System.Windows.Forms.TabPage();
            this.gbBandwidth = new System.Windows.Forms.GroupBox();
            this.panelBandwidth = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.trackBarBandwidth = new System.Windows.Forms.TrackBar();
            this.labelTest = new System.Windows.Forms.Label();
            this.labelBandwidthDescription = new System.Windows.Forms.Label();
            this.flowLayoutPanel7 = new System.Windows.Forms.FlowLayoutPanel();
            this.gbThrottleOverride = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.cbAllowOverride = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.rbThrottleAll = new System.Windows.Forms.RadioButton();
            this.rbThrottleSystem = new System.Windows.Forms.RadioButton();
            this.gbDwellInfo = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel8 = new System.Windows.Forms.FlowLayoutPanel();
            this.label5 = new System.Windows.Forms.Label();
            this.tbReOverrideLength = new System.Windows.Forms.NumericUpDown();
            this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblOverrideDwell = new System.Windows.Forms.Label();
            this.tbOverrideLength = new System.Windows.Forms.NumericUpDown();
            this.grpbxCameraRestrictions = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.cbEnableRemoteMode = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label35 = new System.Windows.Forms.Label();
            this.rdbtn1Camera = new System.Windows.Forms.RadioButton();
            this.rdbtn4Cameras = new System.Windows.Forms.RadioButton();
            this.rdbtn9Cameras = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel10 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblMaxCameras = new System.Windows.Forms.Label();
            this.tbMaxCameraStreams = new System.Windows.Forms.NumericUpDown();
            this.cbEnableCameraRestrictions = new System.Windows.Forms.CheckBox();
            this.tabPageSync = new System.Windows.Forms.TabPage();
            this.gbSyncSettings = new System.Windows.Forms.GroupBox();
            this.panelSync = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.txtSyncLocation = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbAutoSync = new System.Windows.Forms.ComboBox();
            this.labelSyncSettings = new System.Windows.Forms.Label();
            this.btnLoadGlobal = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSaveGlobal = new System.Windows.Forms.Button();
            this.buttonImportSettings = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonExportSettings = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonImportSystems = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonSharedSettings = new System.Windows.Forms.Button();
            this.checkBoxEnableSharedSettings = new System.Windows.Forms.CheckBox();
            this.label33 = new System.Windows.Forms.Label();
            this.tabPageExport = new System.Windows.Forms.TabPage();
            this.groupBoxExport = new System.Windows.Forms.GroupBox();
            this.panelExport = new System.Windows.Forms.Panel();
            this.flowLayoutPanelExport = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.panelExportAdvanced = new System.Windows.Forms.Panel();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.label20 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.textBoxAlarmExportPath = new System.Windows.Forms.TextBox();
            this.buttonSaveAlarmExports = new System.Windows.Forms.Button();
            this.label32 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.radioButtonSimpleEmail = new System.Windows.Forms.RadioButton();
            this.radioButtonAdvancedEmail = new System.Windows.Forms.RadioButton();
            this.textBoxSmtpPassword = new System.Windows.Forms.TextBox();
            this.textBoxSmtpUsername = new System.Windows.Forms.TextBox();
            this.textBoxSmtpPort = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.textBoxSmtpServer = new System.Windows.Forms.TextBox();
            this.textBoxEmailBody = new System.Windows.Forms.TextBox();
            this.textBoxEmailSubject = new System.Windows.Forms.TextBox();
            this.textBoxEmailFrom = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.labelEmailFrom = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.textBoxEmailTo = new System.Windows.Forms.TextBox();
            this.tmrBand = new System.Windows.Forms.Timer(this.components);
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.saveFileDialogSync = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialogSync = new System.Windows.Forms.OpenFileDialog();
            this.labelStatusInformation = new System.Windows.Forms.Label();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.button4 = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.button5 = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.button6 = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.saveFileDialogExport = new System.Windows.Forms.SaveFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabControlMain.SuspendLayout();
            this.tabPageGeneralSettings.SuspendLayout();
            this.gbGeneralSettings.SuspendLayout();
            this.panelGeneralSettings.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecallList)).BeginInit();
            this.flowLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDXNoVideoInterval)).BeginInit();
            this.tabPageBandwidthControl.SuspendLayout();
            this.gbBandwidth.SuspendLayout();
            this.panelBandwidth.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBandwidth)).BeginInit();
            this.flowLayoutPanel7.SuspendLayout();
            this.gbThrottleOverride.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            this.gbDwellInfo.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbReOverrideLength)).BeginInit();
            this.flowLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbOverrideLength)).BeginInit();
            this.grpbxCameraRestrictions.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbMaxCameraStreams)).BeginInit();
            this.tabPageSync.SuspendLayout();
            this.gbSyncSettings.SuspendLayout();
            this.panelSync.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabPageExport.SuspendLayout();
            this.groupBoxExport.SuspendLayout();
            this.panelExport.SuspendLayout();
            this.flowLayoutPanelExport.SuspendLayout();
            this.panelExportAdvanced.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlMain
            // 
            resources.ApplyResources(this.tabControlMain, "tabControlMain");
            this.tabControlMain.Controls.Add(this.tabPageGeneralSettings);
            this.tabControlMain.Controls.Add(this.tabPageBandwidthControl);
            this.tabControlMain.Controls.Add(this.tabPageSync);
            this.tabControlMain.Controls.Add(this.tabPageExport);
            this.tabControlMain.Multiline = true;
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            // 
            // tabPageGeneralSettings
            // 
            this.tabPageGeneralSettings.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageGeneralSettings.Controls.Add(this.gbGeneralSettings);
            resources.ApplyResources(this.tabPageGeneralSettings, "tabPageGeneralSettings");
            this.tabPageGeneralSettings.Name = "tabPageGeneralSettings";
            // 
            // gbGeneralSettings
            // 
            this.gbGeneralSettings.Controls.Add(this.panelGeneralSettings);
            resources.ApplyResources(this.gbGeneralSettings, "gbGeneralSettings");
            this.gbGeneralSettings.Name = "gbGeneralSettings";
            this.gbGeneralSettings.TabStop = false;
            // 
            // panelGeneralSettings
            // 
            resources.ApplyResources(this.panelGeneralSettings, "panelGeneralSettings");
            this.panelGeneralSettings.Controls.Add(this.flowLayoutPanel2);
            this.panelGeneralSettings.Name = "panelGeneralSettings";
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.cbOpenPrevious);
            this.flowLayoutPanel2.Controls.Add(this.checkBoxRequireAlarmNote);
            this.flowLayoutPanel2.Controls.Add(this.checkBoxEnableAlarmPauseTimeout);
            this.flowLayoutPanel2.Controls.Add(this.checkBoxForceGdi);
            this.flowLayoutPanel2.Controls.Add(this.checkBoxDisableCreateGroups);
            this.flowLayoutPanel2.Controls.Add(this.checkBoxAutoClearAckAlarms);
            this.flowLayoutPanel2.Controls.Add(this.chkUpdates);
            this.flowLayoutPanel2.Controls.Add(this.checkBoxLowBandwidth);
            this.flowLayoutPanel2.Controls.Add(this.flowLayoutPanel9);
            this.flowLayoutPanel2.Controls.Add(this.labelLine1);
            this.flowLayoutPanel2.Controls.Add(this.labelLanguage);
            this.flowLayoutPanel2.Controls.Add(this.languageBox);
            this.flowLayoutPanel2.Controls.Add(this.labelLine2);
            this.flowLayoutPanel2.Controls.Add(this.labelTimeFormat);
            this.flowLayoutPanel2.Controls.Add(this.radioButtonLocal);
            this.flowLayoutPanel2.Controls.Add(this.radioButtonRecorder);
            this.flowLayoutPanel2.Controls.Add(this.radioButtonGmt);
            this.flowLayoutPanel2.Controls.Add(this.label8);
            this.flowLayoutPanel2.Controls.Add(this.label9);
            this.flowLayoutPanel2.Controls.Add(this.flowLayoutPanel4);
            this.flowLayoutPanel2.Controls.Add(this.label11);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // cbOpenPrevious
            // 
            resources.ApplyResources(this.cbOpenPrevious, "cbOpenPrevious");
            this.cbOpenPrevious.Name = "cbOpenPrevious";
            this.cbOpenPrevious.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // checkBoxRequireAlarmNote
            // 
            resources.ApplyResources(this.checkBoxRequireAlarmNote, "checkBoxRequireAlarmNote");
            this.checkBoxRequireAlarmNote.Name = "checkBoxRequireAlarmNote";
            this.checkBoxRequireAlarmNote.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // checkBoxEnableAlarmPauseTimeout
            // 
            resources.ApplyResources(this.checkBoxEnableAlarmPauseTimeout, "checkBoxEnableAlarmPauseTimeout");
            this.checkBoxEnableAlarmPauseTimeout.Name = "checkBoxEnableAlarmPauseTimeout";
            this.checkBoxEnableAlarmPauseTimeout.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // checkBoxForceGdi
            // 
            resources.ApplyResources(this.checkBoxForceGdi, "checkBoxForceGdi");
            this.checkBoxForceGdi.Name = "checkBoxForceGdi";
            this.checkBoxForceGdi.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // checkBoxDisableCreateGroups
            // 
            resources.ApplyResources(this.checkBoxDisableCreateGroups, "checkBoxDisableCreateGroups");
            this.checkBoxDisableCreateGroups.Name = "checkBoxDisableCreateGroups";
            this.checkBoxDisableCreateGroups.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // checkBoxAutoClearAckAlarms
            // 
            resources.ApplyResources(this.checkBoxAutoClearAckAlarms, "checkBoxAutoClearAckAlarms");
            this.checkBoxAutoClearAckAlarms.Name = "checkBoxAutoClearAckAlarms";
            this.checkBoxAutoClearAckAlarms.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // chkUpdates
            // 
            resources.ApplyResources(this.chkUpdates, "chkUpdates");
            this.chkUpdates.Name = "chkUpdates";
            this.chkUpdates.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // checkBoxLowBandwidth
            // 
            resources.ApplyResources(this.checkBoxLowBandwidth, "checkBoxLowBandwidth");
            this.checkBoxLowBandwidth.Name = "checkBoxLowBandwidth";
            this.checkBoxLowBandwidth.UseVisualStyleBackColor = true;
            this.checkBoxLowBandwidth.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // flowLayoutPanel9
            // 
            resources.ApplyResources(this.flowLayoutPanel9, "flowLayoutPanel9");
            this.flowLayoutPanel9.Controls.Add(this.numericUpDownRecallList);
            this.flowLayoutPanel9.Controls.Add(this.label29);
            this.flowLayoutPanel9.Name = "flowLayoutPanel9";
            // 
            // numericUpDownRecallList
            // 
            resources.ApplyResources(this.numericUpDownRecallList, "numericUpDownRecallList");
            this.numericUpDownRecallList.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownRecallList.Name = "numericUpDownRecallList";
            this.numericUpDownRecallList.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownRecallList.ValueChanged += new System.EventHandler(this.OnUpdateButtonStates);
            this.numericUpDownRecallList.Leave += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.Name = "label29";
            // 
            // labelLine1
            // 
            this.labelLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelLine1, "labelLine1");
            this.labelLine1.Name = "labelLine1";
            // 
            // labelLanguage
            // 
            resources.ApplyResources(this.labelLanguage, "labelLanguage");
            this.labelLanguage.Name = "labelLanguage";
            // 
            // languageBox
            // 
            this.languageBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageBox.FormattingEnabled = true;
            resources.ApplyResources(this.languageBox, "languageBox");
            this.languageBox.Name = "languageBox";
            this.languageBox.Sorted = true;
            this.languageBox.SelectedIndexChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // labelLine2
            // 
            this.labelLine2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelLine2, "labelLine2");
            this.labelLine2.Name = "labelLine2";
            // 
            // labelTimeFormat
            // 
            resources.ApplyResources(this.labelTimeFormat, "labelTimeFormat");
            this.labelTimeFormat.Name = "labelTimeFormat";
            // 
            // radioButtonLocal
            // 
            resources.ApplyResources(this.radioButtonLocal, "radioButtonLocal");
            this.radioButtonLocal.Name = "radioButtonLocal";
            this.radioButtonLocal.TabStop = true;
            this.radioButtonLocal.Tag = Syraro.Properties.Resources.SystemList_SystemNumber;
            this.radioButtonLocal.UseVisualStyleBackColor = false;
            this.radioButtonLocal.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // radioButtonRecorder
            // 
            resources.ApplyResources(this.radioButtonRecorder, "radioButtonRecorder");
            this.radioButtonRecorder.Name = "radioButtonRecorder";
            this.radioButtonRecorder.TabStop = true;
            this.radioButtonRecorder.Tag = Syraro.Properties.Resources.SystemList_SystemNumber;
            this.radioButtonRecorder.UseVisualStyleBackColor = true;
            this.radioButtonRecorder.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // radioButtonGmt
            // 
            resources.ApplyResources(this.radioButtonGmt, "radioButtonGmt");
            this.radioButtonGmt.Name = "radioButtonGmt";
            this.radioButtonGmt.TabStop = true;
            this.radioButtonGmt.Tag = Syraro.Properties.Resources.SystemList_SystemNumber;
            this.radioButtonGmt.UseVisualStyleBackColor = true;
            this.radioButtonGmt.CheckedChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // label8
            // 
            this.label8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // flowLayoutPanel4
            // 
            resources.ApplyResources(this.flowLayoutPanel4, "flowLayoutPanel4");
            this.flowLayoutPanel4.Controls.Add(this.numDXNoVideoInterval);
            this.flowLayoutPanel4.Controls.Add(this.label10);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            // 
            // numDXNoVideoInterval
            // 
            resources.ApplyResources(this.numDXNoVideoInterval, "numDXNoVideoInterval");
            this.numDXNoVideoInterval.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numDXNoVideoInterval.Name = "numDXNoVideoInterval";
            this.numDXNoVideoInterval.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numDXNoVideoInterval.ValueChanged += new System.EventHandler(this.OnUpdateButtonStates);
            this.numDXNoVideoInterval.Leave += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // tabPageBandwidthControl
            // 
            resources.ApplyResources(this.tabPageBandwidthControl, "tabPageBandwidthControl");
            this.tabPageBandwidthControl.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageBandwidthControl.Controls.Add(this.gbBandwidth);
            this.tabPageBandwidthControl.Name = "tabPageBandwidthControl";
            // 
            // gbBandwidth
            // 
            resources.ApplyResources(this.gbBandwidth, "gbBandwidth");
            this.gbBandwidth.BackColor = System.Drawing.SystemColors.Control;
            this.gbBandwidth.Controls.Add(this.panelBandwidth);
            this.gbBandwidth.Name = "gbBandwidth";
            this.gbBandwidth.TabStop = false;
            // 
            // panelBandwidth
            // 
            resources.ApplyResources(this.panelBandwidth, "panelBandwidth");
            this.panelBandwidth.Controls.Add(this.tableLayoutPanel1);
            this.panelBandwidth.Name = "panelBandwidth";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.trackBarBandwidth, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelTest, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelBandwidthDescription, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel7, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.grpbxCameraRestrictions, 0, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // trackBarBandwidth
            // 
            resources.ApplyResources(this.trackBarBandwidth, "trackBarBandwidth");
            this.trackBarBandwidth.LargeChange = 100;
            this.trackBarBandwidth.Maximum = 0;
            this.trackBarBandwidth.Minimum = -10000;
            this.trackBarBandwidth.Name = "trackBarBandwidth";
            this.trackBarBandwidth.SmallChange = 10;
            this.trackBarBandwidth.TickFrequency = 1000;
            this.trackBarBandwidth.Scroll += new System.EventHandler(this.TrackBarBandwidth_Scroll);
            // 
            // labelTest
            // 
            resources.ApplyResources(this.labelTest, "labelTest");
            this.labelTest.Name = "labelTest";
            // 
            // labelBandwidthDescription
            // 
            resources.ApplyResources(this.labelBandwidthDescription, "labelBandwidthDescription");
            this.labelBandwidthDescription.Name = "labelBandwidthDescription";
            // 
            // flowLayoutPanel7
            // 
            resources.ApplyResources(this.flowLayoutPanel7, "flowLayoutPanel7");
            this.flowLayoutPanel7.Controls.Add(this.gbThrottleOverride);
            this.flowLayoutPanel7.Controls.Add(this.gbDwellInfo);
            this.flowLayoutPanel7.Name = "flowLayoutPanel7";
            // 
            // gbThrottleOverride
            // 
            resources.ApplyResources(this.gbThrottleOverride, "gbThrottleOverride");
            this.gbThrottleOverride.Controls.Add(this.tableLayoutPanel4);
            this.gbThrottleOverride.Name = "gbThrottleOverride";
            this.gbThrottleOverride.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.cbAllowOverride, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel5, 0, 1);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // cbAllowOverride
            // 
            resources.ApplyResources(this.cbAllowOverride, "cbAllowOverride");
            this.cbAllowOverride.Name = "cbAllowOverride";
            this.cbAllowOverride.UseVisualStyleBackColor = true;
            this.cbAllowOverride.CheckedChanged += new System.EventHandler(this.cbAllowOverride_CheckedChanged);
            // 
            // flowLayoutPanel5
            // 
            resources.ApplyResources(this.flowLayoutPanel5, "flowLayoutPanel5");
            this.flowLayoutPanel5.Controls.Add(this.rbThrottleAll);
            this.flowLayoutPanel5.Controls.Add(this.rbThrottleSystem);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            // 
            // rbThrottleAll
            // 
            resources.ApplyResources(this.rbThrottleAll, "rbThrottleAll");
            this.rbThrottleAll.Name = "rbThrottleAll";
            this.rbThrottleAll.TabStop = true;
            this.rbThrottleAll.UseVisualStyleBackColor = true;
            this.rbThrottleAll.CheckedChanged += new System.EventHandler(this.rbThrottleAll_CheckedChanged);
            // 
            // rbThrottleSystem
            // 
            resources.ApplyResources(this.rbThrottleSystem, "rbThrottleSystem");
            this.rbThrottleSystem.Name = "rbThrottleSystem";
            this.rbThrottleSystem.TabStop = true;
            this.rbThrottleSystem.UseVisualStyleBackColor = true;
            // 
            // gbDwellInfo
            // 
            resources.ApplyResources(this.gbDwellInfo, "gbDwellInfo");
            this.gbDwellInfo.Controls.Add(this.tableLayoutPanel5);
            this.gbDwellInfo.Name = "gbDwellInfo";
            this.gbDwellInfo.TabStop = false;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.flowLayoutPanel8, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.flowLayoutPanel6, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // flowLayoutPanel8
            // 
            resources.ApplyResources(this.flowLayoutPanel8, "flowLayoutPanel8");
            this.flowLayoutPanel8.Controls.Add(this.label5);
            this.flowLayoutPanel8.Controls.Add(this.tbReOverrideLength);
            this.flowLayoutPanel8.Name = "flowLayoutPanel8";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tbReOverrideLength
            // 
            resources.ApplyResources(this.tbReOverrideLength, "tbReOverrideLength");
            this.tbReOverrideLength.Maximum = new decimal(new int[] {
            -2147473650,
            0,
            0,
            0});
            this.tbReOverrideLength.Name = "tbReOverrideLength";
            this.tbReOverrideLength.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbOverrideLength_KeyUp);
            // 
            // flowLayoutPanel6
            // 
            resources.ApplyResources(this.flowLayoutPanel6, "flowLayoutPanel6");
            this.flowLayoutPanel6.Controls.Add(this.lblOverrideDwell);
            this.flowLayoutPanel6.Controls.Add(this.tbOverrideLength);
            this.flowLayoutPanel6.Name = "flowLayoutPanel6";
            // 
            // lblOverrideDwell
            // 
            resources.ApplyResources(this.lblOverrideDwell, "lblOverrideDwell");
            this.lblOverrideDwell.Name = "lblOverrideDwell";
            // 
            // tbOverrideLength
            // 
            resources.ApplyResources(this.tbOverrideLength, "tbOverrideLength");
            this.tbOverrideLength.Maximum = new decimal(new int[] {
            -2147473650,
            0,
            0,
            0});
            this.tbOverrideLength.Name = "tbOverrideLength";
            this.tbOverrideLength.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbOverrideLength_KeyUp);
            // 
            // grpbxCameraRestrictions
            // 
            resources.ApplyResources(this.grpbxCameraRestrictions, "grpbxCameraRestrictions");
            this.grpbxCameraRestrictions.Controls.Add(this.tableLayoutPanel3);
            this.grpbxCameraRestrictions.Name = "grpbxCameraRestrictions";
            this.grpbxCameraRestrictions.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.cbEnableRemoteMode, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel10, 0, 2);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // cbEnableRemoteMode
            // 
            resources.ApplyResources(this.cbEnableRemoteMode, "cbEnableRemoteMode");
            this.cbEnableRemoteMode.Name = "cbEnableRemoteMode";
            this.cbEnableRemoteMode.UseVisualStyleBackColor = true;
            this.cbEnableRemoteMode.CheckedChanged += new System.EventHandler(this.cbEnableRemoteMode_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.label35);
            this.flowLayoutPanel1.Controls.Add(this.rdbtn1Camera);
            this.flowLayoutPanel1.Controls.Add(this.rdbtn4Cameras);
            this.flowLayoutPanel1.Controls.Add(this.rdbtn9Cameras);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.Name = "label35";
            // 
            // rdbtn1Camera
            // 
            resources.ApplyResources(this.rdbtn1Camera, "rdbtn1Camera");
            this.rdbtn1Camera.Name = "rdbtn1Camera";
            this.rdbtn1Camera.TabStop = true;
            this.rdbtn1Camera.UseVisualStyleBackColor = true;
            this.rdbtn1Camera.CheckedChanged += new System.EventHandler(this.rdbtn1Camera_CheckedChanged);
            // 
            // rdbtn4Cameras
            // 
            resources.ApplyResources(this.rdbtn4Cameras, "rdbtn4Cameras");
            this.rdbtn4Cameras.Name = "rdbtn4Cameras";
            this.rdbtn4Cameras.TabStop = true;
            this.rdbtn4Cameras.UseVisualStyleBackColor = true;
            this.rdbtn4Cameras.CheckedChanged += new System.EventHandler(this.rdbtn4Cameras_CheckedChanged);
            // 
            // rdbtn9Cameras
            // 
            resources.ApplyResources(this.rdbtn9Cameras, "rdbtn9Cameras");
            this.rdbtn9Cameras.Name = "rdbtn9Cameras";
            this.rdbtn9Cameras.TabStop = true;
            this.rdbtn9Cameras.UseVisualStyleBackColor = true;
            this.rdbtn9Cameras.CheckedChanged += new System.EventHandler(this.rdbtn9Cameras_CheckedChanged);
            // 
            // flowLayoutPanel10
            // 
            resources.ApplyResources(this.flowLayoutPanel10, "flowLayoutPanel10");
            this.flowLayoutPanel10.Controls.Add(this.lblMaxCameras);
            this.flowLayoutPanel10.Controls.Add(this.tbMaxCameraStreams);
            this.flowLayoutPanel10.Controls.Add(this.cbEnableCameraRestrictions);
            this.flowLayoutPanel10.Name = "flowLayoutPanel10";
            // 
            // lblMaxCameras
            // 
            resources.ApplyResources(this.lblMaxCameras, "lblMaxCameras");
            this.lblMaxCameras.Name = "lblMaxCameras";
            // 
            // tbMaxCameraStreams
            // 
            resources.ApplyResources(this.tbMaxCameraStreams, "tbMaxCameraStreams");
            this.tbMaxCameraStreams.Maximum = new decimal(new int[] {
            128,
            0,
            0,
            0});
            this.tbMaxCameraStreams.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.tbMaxCameraStreams.Name = "tbMaxCameraStreams";
            this.tbMaxCameraStreams.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.tbMaxCameraStreams.ValueChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // cbEnableCameraRestrictions
            // 
            resources.ApplyResources(this.cbEnableCameraRestrictions, "cbEnableCameraRestrictions");
            this.cbEnableCameraRestrictions.Name = "cbEnableCameraRestrictions";
            this.cbEnableCameraRestrictions.UseVisualStyleBackColor = true;
            this.cbEnableCameraRestrictions.CheckedChanged += new System.EventHandler(this.chkbxRestrictCameras_CheckedChanged);
            // 
            // tabPageSync
            // 
            this.tabPageSync.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSync.Controls.Add(this.gbSyncSettings);
            resources.ApplyResources(this.tabPageSync, "tabPageSync");
            this.tabPageSync.Name = "tabPageSync";
            // 
            // gbSyncSettings
            // 
            this.gbSyncSettings.Controls.Add(this.panelSync);
            resources.ApplyResources(this.gbSyncSettings, "gbSyncSettings");
            this.gbSyncSettings.Name = "gbSyncSettings";
            this.gbSyncSettings.TabStop = false;
            // 
            // panelSync
            // 
            resources.ApplyResources(this.panelSync, "panelSync");
            this.panelSync.BackColor = System.Drawing.SystemColors.Control;
            this.panelSync.Controls.Add(this.tableLayoutPanel2);
            this.panelSync.Name = "panelSync";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.txtSyncLocation, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.label34, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.label7, 0, 12);
            this.tableLayoutPanel2.Controls.Add(this.cmbAutoSync, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.labelSyncSettings, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnLoadGlobal, 1, 10);
            this.tableLayoutPanel2.Controls.Add(this.label4, 0, 8);
            this.tableLayoutPanel2.Controls.Add(this.btnSaveGlobal, 0, 10);
            this.tableLayoutPanel2.Controls.Add(this.buttonImportSettings, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.label3, 0, 9);
            this.tableLayoutPanel2.Controls.Add(this.buttonExportSettings, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label2, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.buttonImportSystems, 0, 7);
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this.label6, 0, 11);
            this.tableLayoutPanel2.Controls.Add(this.buttonSharedSettings, 0, 13);
            this.tableLayoutPanel2.Controls.Add(this.checkBoxEnableSharedSettings, 1, 13);
            this.tableLayoutPanel2.Controls.Add(this.label33, 0, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // txtSyncLocation
            // 
            resources.ApplyResources(this.txtSyncLocation, "txtSyncLocation");
            this.txtSyncLocation.Name = "txtSyncLocation";
            this.txtSyncLocation.TextChanged += new System.EventHandler(this.OnUpdateButtonStates);
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.Name = "label34";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.tableLayoutPanel2.SetColumnSpan(this.label7, 2);
            this.label7.Name = "label7";
            // 
            // cmbAutoSync
            // 
            resources.ApplyResources(this.cmbAutoSync, "cmbAutoSync");
            this.cmbAutoSync.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAutoSync.FormattingEnabled = true;
            this.cmbAutoSync.Name = "cmbAutoSync";
            this.cmbAutoSync.SelectedIndexChanged += new System.EventHandler(this.cmbAutoSync_SelectedIndexChanged);
            // 
            // labelSyncSettings
            // 
            resources.ApplyResources(this.labelSyncSettings, "labelSyncSettings");
            this.tableLayoutPanel2.SetColumnSpan(this.labelSyncSettings, 2);
            this.labelSyncSettings.Name = "labelSyncSettings";
            // 
            // btnLoadGlobal
            // 
            resources.ApplyResources(this.btnLoadGlobal, "btnLoadGlobal");
            this.btnLoadGlobal.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnLoadGlobal.Name = "btnLoadGlobal";
            this.btnLoadGlobal.UseVisualStyleBackColor = false;
            this.btnLoadGlobal.Click += new System.EventHandler(this.btnLoadGlobal_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tableLayoutPanel2.SetColumnSpan(this.label4, 2);
            this.label4.Name = "label4";
            // 
            // btnSaveGlobal
            // 
            resources.ApplyResources(this.btnSaveGlobal, "btnSaveGlobal");
            this.btnSaveGlobal.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnSaveGlobal.Name = "btnSaveGlobal";
            this.btnSaveGlobal.UseVisualStyleBackColor = false;
            this.btnSaveGlobal.Click += new System.EventHandler(this.btnSaveGlobal_Click);
            // 
            // buttonImportSettings
            // 
            resources.ApplyResources(this.buttonImportSettings, "buttonImportSettings");
            this.buttonImportSettings.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonImportSettings.Name = "buttonImportSettings";
            this.buttonImportSettings.UseVisualStyleBackColor = false;
            this.buttonImportSettings.Click += new System.EventHandler(this.ButtonImportSettings_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.tableLayoutPanel2.SetColumnSpan(this.label3, 2);
            this.label3.Name = "label3";
            // 
            // buttonExportSettings
            // 
            resources.ApplyResources(this.buttonExportSettings, "buttonExportSettings");
            this.buttonExportSettings.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonExportSettings.Name = "buttonExportSettings";
            this.buttonExportSettings.UseVisualStyleBackColor = false;
            this.buttonExportSettings.Click += new System.EventHandler(this.ButtonExportSettings_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tableLayoutPanel2.SetColumnSpan(this.label2, 2);
            this.label2.Name = "label2";
            // 
            // buttonImportSystems
            // 
            resources.ApplyResources(this.buttonImportSystems, "buttonImportSystems");
            this.buttonImportSystems.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonImportSystems.Name = "buttonImportSystems";
            this.buttonImportSystems.UseVisualStyleBackColor = false;
            this.buttonImportSystems.Click += new System.EventHandler(this.buttonImportSystems_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.tableLayoutPanel2.SetColumnSpan(this.label1, 2);
            this.label1.Name = "label1";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tableLayoutPanel2.SetColumnSpan(this.label6, 2);
            this.label6.Name = "label6";
            // 
            // buttonSharedSettings
            // 
            resources.ApplyResources(this.buttonSharedSettings, "buttonSharedSettings");
            this.buttonSharedSettings.BackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonSharedSettings.Name = "buttonSharedSettings";
            this.tableLayoutPanel2.SetRowSpan(this.buttonSharedSettings, 2);
            this.buttonSharedSettings.UseVisualStyleBackColor = false;
            this.buttonSharedSettings.Click += new System.EventHandler(this.buttonSharedSettings_Click);
            this.buttonSharedSettings.MouseLeave += new System.EventHandler(this.buttonSharedSettings_MouseLeave);
            this.buttonSharedSettings.MouseHover += new System.EventHandler(this.buttonSharedSettings_MouseHover);
            // 
            // checkBoxEnableSharedSettings
            // 
            resources.ApplyResources(this.checkBoxEnableSharedSettings, "checkBoxEnableSharedSettings");
            this.checkBoxEnableSharedSettings.Name = "checkBoxEnableSharedSettings";
            this.checkBoxEnableSharedSettings.UseVisualStyleBackColor = true;
            this.checkBoxEnableSharedSettings.CheckedChanged += new System.EventHandler(this.checkBoxEnableSharedSettings_CheckedChanged);
            // 
            // label33
            // 
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
            // 
            // tabPageExport
            // 
            this.tabPageExport.Controls.Add(this.groupBoxExport);
            resources.ApplyResources(this.tabPageExport, "tabPageExport");
            this.tabPageExport.Name = "tabPageExport";
            // 
            // groupBoxExport
            // 
            this.groupBoxExport.Controls.Add(this.panelExport);
            resources.ApplyResources(this.groupBoxExport, "groupBoxExport");
            this.groupBoxExport.Name = "groupBoxExport";
            this.groupBoxExport.TabStop = false;
            // 
            // panelExport
            // 
            resources.ApplyResources(this.panelExport, "panelExport");
            this.panelExport.Controls.Add(this.flowLayoutPanelExport);
            this.panelExport.Controls.Add(this.tableLayoutPanel7);
            this.panelExport.Name = "panelExport";
            // 
            // flowLayoutPanelExport
            // 
            resources.ApplyResources(this.flowLayoutPanelExport, "flowLayoutPanelExport");
            this.flowLayoutPanelExport.Controls.Add(this.tableLayoutPanel9);
            this.flowLayoutPanelExport.Controls.Add(this.panelExportAdvanced);
            this.flowLayoutPanelExport.Controls.Add(this.tableLayoutPanel10);
            this.flowLayoutPanelExport.Name = "flowLayoutPanelExport";
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.Controls.Add(this.label21, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.radioButtonSimpleEmail, 0, 1);
            this.tableLayoutPanel9.Controls.Add(this.radioButtonAdvancedEmail, 0, 2);
            this.tableLayoutPanel9.Controls.Add(this.label32, 0, 3);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // panelExportAdvanced
            // 
            this.panelExportAdvanced.Controls.Add(this.tableLayoutPanel8);
            resources.ApplyResources(this.panelExportAdvanced, "panelExportAdvanced");
            this.panelExportAdvanced.Name = "panelExportAdvanced";
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.label22, 0, 0);
            this.tableLayoutPanel8.SetColumnSpan(this.label22, 2);
            this.tableLayoutPanel8.Controls.Add(this.label23, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.textBoxSmtpServer, 1, 1);
            this.tableLayoutPanel8.Controls.Add(this.label24, 0, 2);
            this.tableLayoutPanel8.Controls.Add(this.textBoxSmtpPort, 1, 2);
            this.tableLayoutPanel8.Controls.Add(this.label25, 0, 3);
            this.tableLayoutPanel8.Controls.Add(this.textBoxSmtpUsername, 1, 3);
            this.tableLayoutPanel8.Controls.Add(this.label26, 0, 4);
            this.tableLayoutPanel8.Controls.Add(this.textBoxSmtpPassword, 1, 4);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(this.tableLayoutPanel10, "tableLayoutPanel10");
            this.tableLayoutPanel10.Controls.Add(this.label27, 0, 0);
            this.tableLayoutPanel10.SetColumnSpan(this.label27, 2);
            this.tableLayoutPanel10.Controls.Add(this.label28, 0, 1);
            this.tableLayoutPanel10.Controls.Add(this.textBoxEmailTo, 1, 1);
            this.tableLayoutPanel10.Controls.Add(this.labelEmailFrom, 0, 2);
            this.tableLayoutPanel10.Controls.Add(this.textBoxEmailFrom, 1, 2);
            this.tableLayoutPanel10.Controls.Add(this.label30, 0, 3);
            this.tableLayoutPanel10.Controls.Add(this.textBoxEmailSubject, 1, 3);
            this.tableLayoutPanel10.Controls.Add(this.label31, 0, 4);
            this.tableLayoutPanel10.Controls.Add(this.textBoxEmailBody, 1, 4);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.label20, 0, 2);
            this.tableLayoutPanel7.Controls.Add(this.label19, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.textBoxAlarmExportPath, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.buttonSaveAlarmExports, 1, 1);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tableLayoutPanel7.SetColumnSpan(this.label20, 2);
            this.label20.Name = "label20";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.tableLayoutPanel7.SetColumnSpan(this.label19, 2);
            this.label19.Name = "label19";
            // 
            // textBoxAlarmExportPath
            // 
            resources.ApplyResources(this.textBoxAlarmExportPath, "textBoxAlarmExportPath");
            this.textBoxAlarmExportPath.Name = "textBoxAlarmExportPath";
            this.textBoxAlarmExportPath.ReadOnly = true;
            // 
            // buttonSaveAlarmExports
            // 
            resources.ApplyResources(this.buttonSaveAlarmExports, "buttonSaveAlarmExports");
            this.buttonSaveAlarmExports.Name = "buttonSaveAlarmExports";
            this.buttonSaveAlarmExports.UseVisualStyleBackColor = true;
            this.buttonSaveAlarmExports.Click += new System.EventHandler(this.buttonSaveAlarmExports_Click);
            // 
            // label32
            // 
            this.label32.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label32, "label32");
            this.label32.Name = "label32";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // radioButtonSimpleEmail
            // 
            resources.ApplyResources(this.radioButtonSimpleEmail, "radioButtonSimpleEmail");
            this.radioButtonSimpleEmail.Name = "radioButtonSimpleEmail";
            this.radioButtonSimpleEmail.TabStop = true;
            this.radioButtonSimpleEmail.UseVisualStyleBackColor = true;
            this.radioButtonSimpleEmail.CheckedChanged += new System.EventHandler(this.Email_CheckedChanged);
            // 
            // radioButtonAdvancedEmail
            // 
            resources.ApplyResources(this.radioButtonAdvancedEmail, "radioButtonAdvancedEmail");
            this.radioButtonAdvancedEmail.Name = "radioButtonAdvancedEmail";
            this.radioButtonAdvancedEmail.TabStop = true;
            this.radioButtonAdvancedEmail.UseVisualStyleBackColor = true;
            this.radioButtonAdvancedEmail.CheckedChanged += new System.EventHandler(this.Email_CheckedChanged);
            // 
            // textBoxSmtpPassword
            // 
            resources.ApplyResources(this.textBoxSmtpPassword, "textBoxSmtpPassword");
            this.textBoxSmtpPassword.Name = "textBoxSmtpPassword";
            // 
            // textBoxSmtpUsername
            // 
            resources.ApplyResources(this.textBoxSmtpUsername, "textBoxSmtpUsername");
            this.textBoxSmtpUsername.Name = "textBoxSmtpUsername";
            // 
            // textBoxSmtpPort
            // 
            resources.ApplyResources(this.textBoxSmtpPort, "textBoxSmtpPort");
            this.textBoxSmtpPort.Name = "textBoxSmtpPort";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            this.toolTip1.SetToolTip(this.label23, resources.GetString("label23.ToolTip"));
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            this.toolTip1.SetToolTip(this.label24, resources.GetString("label24.ToolTip"));
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            this.toolTip1.SetToolTip(this.label25, resources.GetString("label25.ToolTip"));
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            this.toolTip1.SetToolTip(this.label26, resources.GetString("label26.ToolTip"));
            // 
            // textBoxSmtpServer
            // 
            resources.ApplyResources(this.textBoxSmtpServer, "textBoxSmtpServer");
            this.textBoxSmtpServer.Name = "textBoxSmtpServer";
            // 
            // textBoxEmailBody
            // 
            resources.ApplyResources(this.textBoxEmailBody, "textBoxEmailBody");
            this.textBoxEmailBody.Name = "textBoxEmailBody";
            // 
            // textBoxEmailSubject
            // 
            resources.ApplyResources(this.textBoxEmailSubject, "textBoxEmailSubject");
            this.textBoxEmailSubject.Name = "textBoxEmailSubject";
            // 
            // textBoxEmailFrom
            // 
            resources.ApplyResources(this.textBoxEmailFrom, "textBoxEmailFrom");
            this.textBoxEmailFrom.Name = "textBoxEmailFrom";
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.Name = "label28";
            this.toolTip1.SetToolTip(this.label28, resources.GetString("label28.ToolTip"));
            // 
            // labelEmailFrom
            // 
            resources.ApplyResources(this.labelEmailFrom, "labelEmailFrom");
            this.labelEmailFrom.Name = "labelEmailFrom";
            this.toolTip1.SetToolTip(this.labelEmailFrom, resources.GetString("labelEmailFrom.ToolTip"));
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.Name = "label30";
            this.toolTip1.SetToolTip(this.label30, resources.GetString("label30.ToolTip"));
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.Name = "label31";
            this.toolTip1.SetToolTip(this.label31, resources.GetString("label31.ToolTip"));
            // 
            // textBoxEmailTo
            // 
            resources.ApplyResources(this.textBoxEmailTo, "textBoxEmailTo");
            this.textBoxEmailTo.Name = "textBoxEmailTo";
            // 
            // tmrBand
            // 
            this.tmrBand.Interval = 1000;
            this.tmrBand.Tick += new System.EventHandler(this.TmrBand_Tick);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // saveFileDialogSync
            // 
            this.saveFileDialogSync.DefaultExt = "cp";
            this.saveFileDialogSync.FileName = "CPSettings.cp";
            resources.ApplyResources(this.saveFileDialogSync, "saveFileDialogSync");
            // 
            // openFileDialogSync
            // 
            this.openFileDialogSync.DefaultExt = "cp";
            this.openFileDialogSync.FileName = "CPSettings.cp";
            resources.ApplyResources(this.openFileDialogSync, "openFileDialogSync");
            // 
            // labelStatusInformation
            // 
            resources.ApplyResources(this.labelStatusInformation, "labelStatusInformation");
            this.labelStatusInformation.ForeColor = System.Drawing.Color.Blue;
            this.labelStatusInformation.Name = "labelStatusInformation";
            // 
            // flowLayoutPanel3
            // 
            resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
            this.flowLayoutPanel3.Controls.Add(this.cancelButton);
            this.flowLayoutPanel3.Controls.Add(this.okButton);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Name = "panel1";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = false;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label14.Name = "label14";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = false;
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.BackColor = System.Drawing.Color.WhiteSmoke;
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = false;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // button4
            // 
            resources.ApplyResources(this.button4, "button4");
            this.button4.BackColor = System.Drawing.Color.WhiteSmoke;
            this.button4.Name = "button4";
            this.button4.UseVisualStyleBackColor = false;
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label16.Name = "label16";
            // 
            // button5
            // 
            resources.ApplyResources(this.button5, "button5");
            this.button5.BackColor = System.Drawing.Color.WhiteSmoke;
            this.button5.Name = "button5";
            this.button5.UseVisualStyleBackColor = false;
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label18.Name = "label18";
            // 
            // button6
            // 
            resources.ApplyResources(this.button6, "button6");
            this.button6.BackColor = System.Drawing.Color.WhiteSmoke;
            this.button6.Name = "button6";
            this.button6.UseVisualStyleBackColor = false;
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // saveFileDialogExport
            // 
            this.saveFileDialogExport.DefaultExt = "html";
            this.saveFileDialogExport.FileName = "AlarmExport.html";
            resources.ApplyResources(this.saveFileDialogExport, "saveFileDialogExport");
            this.saveFileDialogExport.OverwritePrompt = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.labelStatusInformation);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.flowLayoutPanel3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            this.VisibleChanged += new System.EventHandler(this.SettingsForm_VisibleChanged);
            this.tabControlMain.ResumeLayout(false);
            this.tabPageGeneralSettings.ResumeLayout(false);
            this.gbGeneralSettings.ResumeLayout(false);
            this.panelGeneralSettings.ResumeLayout(false);
            this.panelGeneralSettings.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel9.ResumeLayout(false);
            this.flowLayoutPanel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecallList)).EndInit();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDXNoVideoInterval)).EndInit();
            this.tabPageBandwidthControl.ResumeLayout(false);
            this.tabPageBandwidthControl.PerformLayout();
            this.gbBandwidth.ResumeLayout(false);
            this.panelBandwidth.ResumeLayout(false);
            this.panelBandwidth.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBandwidth)).EndInit();
            this.flowLayoutPanel7.ResumeLayout(false);
            this.flowLayoutPanel7.PerformLayout();
            this.gbThrottleOverride.ResumeLayout(false);
            this.gbThrottleOverride.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            this.gbDwellInfo.ResumeLayout(false);
            this.gbDwellInfo.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.flowLayoutPanel8.ResumeLayout(false);
            this.flowLayoutPanel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbReOverrideLength)).EndInit();
            this.flowLayoutPanel6.ResumeLayout(false);
            this.flowLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbOverrideLength)).EndInit();
            this.grpbxCameraRestrictions.ResumeLayout(false);
            this.grpbxCameraRestrictions.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel10.ResumeLayout(false);
            this.flowLayoutPanel10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbMaxCameraStreams)).EndInit();
            this.tabPageSync.ResumeLayout(false);
            this.gbSyncSettings.ResumeLayout(false);
            this.panelSync.ResumeLayout(false);
            this.panelSync.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tabPageExport.ResumeLayout(false);
            this.groupBoxExport.ResumeLayout(false);
            this.panelExport.ResumeLayout(false);
            this.panelExport.PerformLayout();
            this.flowLayoutPanelExport.ResumeLayout(false);
            this.panelExportAdvanced.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
