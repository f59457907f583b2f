namespace Syraro.Tasks
{
	partial class UpdatePassword
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdatePassword));
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.oldPasswordLabel = new System.Windows.Forms.Label();
			this.newPasswordLabel = new System.Windows.Forms.Label();
			this.confirmPasswordLabel = new System.Windows.Forms.Label();
			this.oldPasswordTextBox = new System.Windows.Forms.TextBox();
			this.newPasswordTextBox = new System.Windows.Forms.TextBox();
			this.confirmPasswordTextBox = new System.Windows.Forms.TextBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.userLabel = new System.Windows.Forms.Label();
			this.pictureBoxSpinner = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSpinner)).BeginInit();
			this.SuspendLayout();
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// oldPasswordLabel
			// 
			resources.ApplyResources(this.oldPasswordLabel, "oldPasswordLabel");
			this.oldPasswordLabel.Name = "oldPasswordLabel";
			// 
			// newPasswordLabel
			// 
			resources.ApplyResources(this.newPasswordLabel, "newPasswordLabel");
			this.newPasswordLabel.Name = "newPasswordLabel";
			// 
			// confirmPasswordLabel
			// 
			resources.ApplyResources(this.confirmPasswordLabel, "confirmPasswordLabel");
			this.confirmPasswordLabel.Name = "confirmPasswordLabel";
			// 
			// oldPasswordTextBox
			// 
			resources.ApplyResources(this.oldPasswordTextBox, "oldPasswordTextBox");
			this.oldPasswordTextBox.Name = "oldPasswordTextBox";
			this.oldPasswordTextBox.Enter += new System.EventHandler(this.TextBox_Enter);
			// 
			// newPasswordTextBox
			// 
			resources.ApplyResources(this.newPasswordTextBox, "newPasswordTextBox");
			this.newPasswordTextBox.Name = "newPasswordTextBox";
			this.newPasswordTextBox.Enter += new System.EventHandler(this.TextBox_Enter);
			// 
			// confirmPasswordTextBox
			// 
			resources.ApplyResources(this.confirmPasswordTextBox, "confirmPasswordTextBox");
			this.confirmPasswordTextBox.Name = "confirmPasswordTextBox";
			this.confirmPasswordTextBox.Enter += new System.EventHandler(this.TextBox_Enter);
			// 
			// descriptionLabel
			// 
			resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
			this.descriptionLabel.Name = "descriptionLabel";
			// 
			// userLabel
			// 
			resources.ApplyResources(this.userLabel, "userLabel");
			this.userLabel.Name = "userLabel";
			// 
			// pictureBoxSpinner
			// 
			this.pictureBoxSpinner.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.pictureBoxSpinner, "pictureBoxSpinner");
			this.pictureBoxSpinner.Name = "pictureBoxSpinner";
			this.pictureBoxSpinner.TabStop = false;
			// 
			// UpdatePassword
			// 
			this.AcceptButton = this.okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.pictureBoxSpinner);
			this.Controls.Add(this.userLabel);
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.confirmPasswordTextBox);
			this.Controls.Add(this.newPasswordTextBox);
			this.Controls.Add(this.oldPasswordTextBox);
			this.Controls.Add(this.confirmPasswordLabel);
			this.Controls.Add(this.newPasswordLabel);
			this.Controls.Add(this.oldPasswordLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdatePassword";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSpinner)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

		#region Private Members
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label oldPasswordLabel;
		private System.Windows.Forms.Label newPasswordLabel;
		private System.Windows.Forms.Label confirmPasswordLabel;
		private System.Windows.Forms.TextBox oldPasswordTextBox;
		private System.Windows.Forms.TextBox newPasswordTextBox;
		private System.Windows.Forms.TextBox confirmPasswordTextBox;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.Label userLabel;
        private System.Windows.Forms.PictureBox pictureBoxSpinner;
        #endregion
    }
}
