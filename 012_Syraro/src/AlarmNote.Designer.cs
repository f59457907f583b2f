namespace Syraro
{
    partial class AlarmNote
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmNote));
            this.txtAlarmNote = new System.Windows.Forms.TextBox();
            this.lblNote = new System.Windows.Forms.Label();
            this.btnSaveNote = new System.Windows.Forms.Button();
            this.btnCancelNote = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtAlarmNote
            // 
            resources.ApplyResources(this.txtAlarmNote, "txtAlarmNote");
            this.txtAlarmNote.Name = "txtAlarmNote";
            this.txtAlarmNote.TextChanged += new System.EventHandler(this.txtAlarmNote_TextChanged);
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, "lblNote");
            this.lblNote.Name = "lblNote";
            // 
            // btnSaveNote
            // 
            resources.ApplyResources(this.btnSaveNote, "btnSaveNote");
            this.btnSaveNote.Name = "btnSaveNote";
            this.btnSaveNote.UseVisualStyleBackColor = true;
            this.btnSaveNote.Click += new System.EventHandler(this.btnSaveNote_Click);
            // 
            // btnCancelNote
            // 
            resources.ApplyResources(this.btnCancelNote, "btnCancelNote");
            this.btnCancelNote.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelNote.Name = "btnCancelNote";
            this.btnCancelNote.UseVisualStyleBackColor = true;
            this.btnCancelNote.Click += new System.EventHandler(this.btnCancelNote_Click);
            // 
            // AlarmNote
            // 
            this.AcceptButton = this.btnSaveNote;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancelNote;
            this.Controls.Add(this.btnCancelNote);
            this.Controls.Add(this.btnSaveNote);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.txtAlarmNote);
            this.Name = "AlarmNote";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtAlarmNote;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.Button btnSaveNote;
        private System.Windows.Forms.Button btnCancelNote;
    }
}
