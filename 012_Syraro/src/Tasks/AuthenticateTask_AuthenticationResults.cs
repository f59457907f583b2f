/*
 * Shows authentication results as a list of stream names sorted into Authentic, Unsupported and
 * Corrupt groups, each with a matching icon. AuthenticationTarget must be set before
 * OnAuthenticateComplete runs, because every stream of the target not reported corrupt or
 * unsupported is listed as authentic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ObraNia.Sources;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
	public class AuthenticateTask_AuthenticationResults : CustomWinTaskDialog
	{
		private ISeekableSource seekableSearch;

		private System.Windows.Forms.Button cmdView;
		private System.Windows.Forms.ListView lvwResults;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components = null;

		public ISeekableSource AuthenticationTarget
		{
			get
			{
				return this.seekableSearch;
			}
			set
			{
				this.seekableSearch = value;
			}
		}

		public AuthenticateTask_AuthenticationResults() : base()
		{
			InitializeComponent();

			// Ok button.
			this.AddCommandButton(ObraNia.UI.CommandButton.OK);
			this.WindowTitle = Syraro.Properties.Resources.Authenticate_Results_WindowTitle;
			this.MainInstruction = Syraro.Properties.Resources.Authenticate_Results_MainInstruction_Clean;
			this.Image = App.CreateImage("Authenticate_Image.png");
		}

		public void OnAuthenticateComplete(object sender, AuthenticateCompleteEventArgs e)
		{
			// The message reads clean only when neither the corrupt nor the unsupported list has
			// any stream.
			if (e.CorruptStreams.Count == 0 && e.NoAuthenticationStreams.Count == 0)
			{
				this.MainInstruction = Syraro.Properties.Resources.Authenticate_Results_MainInstruction_Clean;
			}
			else
			{
				this.MainInstruction = Syraro.Properties.Resources.Authenticate_Results_MainInstruction_Corrupt;
			}

			foreach(IStream sample in e.CorruptStreams)
			{
				System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(sample.Name);
				// Group and image indexes depend on the order set in InitializeComponent: 0
				// authentic, 1 unsupported, 2 corrupt.
				lvi.Group = this.lvwResults.Groups[2];
				lvi.ImageIndex = 2;
				this.lvwResults.Items.Add(lvi);
			}

			foreach (IStream sample in e.NoAuthenticationStreams)
			{
				System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(sample.Name);
				lvi.Group = this.lvwResults.Groups[1];
				lvi.ImageIndex = 1;
				this.lvwResults.Items.Add(lvi);
			}

			// A stream in neither result list is listed as authentic; a stream in both lists
			// appears twice, once in each group.
			foreach (IStream sample in seekableSearch.Streams)
			{
				if (!e.CorruptStreams.Contains(sample) && !e.NoAuthenticationStreams.Contains(sample))
				{
					System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(sample.Name);
					lvi.Group = this.lvwResults.Groups[0];
					lvi.ImageIndex = 0;
					this.lvwResults.Items.Add(lvi);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-style layout; the order of the group AddRange and of the image keys fixes the
		/// indexes that OnAuthenticateComplete uses.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewGroup authenticGroup = new System.Windows.Forms.ListViewGroup("Authentic", System.Windows.Forms.HorizontalAlignment.Left);
			System.Windows.Forms.ListViewGroup unsupportedGroup = new System.Windows.Forms.ListViewGroup("Unsupported", System.Windows.Forms.HorizontalAlignment.Left);
			System.Windows.Forms.ListViewGroup corruptGroup = new System.Windows.Forms.ListViewGroup("Corrupt", System.Windows.Forms.HorizontalAlignment.Left);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthenticateTask_AuthenticationResults));
			this.cmdView = new System.Windows.Forms.Button();
			this.lvwResults = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// cmdView
			// 
			this.cmdView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdView.Enabled = false;
			this.cmdView.Location = new System.Drawing.Point(315, 231);
			this.cmdView.Name = "cmdView";
			this.cmdView.Size = new System.Drawing.Size(75, 23);
			this.cmdView.TabIndex = 1;
			this.cmdView.Text = "View";
			this.cmdView.UseVisualStyleBackColor = true;
			// 
			// lvwResults
			// 
			this.lvwResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvwResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1});
			authenticGroup.Header = "Authentic";
			authenticGroup.Name = "lvgAuthentic";
			unsupportedGroup.Header = "Unsupported";
			unsupportedGroup.Name = "lvgUnsupported";
			corruptGroup.Header = "Corrupt";
			corruptGroup.Name = "lvgCorrupt";
			this.lvwResults.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
				authenticGroup,
				unsupportedGroup,
				corruptGroup});
			this.lvwResults.LargeImageList = this.imageList1;
			this.lvwResults.Location = new System.Drawing.Point(3, 3);
			this.lvwResults.Name = "lvwResults";
			this.lvwResults.Size = new System.Drawing.Size(387, 222);
			this.lvwResults.SmallImageList = this.imageList1;
			this.lvwResults.TabIndex = 2;
			this.lvwResults.UseCompatibleStateImageBehavior = false;
			this.lvwResults.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Sample Name";
			this.columnHeader1.Width = 301;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "eventlogSuccessAudit.ico");
			this.imageList1.Images.SetKeyName(1, "question.ico");
			this.imageList1.Images.SetKeyName(2, "error.ico");
			// 
			// AuthenticateTask_AuthenticationResults
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lvwResults);
			this.Controls.Add(this.cmdView);
			this.Name = "AuthenticateTask_AuthenticationResults";
			this.Size = new System.Drawing.Size(393, 258);
			this.ResumeLayout(false);
		}
	}
}
