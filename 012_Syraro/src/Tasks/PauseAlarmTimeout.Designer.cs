namespace Syraro.Tasks
{
    partial class PauseAlarmTimeout
    {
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PauseAlarmTimeout));
            this.labelSystems = new System.Windows.Forms.Label();
            this.labelMinutes = new System.Windows.Forms.Label();
            this.comboBoxSystems = new System.Windows.Forms.ComboBox();
            this.textBoxMinutes = new System.Windows.Forms.TextBox();
            this.buttonApply = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSystems
            // 
            resources.ApplyResources(this.labelSystems, "labelSystems");
            this.labelSystems.Name = "labelSystems";
            // 
            // labelMinutes
            // 
            resources.ApplyResources(this.labelMinutes, "labelMinutes");
            this.labelMinutes.Name = "labelMinutes";
            // 
            // comboBoxSystems
            // 
            resources.ApplyResources(this.comboBoxSystems, "comboBoxSystems");
            this.comboBoxSystems.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxSystems.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxSystems.FormattingEnabled = true;
            this.comboBoxSystems.Name = "comboBoxSystems";
            // 
            // textBoxMinutes
            // 
            resources.ApplyResources(this.textBoxMinutes, "textBoxMinutes");
            this.textBoxMinutes.MaximumSize = new System.Drawing.Size(48, 20);
            this.textBoxMinutes.MinimumSize = new System.Drawing.Size(48, 20);
            this.textBoxMinutes.Name = "textBoxMinutes";
            this.textBoxMinutes.TextChanged += new System.EventHandler(this.textBoxMinutes_TextChanged);
            this.textBoxMinutes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMinutes_KeyPress);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Controls.Add(this.labelMinutes);
            this.panelMain.Controls.Add(this.labelSystems);
            this.panelMain.Controls.Add(this.buttonApply);
            this.panelMain.Controls.Add(this.comboBoxSystems);
            this.panelMain.Controls.Add(this.textBoxMinutes);
            this.panelMain.MaximumSize = new System.Drawing.Size(600, 67);
            this.panelMain.MinimumSize = new System.Drawing.Size(230, 67);
            this.panelMain.Name = "panelMain";
            // 
            // PauseAlarmTimeout
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PauseAlarmTimeout";
            this.VisibleChanged += new System.EventHandler(this.PauseAlarmTimeout_VisibleChanged);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelSystems;
        private System.Windows.Forms.Label labelMinutes;
        private System.Windows.Forms.ComboBox comboBoxSystems;
        private System.Windows.Forms.TextBox textBoxMinutes;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Panel panelMain;
    }
}
