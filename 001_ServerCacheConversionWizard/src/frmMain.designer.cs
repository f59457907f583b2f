namespace ServerCacheConversionWizard {
    using System;


    partial class frmMain {

        private System.Windows.Forms.Panel pnlTopBar;
        private System.Windows.Forms.PictureBox pbIcon;
        private System.Windows.Forms.Label lblSubHeader;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Panel pnlNavigation;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Panel pnlHolder;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.LinkLabel llblFileLocation;
        private System.Windows.Forms.ContextMenuStrip cxtmnuOutput;
        private System.Windows.Forms.ToolStripMenuItem errorsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem goToFirstErrorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextErrorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem warningsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem previousWarningToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextWarningToolStripMenuItem;
        private System.ComponentModel.IContainer components;

        /// <summary>
        ///Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.pnlTopBar = new System.Windows.Forms.Panel();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.lblSubHeader = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.pnlNavigation = new System.Windows.Forms.Panel();
            this.llblFileLocation = new System.Windows.Forms.LinkLabel();
            this.btnConvert = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pnlHolder = new System.Windows.Forms.Panel();
            this.cxtmnuOutput = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.errorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.goToFirstErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.warningsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previousWarningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextWarningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlTopBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.pnlNavigation.SuspendLayout();
            this.cxtmnuOutput.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTopBar
            // 
            this.pnlTopBar.BackColor = System.Drawing.Color.White;
            this.pnlTopBar.Controls.Add(this.pbIcon);
            this.pnlTopBar.Controls.Add(this.lblSubHeader);
            this.pnlTopBar.Controls.Add(this.lblHeader);
            resources.ApplyResources(this.pnlTopBar, "pnlTopBar");
            this.pnlTopBar.Name = "pnlTopBar";
            // 
            // pbIcon
            // 
            this.pbIcon.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.pbIcon, "pbIcon");
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.TabStop = false;
            // 
            // lblSubHeader
            // 
            resources.ApplyResources(this.lblSubHeader, "lblSubHeader");
            this.lblSubHeader.Name = "lblSubHeader";
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.Name = "lblHeader";
            // 
            // pnlNavigation
            // 
            this.pnlNavigation.Controls.Add(this.llblFileLocation);
            this.pnlNavigation.Controls.Add(this.btnConvert);
            this.pnlNavigation.Controls.Add(this.btnFinish);
            this.pnlNavigation.Controls.Add(this.btnCancel);
            this.pnlNavigation.Controls.Add(this.btnNext);
            this.pnlNavigation.Controls.Add(this.btnBack);
            this.pnlNavigation.Controls.Add(this.lblCompany);
            resources.ApplyResources(this.pnlNavigation, "pnlNavigation");
            this.pnlNavigation.Name = "pnlNavigation";
            // 
            // llblFileLocation
            // 
            this.llblFileLocation.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.llblFileLocation, "llblFileLocation");
            this.llblFileLocation.Name = "llblFileLocation";
            this.llblFileLocation.TabStop = true;
            this.llblFileLocation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblFileLocation_LinkClicked);
            // 
            // btnConvert
            // 
            resources.ApplyResources(this.btnConvert, "btnConvert");
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // btnFinish
            // 
            resources.ApplyResources(this.btnFinish, "btnFinish");
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.VisibleChanged += new System.EventHandler(this.btnFinish_VisibleChanged);
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // lblCompany
            // 
            resources.ApplyResources(this.lblCompany, "lblCompany");
            this.lblCompany.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblCompany.Name = "lblCompany";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // pnlHolder
            // 
            resources.ApplyResources(this.pnlHolder, "pnlHolder");
            this.pnlHolder.Name = "pnlHolder";
            // 
            // cxtmnuOutput
            // 
            this.cxtmnuOutput.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.errorsToolStripMenuItem,
            this.warningsToolStripMenuItem});
            this.cxtmnuOutput.Name = "cxtmnuOutput";
            resources.ApplyResources(this.cxtmnuOutput, "cxtmnuOutput");
            // 
            // errorsToolStripMenuItem
            // 
            this.errorsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.goToFirstErrorToolStripMenuItem,
            this.nextErrorToolStripMenuItem});
            this.errorsToolStripMenuItem.Name = "errorsToolStripMenuItem";
            resources.ApplyResources(this.errorsToolStripMenuItem, "errorsToolStripMenuItem");
            // 
            // goToFirstErrorToolStripMenuItem
            // 
            this.goToFirstErrorToolStripMenuItem.Name = "goToFirstErrorToolStripMenuItem";
            resources.ApplyResources(this.goToFirstErrorToolStripMenuItem, "goToFirstErrorToolStripMenuItem");
            // 
            // nextErrorToolStripMenuItem
            // 
            this.nextErrorToolStripMenuItem.Name = "nextErrorToolStripMenuItem";
            resources.ApplyResources(this.nextErrorToolStripMenuItem, "nextErrorToolStripMenuItem");
            // 
            // warningsToolStripMenuItem
            // 
            this.warningsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.previousWarningToolStripMenuItem,
            this.nextWarningToolStripMenuItem});
            this.warningsToolStripMenuItem.Name = "warningsToolStripMenuItem";
            resources.ApplyResources(this.warningsToolStripMenuItem, "warningsToolStripMenuItem");
            // 
            // previousWarningToolStripMenuItem
            // 
            this.previousWarningToolStripMenuItem.Name = "previousWarningToolStripMenuItem";
            resources.ApplyResources(this.previousWarningToolStripMenuItem, "previousWarningToolStripMenuItem");
            // 
            // nextWarningToolStripMenuItem
            // 
            this.nextWarningToolStripMenuItem.Name = "nextWarningToolStripMenuItem";
            resources.ApplyResources(this.nextWarningToolStripMenuItem, "nextWarningToolStripMenuItem");
            // 
            // $this
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlHolder);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.pnlNavigation);
            this.Controls.Add(this.pnlTopBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.pnlTopBar.ResumeLayout(false);
            this.pnlTopBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.pnlNavigation.ResumeLayout(false);
            this.pnlNavigation.PerformLayout();
            this.cxtmnuOutput.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
