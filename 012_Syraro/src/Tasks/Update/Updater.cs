/*
 * A three-step WinForms wizard for downloading updates. Panel 1 lists every UpdateItem as a
 * pre-checked check box. Next pairs each checked item with a new progress row in SelectedItems and
 * moves to panel 2, where the chosen folder is written into every item's SaveToPath. The following
 * Next shows panel 3 and starts all selected downloads at once; each item's events update its row,
 * delete cancelled or failed files, and on the last completion enable Finish and show a status.
 * All buttons route through Button_Click by their Tag string, and closing the form cancels any
 * running downloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Windows;
using Syraro.Properties;

namespace Syraro.Tasks.Update
{
    public class Updater : Form
    {
        #region Panel tags
        /// <summary>
        /// Button_Click dispatches on these strings, and InitializeComponent assigns the same
        /// constants as button Tags, so a button with any other Tag does nothing there.
        /// </summary>
        private const string NEXT_TO_SAVE_TAG = "next_to_save";
        private const string BROWSE_TAG = "browse";
        private const string NEXT_TO_PROGRESS_TAG = "next_to_progress";
        private const string FINISH_TAG = "finish";
        private const string CANCEL_TAG = "cancel_download";
        #endregion
        public const string TITLE = "DS Update"; 

        #region Private Properties
        private List<UpdateItem> UpdateItems { get; set; }
        /// <summary>
        /// Keys use UpdateItem.Equals and GetHashCode, so two checked items with the same product
        /// name and PATH would make Add throw.
        /// </summary>
        Dictionary<UpdateItem, UpdaterProgressItem> SelectedItems { get; set; }
        private Window WpfParent { get; set; }
        private string SaveToPath
        {
            get
            {
                string updPath = string.Empty;

                if (!string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
                    updPath = folderBrowserDialog.SelectedPath;

                return updPath;
            }
        }
        /// <summary>
        /// Reading this property has a side effect: each read counts one more finished download.
        /// With 3 selected items, the first two reads return false and the third returns true and
        /// resets the count to 0, so it must be read exactly once per completion.
        /// </summary>
        private bool IsLastDownload 
        { 
            get 
            {
                bool last = false;
                if(SelectedItems != null)
                {
                    if(++_totalDownloadsCompleted >= SelectedItems.Count)
                    {
                        last = true;
                        _totalDownloadsCompleted = 0;
                    }
                }
                return last;
            } 
        }

        /// <summary>
        /// Totals the downloads completed
        /// Used to check when the last download is completed
        /// </summary>
        int _totalDownloadsCompleted = 0;

        /// <summary>
        /// Used for locking DownloadCompleted to make it thread safe
        /// </summary>
        object _downloadCompleted = new object();

        /// <summary>
        /// Used for locking DownloadProgressChanged to make it thread safe
        /// </summary>
        object _downloadProgressChanged = new object();
        #endregion

        #region Winforms Stuff
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelMain;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button buttonSavePath;
        private System.Windows.Forms.TextBox textBoxSavePath;
        private System.Windows.Forms.Label labelSavePath;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label labelMainInstruction;
        private System.Windows.Forms.Button buttonNextToSave;
        private System.Windows.Forms.Button buttonNextToProgress;
        private System.Windows.Forms.Button buttonFinish;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.Label labelNeverUsed;
        private System.Windows.Forms.Panel panel3a;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelInfo;
        private System.Windows.Forms.Label labelSpacer;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// Show the given updates available and wait for
        /// Updater.ShowDialog() to be executed
        /// </summary>
        /// <param name="updateItems">The updates available to download</param>
        public Updater(List<UpdateItem> updateItems)
        {
            // A null or empty list is rejected before any control is created.
            if (updateItems == null || updateItems.Count == 0) throw new ArgumentException("You can't pass in empty params");

            InitializeComponent();

            toolStripStatusLabelInfo.Text = string.Empty;
            labelSpacer.Text = string.Empty;

            UpdateItems = updateItems;
            SelectedItems = new Dictionary<UpdateItem, UpdaterProgressItem>();

            // Finish and Cancel are taken out so that the progress rows added later come first in
            // the flow panel; they are added back after the rows and so end up below them.
            flowLayoutPanel3.Controls.Remove(panel3a);

            ShowUpdatesAvailable();
        }

        /// <summary>
        /// Show the given updates available and wait for
        /// Updater.ShowDialog() to be executed
        /// </summary>
        /// <param name="updateItems">The updates available to download</param>
        /// <param name="wnd">The WPF parent used to position the form over the primary window</param>
        public Updater(List<UpdateItem> updateItems, Window wnd)
            : this(updateItems)
        {
            // This runs after the chained constructor, so the parent is only used once
            // VisibleChanged fires.
            WpfParent = wnd;
        }

        #region Updater_Form Events
        private void Update_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && WpfParent != null)
            {
                // Centres horizontally and places the form a third of the way down. E.g. parent
                // Left 100, width 800, form width 400 gives 100 + 200 = 300; parent Top 50, height
                // 600, form height 300 gives 50 + 100 = 150.
                int left = (int)WpfParent.Left + ((int)WpfParent.ActualWidth - Width) / 2;
                int top = (int)WpfParent.Top + ((int)WpfParent.ActualHeight - Height) / 3;

                this.SetDesktopLocation(left, top);
            }
        } 
        
        private void Updater_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A throwaway button carrying the cancel tag reuses the Cancel path, so every running
            // download is cancelled on close; the null event args are not read there.
            Button btn  =new Button();
            btn.Tag = CANCEL_TAG;
            Button_Click(btn, null);

            UpdateItems.Clear();
        } 
        #endregion

        #region Panel1
        private void Button_Click(object sender, EventArgs e)
        {
            // Assumes the sender is a Button with a non-null Tag; the designer and the close
            // handler both supply one.
            Button btn = (sender as Button);
            string tag = btn.Tag.ToString();
            toolStripStatusLabelInfo.Text = string.Empty;

            if (tag == NEXT_TO_SAVE_TAG)
            {
                // The query is deferred, so Count() and the foreach each re-read the controls. The
                // CheckBox test skips the designer label in the same panel.
                var updatesSelected = from Control update in flowLayoutPanel1.Controls
                                      where update is CheckBox && (update as CheckBox).Checked == true
                                      select update;

                if (updatesSelected.Count() > 0)
                {
                    foreach (CheckBox update in updatesSelected)
                    {
                        // The Tag was set to the UpdateItem in ShowUpdatesAvailable.
                        var updtrItem = (update.Tag as UpdateItem);
                        var updtrProgItem = new UpdaterProgressItem();

                        flowLayoutPanel3.Controls.Add(updtrProgItem.UpdtrPanel);
                        SelectedItems.Add(updtrItem, updtrProgItem);
                    }
                    ShowPanel(2);
                }
                // The user didn't select any updates to download
                else toolStripStatusLabelInfo.Text = Resources.Updates_SelectUpdate;
            }
            #region Panel2
            else if (tag == BROWSE_TAG)
            {
                PromptSavePath();
            }
            else if (tag == NEXT_TO_PROGRESS_TAG)
            {
                // Re-adding the button panel after the progress rows places it at the end of the
                // flow.
                flowLayoutPanel3.Controls.Add(panel3a);
                ShowPanel(3);
                // The panel is switched first, so the progress rows are on screen before any
                // download events arrive.
                BeginDownload();
            }
            #endregion
            #region  Panel3
            else if (tag == FINISH_TAG)
            {
                CompleteUpdate();
            }
            else if (tag == CANCEL_TAG)
            {
                // Items whose download has already finished have no busy client, so cancelling
                // them does nothing.
                foreach (UpdateItem update in SelectedItems.Keys)
                    update.CancelDownload();
            }
            #endregion
        }
        private void ShowUpdatesAvailable()
        {
            foreach (UpdateItem update in UpdateItems)
            {
                CheckBox updateAvailable = new CheckBox();
                updateAvailable.Text = update.Info.FriendlyProductName;
                updateAvailable.Checked = true;
                updateAvailable.Tag = update;

                flowLayoutPanel1.Controls.Add(updateAvailable);
            }
        }
        #endregion
        #region Panel 3
        private void CompleteUpdate()
        {
            // Closing raises FormClosing, which runs the cancel path and then clears UpdateItems.
            Close();
        }
        #endregion

        #region Panel2
        private void BeginDownload()
        {
            // Start all downloads now for all the selected downloads
            foreach (UpdateItem item in SelectedItems.Keys)
            {
                // The handlers are attached before the start call and removed again in
                // DownloadCompleted.
                item.DownloadFileCompleted += DownloadCompleted;
                item.DownloadProgressChanged += DownloadProgressChanged;
                item.StartDownloadAsync();
            }
        }

        private void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The lock serialises completion handling around the shared counter read through
            // IsLastDownload.
            lock (_downloadCompleted)
            {
                var item = sender as UpdateItem;
                // Detaching here stops handlers from stacking up if the same item is started
                // again.
                item.DownloadFileCompleted -= DownloadCompleted;
                item.DownloadProgressChanged -= DownloadProgressChanged;

                // If this download was cancelled, delete the file
                if (item.HasCancelled || e.Error != null)
                    File.Delete(item.SaveToPath);

                // This is read once per completed item, as IsLastDownload's counting requires.
                if (IsLastDownload)
                {
                    buttonFinish.Enabled = true;
                    buttonCancel.Enabled = false;

                    string completed = Resources.Update_Status;
                    // The status reflects only the item that finished last: cancelled, its error
                    // message, or success.
                    completed = string.Format(completed, item.HasCancelled ? Resources.Update_Dl_Cancelled : (e.Error != null ? e.Error.Message : Resources.Update_Dl_Succeeded));

                    toolStripStatusLabelInfo.Text = completed;
                }
            }
        }

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            lock (_downloadProgressChanged)
            {
                var item = sender as UpdateItem;
                // Looks up the row by UpdateItem equality; the sender is always a selected item,
                // because only those were subscribed.
                var updaterPanel = SelectedItems[item];

                // Calculate current estimated size
                long bytesLeft = (e.TotalBytesToReceive - e.BytesReceived) / 1024;
                // E.g. 2,048,000 bytes expected and 512,000 received gives (1,536,000 / 1024) =
                // 1500, shown as "1500kB".
                string byteOut = string.Format("{0}kB", bytesLeft);

                // Report progress to the user
                updaterPanel.UpdtrProgBar.Value = e.ProgressPercentage;
                updaterPanel.UpdtrProgLbl.Text = string.Format("{0}: {1} Remaining", item.Info.FriendlyProductName, byteOut);
            }
        }
        #endregion

        #region Panel2 Please save path
        private void PromptSavePath()
        {
            // If the dialog is cancelled, the path and the Next button stay as they were.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxSavePath.Text = folderBrowserDialog.SelectedPath;
                // The folder goes into every offered item, selected or not, so each one passes
                // IsValid when started.
                foreach (UpdateItem item in UpdateItems)
                    item.SaveToPath = folderBrowserDialog.SelectedPath;

                buttonNextToProgress.Enabled = true;
            }
        } 
        #endregion

        /// <summary>
        /// Shows exactly one of the three step panels; any other number leaves them unchanged.
        /// </summary>
        private void ShowPanel(int panelNum)
        {
            switch (panelNum)
            {
                case 1:
                    panel2.Hide();
                    panel3.Hide();
                    panel1.Show();
                    break;
                case 2:
                    panel1.Hide();
                    panel3.Hide();
                    panel2.Show();
                    break;
                case 3:
                    panel1.Hide();
                    panel2.Hide();
                    panel3.Show();
                    break;
            }
        }

        #region UpdaterProgressItem
        /// <summary>
        /// One progress row per selected download: a 390x25 bar with a label 30 pixels below it,
        /// inside a 395x50 panel that is added to the panel 3 flow.
        /// </summary>
        private class UpdaterProgressItem
        {
            #region Private Properties
            private System.Windows.Forms.ProgressBar _updtrProgBar;
            private System.Windows.Forms.Label _updtrProgLbl;
            private System.Windows.Forms.Panel _updtrPanel;
            #endregion

            #region Public Properties
            public System.Windows.Forms.ProgressBar UpdtrProgBar { get { return _updtrProgBar; } private set { _updtrProgBar = value; } }
            public System.Windows.Forms.Label UpdtrProgLbl { get { return _updtrProgLbl; } private set { _updtrProgLbl = value; } }
            public System.Windows.Forms.Panel UpdtrPanel { get { return _updtrPanel; } private set { _updtrPanel = value; } }
            #endregion

            public UpdaterProgressItem()
            {
                UpdtrProgBar = new ProgressBar();
                UpdtrProgBar.Location = new System.Drawing.Point(0, 0);
                UpdtrProgBar.Size = new System.Drawing.Size(390, 25);

                UpdtrProgLbl = new Label();
                UpdtrProgLbl.Size = new System.Drawing.Size(200, 13);
                UpdtrProgLbl.Location = new System.Drawing.Point(0, 30);
                UpdtrProgLbl.Text = string.Empty;

                UpdtrPanel = new Panel();
                UpdtrPanel.Size = new System.Drawing.Size(395, 50);
                UpdtrPanel.Controls.Add(UpdtrProgBar);
                UpdtrPanel.Controls.Add(UpdtrProgLbl);
            }
        } 
        #endregion
        #region Designer Generated Code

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Updater));
            this.flowLayoutPanelMain = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.labelNeverUsed = new System.Windows.Forms.Label();
            this.buttonNextToSave = new System.Windows.Forms.Button();
            this.labelMainInstruction = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonNextToProgress = new System.Windows.Forms.Button();
            this.buttonSavePath = new System.Windows.Forms.Button();
            this.textBoxSavePath = new System.Windows.Forms.TextBox();
            this.labelSavePath = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel3a = new System.Windows.Forms.Panel();
            this.buttonFinish = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelSpacer = new System.Windows.Forms.Label();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.flowLayoutPanelMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.panel3a.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanelMain
            // 
            resources.ApplyResources(this.flowLayoutPanelMain, "flowLayoutPanelMain");
            this.flowLayoutPanelMain.Controls.Add(this.panel1);
            this.flowLayoutPanelMain.Controls.Add(this.panel2);
            this.flowLayoutPanelMain.Controls.Add(this.panel3);
            this.flowLayoutPanelMain.Controls.Add(this.labelSpacer);
            this.flowLayoutPanelMain.Name = "flowLayoutPanelMain";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Controls.Add(this.buttonNextToSave);
            this.panel1.Controls.Add(this.labelMainInstruction);
            this.panel1.Name = "panel1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.labelNeverUsed);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // labelNeverUsed
            // 
            resources.ApplyResources(this.labelNeverUsed, "labelNeverUsed");
            this.labelNeverUsed.Name = "labelNeverUsed";
            // 
            // buttonNextToSave
            // 
            resources.ApplyResources(this.buttonNextToSave, "buttonNextToSave");
            this.buttonNextToSave.Name = "buttonNextToSave";
            this.buttonNextToSave.Tag = NEXT_TO_SAVE_TAG;
            this.buttonNextToSave.UseVisualStyleBackColor = true;
            this.buttonNextToSave.Click += new System.EventHandler(this.Button_Click);
            // 
            // labelMainInstruction
            // 
            resources.ApplyResources(this.labelMainInstruction, "labelMainInstruction");
            this.labelMainInstruction.MaximumSize = new System.Drawing.Size(395, 0);
            this.labelMainInstruction.Name = "labelMainInstruction";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.buttonNextToProgress);
            this.panel2.Controls.Add(this.buttonSavePath);
            this.panel2.Controls.Add(this.textBoxSavePath);
            this.panel2.Controls.Add(this.labelSavePath);
            this.panel2.Name = "panel2";
            // 
            // buttonNextToProgress
            // 
            resources.ApplyResources(this.buttonNextToProgress, "buttonNextToProgress");
            this.buttonNextToProgress.Name = "buttonNextToProgress";
            this.buttonNextToProgress.Tag = NEXT_TO_PROGRESS_TAG;
            this.buttonNextToProgress.UseVisualStyleBackColor = true;
            this.buttonNextToProgress.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonSavePath
            // 
            resources.ApplyResources(this.buttonSavePath, "buttonSavePath");
            this.buttonSavePath.Name = "buttonSavePath";
            this.buttonSavePath.Tag = BROWSE_TAG;
            this.buttonSavePath.UseVisualStyleBackColor = true;
            this.buttonSavePath.Click += new System.EventHandler(this.Button_Click);
            // 
            // textBoxSavePath
            // 
            resources.ApplyResources(this.textBoxSavePath, "textBoxSavePath");
            this.textBoxSavePath.Name = "textBoxSavePath";
            this.textBoxSavePath.ReadOnly = true;
            // 
            // labelSavePath
            // 
            resources.ApplyResources(this.labelSavePath, "labelSavePath");
            this.labelSavePath.Name = "labelSavePath";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.flowLayoutPanel3);
            this.panel3.Name = "panel3";
            // 
            // flowLayoutPanel3
            // 
            resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
            this.flowLayoutPanel3.Controls.Add(this.panel3a);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            // 
            // panel3a
            // 
            this.panel3a.Controls.Add(this.buttonFinish);
            this.panel3a.Controls.Add(this.buttonCancel);
            resources.ApplyResources(this.panel3a, "panel3a");
            this.panel3a.Name = "panel3a";
            // 
            // buttonFinish
            // 
            resources.ApplyResources(this.buttonFinish, "buttonFinish");
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.Tag = FINISH_TAG;
            this.buttonFinish.UseVisualStyleBackColor = true;
            this.buttonFinish.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Tag = CANCEL_TAG;
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.Button_Click);
            // 
            // labelSpacer
            // 
            resources.ApplyResources(this.labelSpacer, "labelSpacer");
            this.labelSpacer.Name = "labelSpacer";
            // 
            // folderBrowserDialog
            // 
            resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelInfo});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.SizingGrip = false;
            // 
            // toolStripStatusLabelInfo
            // 
            this.toolStripStatusLabelInfo.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.toolStripStatusLabelInfo.Name = "toolStripStatusLabelInfo";
            resources.ApplyResources(this.toolStripStatusLabelInfo, "toolStripStatusLabelInfo");
            // 
            // Updater
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.flowLayoutPanelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Updater";
            this.VisibleChanged += new System.EventHandler(this.Update_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Updater_FormClosing);
            this.flowLayoutPanelMain.ResumeLayout(false);
            this.flowLayoutPanelMain.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.panel3a.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
