using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security;
using System.Security.Principal;
using System.Security.AccessControl;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports
{
    /// <summary>
    /// Main window. Its designer code only sets size and title.
    /// </summary>
    public class DSReports : Form
    {
        #region Fields
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Static, so every form instance shares it. It exists before any form does. It is not
        /// added to this form's controls, and Dispose does not release it.
        /// </summary>
        public static PictureBox hiddenPB = new PictureBox();
        #endregion
        #region Constructor
        public DSReports()
        {
            InitializeComponent();
            // Runs on every construction and resets the shared box to 20 by 20.
            hiddenPB.Size = new Size(20, 20);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are released here.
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
            this.SuspendLayout();
            // 
            // DSReports
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "DSReports";
            this.Text = "DSReports";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
