/*
 * Runs a wizard that turns the server lists in rvclient.dat and dsservers.ini files into
 * IntegralSystem entries in the LocalCache and saves them. Back and Next move between three pages
 * in pnlHolder: the source list, the backup option and the status output. Convert backs up and
 * deletes the existing cache file, gets LocalCache.Instance on a helper thread, and starts a
 * worker that parses each listed file and writes its progress to the output box through the static
 * Invoke helpers at the end. The worker records error and warning strings in errorList and
 * warningList, which the output box's context menu uses to jump between messages. It polls the
 * pause flag, and it sets xButton, which tells frmMain_FormClosing whether a conversion is still
 * running.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Integral.Common.Persistence;

namespace ServerCacheConversionWizard
{
    public partial class frmMain : Form
    {
        #region Private Fields

        /// <summary>
        /// Current wizard page, from 1 to 3. btnNext_Click only advances it from pages 1 and 2.
        /// btnBack_Click decrements it before its switch, so Back on page 3 shows page 2.
        /// </summary>
        private int _currentStep = 1;
        /// <summary>
        /// Looks up header, description and message strings by key for the current culture.
        /// </summary>
        private ResourceManager _resourceManager;

        //SourceFilePanel holds a control that allows user to add source files for conversion.
        private SourceFilePanel _sourceFilePanel;
        //BackupPanel holds a radiobutton option to turn back up on or off.
        private BackupPanel _backupPanel;
        //StatusOutputPanel holds a textbox that records the progress of the conversion. 
        private StatusOutputPanel _statusOutputPanel;
        /// <summary>
        /// Page shown on step 1. Its SourceFileList items are the file paths the worker reads, in
        /// list order.
        /// </summary>
        private SourceListPanel _sourceListPanel;

        //xButton is a flags set when the conversion is complete and the X button is clicked on the wizard.
        private int xButton;

        /// <summary>
        /// Worker thread for GetSystemsFromLegacyFile. It is created at startup and started by
        /// btnConvert_Click with the cache as its argument. A Thread can be started only once, and
        /// Convert is disabled as soon as it is clicked.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// The worker checks this every 100 ms at the top of its loops. frmMain_FormClosing sets it
        /// while the exit prompt is open, so no further systems are processed until the user
        /// answers.
        /// </summary>
        private bool pause;

        /// <summary>
        /// Error messages are stored with exactly the text written to the output box. The context
        /// menu finds each one by searching the box text, so every entry must also appear in the
        /// box.
        /// </summary>
        private ArrayList errorList;
        /// <summary>
        /// Holds duplicate-name warnings, each with the new name formatted in. They are matched
        /// against the output box text the same way as errorList.
        /// </summary>
        private ArrayList warningList;
        /// <summary>
        /// Balloon tooltip on llblFileLocation. Its text changes between the default location and
        /// the output location.
        /// </summary>
        private ToolTip toolTip;

        /// <summary>
        /// Menu built in code and assigned to the output box's ContextMenuStrip. Its items are
        /// reached by index below.
        /// </summary>
        private ContextMenuStrip errorsAndWarnings;
        private ToolStripMenuItem errorContextMenuItem;
        private ToolStripMenuItem warningContextMenuItem;
        /// <summary>
        /// Assigned by CreateLocalCache on a helper thread. btnConvert_Click reads it only after
        /// _event is signalled.
        /// </summary>
        private LocalCache _cache;
        /// <summary>
        /// Lets btnConvert_Click block until CreateLocalCache has stored the cache instance.
        /// </summary>
        private ManualResetEvent _event;
        #endregion
        #region Public Delegates

        /// <summary>
        /// These signatures match the static helpers at the end of the class. A helper called off
        /// the UI thread wraps itself in its delegate and runs again through Control.Invoke.
        /// </summary>
        public delegate void AppendTextDelegate(TextBox ctrl, string text);
        public delegate void SetControlTextDelegate(Control ctrl, string text);
        public delegate void SuspendLayoutDelegate(TextBox ctrl, bool enable);
        public delegate void SetControlVisibilityDelegate(Control ctrl, bool visible);
        public delegate void EnableControlDelegate(Control ctrl, bool enable);
        public delegate void SetForeColorDelegate(TextBox ctrl, Color textColor);

        #endregion

        #region Public Methods

        /// <summary>
        /// InitializeApplicationObjects must run before InitializeContextMenu. The menu is attached
        /// to _statusOutputPanel.OutputTextBox, which exists only after the panel is created.
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
            InitializeApplicationObjects();
            InitializeContextMenu();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the pages, the message lists and the tooltip. The worker thread object is built
        /// here but runs only after Convert is clicked.
        /// </summary>
        private void InitializeApplicationObjects()
        {
            // The base name must match the embedded Properties.Resources of this assembly, or each
            // GetString lookup fails.
            _resourceManager
                = new ResourceManager(
                    "ServerCacheConversionWizard.Properties.Resources",
                    Assembly.GetExecutingAssembly());
            _sourceFilePanel = new SourceFilePanel();
            _backupPanel = new BackupPanel();
            _statusOutputPanel = new StatusOutputPanel();
            _sourceListPanel = new SourceListPanel();
            thread = new Thread(GetSystemsFromLegacyFile);
            errorList = new ArrayList();
            warningList = new ArrayList();
            toolTip = new ToolTip();
        }

        #region Context Menu Management

        /// <summary>
        /// Builds two parent items, Errors and Warnings, each with two children. Index 0 is
        /// Previous and index 1 is Next; the click and Opening handlers rely on that order when
        /// they enable items.
        /// </summary>
        private void InitializeContextMenu()
        {
            errorsAndWarnings = new ContextMenuStrip();
            errorContextMenuItem = new ToolStripMenuItem("Errors");
            warningContextMenuItem = new ToolStripMenuItem("Warnings");
            // Both parents start disabled. errorsAndWarnings_Opening enables a parent each time
            // the menu opens, if its list has entries.
            errorContextMenuItem.Enabled = false;
            warningContextMenuItem.Enabled = false;
            errorContextMenuItem.DropDownItems.Add("Previous Error");
            errorContextMenuItem.DropDownItems.Add("Next Error");
            warningContextMenuItem.DropDownItems.Add("Previous Warning");
            warningContextMenuItem.DropDownItems.Add("Next Warning");
            errorsAndWarnings.Items.Add(errorContextMenuItem);
            errorsAndWarnings.Items.Add(warningContextMenuItem);
            _statusOutputPanel.OutputTextBox.ContextMenuStrip = errorsAndWarnings;
            // Opening recomputes which items are enabled before the menu shows. The
            // DropDownItemClicked handlers then move the selection in the output box.
            errorsAndWarnings.Opening += errorsAndWarnings_Opening;
            errorContextMenuItem.DropDownItemClicked += errorContextMenuItem_DropDownItemClicked;
            warningContextMenuItem.DropDownItemClicked += warningContextMenuItem_DropDownItemClicked;
        }

        /// <summary>
        /// Finds the current position by looking up the selected text in warningList. It then
        /// selects the neighbouring entry at its first occurrence in the box text and scrolls to
        /// it. The handler picks its branch by the clicked item's Text, so these strings must match
        /// the ones added in InitializeContextMenu.
        /// </summary>
        private void warningContextMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            //Long winded, but gets the job done.
            if (e.ClickedItem.Text == "Previous Warning")
            {
                // Previous is one index before the current selection. Example: with warnings [A,
                // B, C] and B selected, IndexOf gives 1, so A (index 0) becomes findText.
                string findText = warningList[warningList.IndexOf(_statusOutputPanel.OutputTextBox.SelectedText) - 1].ToString();
                // String.IndexOf on the box text returns the first place the entry appears. That
                // place and the entry's length define the new selection.
                _statusOutputPanel.OutputTextBox.Select(_statusOutputPanel.OutputTextBox.Text.IndexOf(findText), findText.Length);
                _statusOutputPanel.OutputTextBox.ScrollToCaret();
                // Once the first warning is selected there is nothing earlier, so Previous is
                // disabled.
                if (findText == warningList[0].ToString())
                {
                    warningContextMenuItem.DropDownItems[0].Enabled = false;
                }
                // Moving back from the last warning to the second-to-last re-enables Next.
                // Example: with [A, B, C], stepping from C to B matches warningList[1] (Count -
                // 2), so Next turns on.
                if (findText == warningList[warningList.Count - 2].ToString())
                {
                    warningContextMenuItem.DropDownItems[1].Enabled = true;
                }
            }
            if (e.ClickedItem.Text == "Next Warning")
            {
                // With nothing selected, Next starts at the first warning in the list.
                if (_statusOutputPanel.OutputTextBox.SelectedText == "")
                {
                    _statusOutputPanel.OutputTextBox.Select(
                        _statusOutputPanel.OutputTextBox.Text.IndexOf(warningList[0].ToString()),
                        ((string)warningList[0]).Length);
                    _statusOutputPanel.OutputTextBox.ScrollToCaret();
                    // With a single warning, nothing follows it, so Next is disabled straight
                    // away.
                    if (warningList.Count == 1)
                    {
                        warningContextMenuItem.DropDownItems[1].Enabled = false;
                        return;
                    }
                    // This covers the case where the first warning selected is also the last one.
                    if (_statusOutputPanel.OutputTextBox.SelectedText == (string)warningList[warningList.Count - 1])
                    {
                        warningContextMenuItem.DropDownItems[1].Enabled = false;
                        return;
                    }
                }
                else
                {
                    // Selects the entry one index after the current selection. Example: with [A,
                    // B, C] and A selected, IndexOf gives 0, so B's first occurrence in the box is
                    // selected.
                    _statusOutputPanel.OutputTextBox.Select(
                        _statusOutputPanel.OutputTextBox.Text.IndexOf(warningList[warningList.IndexOf(_statusOutputPanel.OutputTextBox.SelectedText) + 1].ToString()),
                        ((string)warningList[warningList.IndexOf(_statusOutputPanel.OutputTextBox.SelectedText) + 1]).Length);
                    _statusOutputPanel.OutputTextBox.ScrollToCaret();
                    // After a forward step there is always an earlier entry, so Previous is
                    // enabled.
                    warningContextMenuItem.DropDownItems[0].Enabled = true;
                    // Reaching the final warning disables Next.
                    if (_statusOutputPanel.OutputTextBox.SelectedText == (string)warningList[warningList.Count - 1])
                    {
                        warningContextMenuItem.DropDownItems[1].Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Works like the warning handler, but uses errorList and the Errors submenu. Positions are
        /// again found by comparing the selected text with list entries.
        /// </summary>
        private void errorContextMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            //Same concept here for errorMenuItems as was for warningMenuItems. Long winded, yet gets the job done.
            if (e.ClickedItem.Text == "Previous Error")
            {
                // Example: with errors [E1, E2] and E2 selected, IndexOf gives 1, so E1 is
                // selected. E1 is errorList[0], so Previous is then disabled.
                string findText = errorList[errorList.IndexOf(_statusOutputPanel.OutputTextBox.SelectedText) - 1].ToString();
                _statusOutputPanel.OutputTextBox.Select(_statusOutputPanel.OutputTextBox.Text.IndexOf(findText), findText.Length);
                _statusOutputPanel.OutputTextBox.ScrollToCaret();
                if (findText == errorList[0].ToString())
                {
                    errorContextMenuItem.DropDownItems[0].Enabled = false;
                }
                // Count - 2 is the second-to-last error. Stepping onto it from the last one
                // re-enables Next.
                if (findText == errorList[errorList.Count - 2].ToString())
                {
                    errorContextMenuItem.DropDownItems[1].Enabled = true;
                }
            }
            if (e.ClickedItem.Text == "Next Error")
            {
                // With no selection, Next jumps to the first error.
                if (_statusOutputPanel.OutputTextBox.SelectedText == "")
                {
                    _statusOutputPanel.OutputTextBox.Select(
                        _statusOutputPanel.OutputTextBox.Text.IndexOf(errorList[0].ToString()),
                        ((string)errorList[0]).Length);
                    _statusOutputPanel.OutputTextBox.ScrollToCaret();
                    // A single error leaves nothing to step to, so Next is disabled.
                    if (errorList.Count == 1)
                    {
                        errorContextMenuItem.DropDownItems[1].Enabled = false;
                        return;
                    }
                    if (_statusOutputPanel.OutputTextBox.SelectedText == (string)errorList[errorList.Count - 1])
                    {
                        errorContextMenuItem.DropDownItems[1].Enabled = false;
                        return;
                    }
                }
                else
                {
                    // Selects the error one index after the one currently selected.
                    _statusOutputPanel.OutputTextBox.Select(
                        _statusOutputPanel.OutputTextBox.Text.IndexOf(errorList[errorList.IndexOf(_statusOutputPanel.OutputTextBox.SelectedText) + 1].ToString()),
                        ((string)errorList[errorList.IndexOf(_statusOutputPanel.OutputTextBox.SelectedText) + 1]).Length);
                    _statusOutputPanel.OutputTextBox.ScrollToCaret();
                    // After moving forward, Previous has an earlier error to return to.
                    errorContextMenuItem.DropDownItems[0].Enabled = true;
                    // The last error disables Next.
                    if (_statusOutputPanel.OutputTextBox.SelectedText == (string)errorList[errorList.Count - 1])
                    {
                        errorContextMenuItem.DropDownItems[1].Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs each time the context menu opens and resets the enabled states from the current
        /// selection, replacing anything the click handlers set. A parent with an empty list is
        /// disabled. Selected text that matches no entry is treated like no selection: Previous
        /// off, Next on.
        /// </summary>
        private void errorsAndWarnings_Opening(object sender, CancelEventArgs e)
        {
            if (errorList.Count != 0)
            {
                errorContextMenuItem.Enabled = true;
                // No selection means navigation can only start forward from the first error.
                if (_statusOutputPanel.OutputTextBox.SelectedText == "")
                {
                    errorContextMenuItem.DropDownItems[0].Enabled = false;
                    errorContextMenuItem.DropDownItems[1].Enabled = true;
                }
                else
                {
                    bool found = false;
                    // Compares the selection with every entry. If entries repeat, the matching
                    // ones all set the same states.
                    foreach (string text in errorList)
                    {
                        if (_statusOutputPanel.OutputTextBox.SelectedText == text)
                        {
                            found = true;
                            // The first-entry check comes first, so with a one-entry list a match
                            // leaves Previous off and Next on.
                            if (text == errorList[0].ToString())
                            {
                                errorContextMenuItem.DropDownItems[0].Enabled = false;
                                errorContextMenuItem.DropDownItems[1].Enabled = true;
                            }
                            else if (text == errorList[errorList.Count - 1].ToString())
                            {
                                errorContextMenuItem.DropDownItems[0].Enabled = true;
                                errorContextMenuItem.DropDownItems[1].Enabled = false;
                            }
                            else
                            {
                                errorContextMenuItem.DropDownItems[0].Enabled = true;
                                errorContextMenuItem.DropDownItems[1].Enabled = true;
                            }
                        }
                    }
                    // Text selected by hand that is not an error is treated as having no position.
                    if (!found)
                    {
                        errorContextMenuItem.DropDownItems[0].Enabled = false;
                        errorContextMenuItem.DropDownItems[1].Enabled = true;
                    }
                }
            }
            else
            {
                errorContextMenuItem.Enabled = false;
            }


            // Same logic as the errors block. The early returns below are safe because warnings
            // are the last thing this handler processes.
            if (warningList.Count != 0)
            {
                warningContextMenuItem.Enabled = true;
                if (_statusOutputPanel.OutputTextBox.SelectedText == "")
                {
                    warningContextMenuItem.DropDownItems[0].Enabled = false;
                    warningContextMenuItem.DropDownItems[1].Enabled = true;
                    // With nothing selected, Next starts from the first warning.
                    return;
                }
                bool found = false;
                foreach (string text in warningList)
                {
                    if (_statusOutputPanel.OutputTextBox.SelectedText == text)
                    {
                        found = true;
                        if (text == warningList[0].ToString())
                        {
                            warningContextMenuItem.DropDownItems[0].Enabled = false;
                            warningContextMenuItem.DropDownItems[1].Enabled = true;
                        }
                        else if (text == warningList[warningList.Count - 1].ToString())
                        {
                            warningContextMenuItem.DropDownItems[0].Enabled = true;
                            warningContextMenuItem.DropDownItems[1].Enabled = false;
                        }
                        else
                        {
                            warningContextMenuItem.DropDownItems[0].Enabled = true;
                            warningContextMenuItem.DropDownItems[1].Enabled = true;
                        }
                    }
                }
                // A selection that is not a warning is treated like no selection.
                if (!found)
                {
                    warningContextMenuItem.DropDownItems[0].Enabled = false;
                    warningContextMenuItem.DropDownItems[1].Enabled = true;
                    return;
                }
            }
            else
            {
                warningContextMenuItem.Enabled = false;
            }
        }

        #endregion

        #region Navigation Management

        /// <summary>
        /// Page 1 leads to the backup page. Page 2 leads to the status page, where Convert replaces
        /// Next. There is no case 3 because Next is hidden on page 3.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            switch (_currentStep)
            {
                case 1:
                    // The file-location link shows only on page 1 and again after the conversion
                    // completes.
                    llblFileLocation.Visible = false;
                    btnBack.Enabled = true;
                    btnNext.Enabled = true;
                    // Clearing before adding keeps one page in the holder, so Controls[0] is
                    // always the page just added.
                    pnlHolder.Controls.Clear();
                    pnlHolder.Controls.Add(_backupPanel);
                    pnlHolder.Controls[0].Dock = DockStyle.Fill;
                    lblSubHeader.Text = _resourceManager.GetString("Step2_SubHeader", CultureInfo.CurrentCulture);
                    lblDescription.Text = _resourceManager.GetString("Step2_Description", CultureInfo.CurrentCulture);
                    _currentStep++;
                    break;
                case 2:
                    // From page 2 on, Convert is the forward button.
                    btnNext.Visible = false;
                    btnConvert.Visible = true;
                    pnlHolder.Controls.Clear();
                    pnlHolder.Controls.Add(_statusOutputPanel);
                    pnlHolder.Controls[0].Dock = DockStyle.Fill;
                    lblSubHeader.Text = _resourceManager.GetString("Step3_SubHeader", CultureInfo.CurrentCulture);
                    lblDescription.Text = _resourceManager.GetString("Step3_Description", CultureInfo.CurrentCulture);
                    _currentStep++;
                    break;
            }
        }

        /// <summary>
        /// The step is decremented first, so the switch runs on the page being returned to.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            _currentStep--;
            switch (_currentStep)
            {
                case 1:
                    llblFileLocation.Visible = true;
                    btnBack.Enabled = false;
                    pnlHolder.Controls.Clear();
                    // The same _sourceListPanel instance is shown again, so the files already
                    // chosen are kept.
                    pnlHolder.Controls.Add(_sourceListPanel);
                    pnlHolder.Controls[0].Dock = DockStyle.Fill;
                    lblSubHeader.Text = _resourceManager.GetString("Step1_SubHeader", CultureInfo.CurrentCulture);
                    lblDescription.Text = _resourceManager.GetString("Step1_Description", CultureInfo.CurrentCulture);
                    break;
                case 2:
                    // Returning to page 2 from the status page restores Next and hides Convert.
                    btnBack.Enabled = true;
                    btnNext.Visible = true;
                    btnConvert.Visible = false;
                    pnlHolder.Controls.Clear();
                    pnlHolder.Controls.Add(_backupPanel);
                    pnlHolder.Controls[0].Dock = DockStyle.Fill;
                    lblSubHeader.Text = _resourceManager.GetString("Step2_SubHeader", CultureInfo.CurrentCulture);
                    lblDescription.Text = _resourceManager.GetString("Step2_Description", CultureInfo.CurrentCulture);
                    break;
            }
        }

        /// <summary>
        /// Shows page 1 and loads the header and step-1 texts from resources.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            _currentStep = 1;
            pnlHolder.Controls.Add(_sourceListPanel);
            pnlHolder.Controls[0].Dock = DockStyle.Fill;
            lblHeader.Text = _resourceManager.GetString("Header", CultureInfo.CurrentCulture);
            lblSubHeader.Text = _resourceManager.GetString("Step1_SubHeader", CultureInfo.CurrentCulture);
            lblDescription.Text = _resourceManager.GetString("Step1_Description", CultureInfo.CurrentCulture);
            toolTip.IsBalloon = true;
            // This GetString overload passes no culture, so it uses the current UI culture.
            toolTip.SetToolTip(llblFileLocation, _resourceManager.GetString("Default_Location"));
        }

        /// <summary>
        /// Disabling Cancel here matters beyond the button: frmMain_FormClosing treats a disabled
        /// Cancel as meaning a conversion has started.
        /// </summary>
        private void btnConvert_Click(object sender, EventArgs e)
        {
            btnBack.Enabled = false;
            btnCancel.Enabled = false;
            btnConvert.Enabled = false;

            // BackupFile runs before the cache instance is obtained, so any old cache file is
            // copied and removed first.
            BackupFile();

            // LocalCache.Instance is read on a separate background thread. The UI thread blocks on
            // _event until _cache is set, and the form does not repaint during that wait.
            _event = new ManualResetEvent(false);
            ThreadStart starter = CreateLocalCache;
            Thread thread = new Thread(starter);
            thread.IsBackground = true;
            thread.Start();

            // Returns only after CreateLocalCache has called Set. At that point _cache holds the
            // instance.
            _event.WaitOne();
            _event = null;
            GC.Collect();
            GC.Collect();

            // The local variable above hides the field, so this.thread is needed here to start the
            // worker. The worker receives _cache as its object argument.
            this.thread.Start(_cache);
        }

        /// <summary>
        /// _cache is assigned before Set, so the waiting UI thread always reads a filled field.
        /// </summary>
        private void CreateLocalCache()
        {
            _cache = LocalCache.Instance;
            _event.Set();
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            // Application.Exit closes the forms. By then xButton is 1, so frmMain_FormClosing does
            // not prompt.
            Application.Exit();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Exits only on Yes. No leaves the wizard on its current page.
            if (MessageBox.Show(_resourceManager.GetString("Cancel_No_Work", CultureInfo.CurrentCulture), _resourceManager.GetString("Cancel_Caption", CultureInfo.CurrentCulture),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// If backup is on, any older .backup file is replaced by a copy of the current cache file.
        /// Whether or not backup is on, the cache file itself is then deleted.
        /// </summary>
        private void BackupFile()
        {
            if (_backupPanel.Backup)
            {
                // The old backup is deleted first because File.Copy without the overwrite flag
                // throws when the target already exists.
                if (File.Exists(LocalCache.FileName + ".backup"))
                {
                    File.Delete(LocalCache.FileName + ".backup");
                }
                if (File.Exists(LocalCache.FileName))
                {
                    File.Copy(LocalCache.FileName, (LocalCache.FileName + ".backup"));
                }
            }
            if (File.Exists(LocalCache.FileName))
            {
                // Setting the attributes to Normal clears read-only, which File.Delete would
                // otherwise reject.
                File.SetAttributes(LocalCache.FileName, FileAttributes.Normal);
                File.Delete(LocalCache.FileName);
            }
        }

        #endregion

        #region Conversion Management
        /*
         * GetSystemsFromLegacyFile is a parameterized thread method designed to convert a source file to the ControlPoint.cch.
         * GetSystemsFromLegacyFile takes the listed source files from the main form, open them up, get the systems and
         * information as necessary, and converts and adds it into the ControlPoint.cch file.
         */
        private void GetSystemsFromLegacyFile(object cacheFile)
        {
            //Used to check whether or not the wizard was exited by clicking the X.
            //If xButton == -1, the thread is aborted, if xButton == 1 the thread finished on its own.                   
            xButton = -1;

            //Open a source file (either RVClient.dat or DSServers.ini).
            StreamReader sReader = null;

            //Create temp IntegralSystem that is used to place into ControlPoint.cch file.
            IntegralSystem tempSystem;

            //Local cache - ControlPoint.cch file
            LocalCache localCache = cacheFile as LocalCache;

            //Aggregator variable.
            string text = "";

            //isOk is temp variable that is used to check if system has an IP address.  If it does not, it is NOT added to cch file.
            bool isOk = true;

            //Random number used to append to IntegralSystems that have the same name (causes error "System already exists")
            Random rand = new Random();

            // Files are handled in list order. Names are compared in lower case with rvclient.dat
            // and dsservers.ini; a file with any other name is opened, left unread and closed.
            foreach (object fileName in _sourceListPanel.SourceFileList.Items)
            {
                // Checks the pause flag before each file.
                while (pause) { Thread.Sleep(100); }

                AppendText(_statusOutputPanel.OutputTextBox, "Opening " + fileName.ToString());
                AppendText(_statusOutputPanel.OutputTextBox, "");
                // Each file gets its own reader, which is closed at the end of this pass.
                sReader = new StreamReader(fileName.ToString());
                // Resetting text makes sure the section searches below do not match a line left
                // over from the previous file.
                text = "";

                //Continue processing until you get to the end of the file.
                if (Path.GetFileName(fileName.ToString()).ToLower() == "rvclient.dat")
                {
                    //If not at end, read up to the "[Servers]" section of the client.dat 
                    while (text != "[Servers]")
                    {
                        // Reads until a line equals "[Servers]" exactly. Leading or trailing
                        // spaces stop it from matching.
                        if (!sReader.EndOfStream)
                        {
                            text = sReader.ReadLine();
                        }
                        else
                        {
                            //Check to see if [Servers] was never found
                            AppendText(_statusOutputPanel.OutputTextBox, _resourceManager.GetString("FileName", CultureInfo.CurrentCulture) + fileName.ToString());
                            // A file with no [Servers] section ends the whole method here. Later
                            // files are skipped, and the completion block that shows Finish and
                            // sets xButton to 1 does not run.
                            AppendText(_statusOutputPanel.OutputTextBox, _resourceManager.GetString("Error_No_Servers", CultureInfo.CurrentCulture));
                            errorList.Add(_resourceManager.GetString("Error_No_Servers", CultureInfo.CurrentCulture));
                            return;
                        }
                    }

                    // Reads the first line after [Servers], which is expected to be a
                    // "Name=Address" entry.
                    text = sReader.ReadLine();

                    //Check to see if [Server] was found, but never read.
                    if (sReader.EndOfStream)
                    {
                        // If that line was the last in the file, an error is logged. Processing
                        // goes on, but the entry loop below does not run.
                        AppendText(_statusOutputPanel.OutputTextBox, _resourceManager.GetString("FileName", CultureInfo.CurrentCulture) + fileName.ToString());
                        AppendText(_statusOutputPanel.OutputTextBox, _resourceManager.GetString("Error_Unexpected_EOF", CultureInfo.CurrentCulture));
                        errorList.Add(_resourceManager.GetString("Error_Unexpected_EOF", CultureInfo.CurrentCulture));
                    }

                    //Main part of the client.dat converter. While end of file hasn't been reached read the file, get the systems, 
                    //and append the systems to the ControllPoint.cch file.
                    while (!sReader.EndOfStream)
                    {
                        //Used to "pause" the wizard.
                        while (pause) { Thread.Sleep(100); }
                        tempSystem = new IntegralSystem();
                        // isOk is reset for each entry. Any check below that fails keeps the
                        // system out of the cache.
                        isOk = true;

                        //Setup Server name.
                        tempSystem.Name = (text.Split('='))[0];

                        // Builds the output lines for this system. They are written to the box
                        // whether or not the system is added.
                        string systemComment = _resourceManager.GetString("Adding_System", CultureInfo.CurrentCulture) + tempSystem.Name + "\r\n";

                        //Setup IPAddress. 
                        tempSystem.IpAddress = (text.Split('='))[1];

                        //If no IP address exists, don't add the system.
                        if (tempSystem.IpAddress == "")
                        {
                            // With an empty address, the system is described in the output and its
                            // error is listed, but it is not added.
                            systemComment = systemComment + String.Format(_resourceManager.GetString("Error_No_IPAddress", CultureInfo.CurrentCulture), tempSystem.Name) + "\r\n";
                            errorList.Add(String.Format(_resourceManager.GetString("Error_No_IPAddress", CultureInfo.CurrentCulture), tempSystem.Name));
                            isOk = false;
                        }
                        else
                        {
                            systemComment = systemComment + "    *Address:  " + tempSystem.IpAddress + "\r\n";
                        }

                        //Go to beginning of the current system (i.e. [SystemName]
                        // A name with no [SystemName] section runs to the end of the file (null)
                        // and keeps its address with the default settings.
                        while (text != null && text != "[" + tempSystem.Name + "]")
                        {
                            // Scans forward for this system's own "[Name]" section, where its
                            // settings are.
                            text = sReader.ReadLine();
                        }

                        // Reads the first line of the section. It is null if the section header
                        // was the last line.
                        text = sReader.ReadLine();

                        //Loop while to beginning of new system.
                        while (text != null && !text.StartsWith("["))
                        {

                            // Only "AutoConnect=1" sets true; any other value gives false.
                            // Example: "AutoConnect=0" leaves AutoConnect false.
                            if (text.StartsWith("AutoConnect"))
                            {
                                if ((text.Split('='))[1] == "1")
                                {
                                    tempSystem.AutoConnect = true;
                                }
                                else
                                {
                                    tempSystem.AutoConnect = false;
                                }
                                systemComment = systemComment + "    *Auto connect:  " + tempSystem.AutoConnect.ToString() + "\r\n";
                            }
                            // A non-empty PhoneNumber value marks a dial-up system. It is logged
                            // as an error and the system is not added.
                            if (text.StartsWith("PhoneNumber"))
                            {
                                if ((text.Split('='))[1] != null && (text.Split('='))[1] != "")
                                {
                                    systemComment = systemComment + tempSystem.Name + ":  " + _resourceManager.GetString("Error_Dial_Up", CultureInfo.CurrentCulture) + "\r\n";
                                    errorList.Add(tempSystem.Name + ":  " + _resourceManager.GetString("Error_Dial_Up", CultureInfo.CurrentCulture));
                                    isOk = false;
                                }
                            }
                            // Past the last line ReadLine gives null, which ends the loop.
                            text = sReader.ReadLine();
                        }

                        //DSServers
                        tempSystem.IsDvrSystem = true;
                        systemComment = systemComment + "    *DVR System:  " + tempSystem.IsDvrSystem.ToString() + "\r\n";

                        //clientDvrServers
                        tempSystem.IsTdSystem = false;
                        systemComment = systemComment + "    *TD System:  " + tempSystem.IsTdSystem.ToString() + "\r\n";

                        // Keeps the name as written in the file. The duplicate check may append a
                        // suffix, and the rewind below must find the original "Name=Address" line.
                        string systemName = tempSystem.Name;

                        //If ok's are there, add the system.
                        if (isOk)
                        {
                            //Append random numbers to the end of IntegralSystems that have the same name.
                            //Append at the end due to possibilities of multiple same names and the need for "-###-###" to be appended to the end of each name.
                            foreach (IntegralSystem system in localCache.Systems)
                            {
                                // Each existing system with the same name appends a "-NNN-NNN"
                                // suffix. Random.Next(100, 999) returns 100 to 998, so "Alpha"
                                // might become "Alpha-417-203". Later comparisons in the loop use
                                // the renamed value.
                                if (tempSystem.Name == system.Name)
                                {
                                    tempSystem.Name = tempSystem.Name + "-" + rand.Next(100, 999).ToString() + "-" + rand.Next(100, 999).ToString();
                                    systemComment = systemComment + String.Format(_resourceManager.GetString("Warning_System_Name_Change", CultureInfo.CurrentCulture), tempSystem.Name) + "\r\n";
                                    warningList.Add(String.Format(_resourceManager.GetString("Warning_System_Name_Change", CultureInfo.CurrentCulture), tempSystem.Name));
                                }
                            }

                            //Add the system to the LocalCache (ControlPoint.cch). Log a comment.
                            localCache.Systems.Add(tempSystem);
                            // The success text is added only on this path, so systems that were
                            // left out show their errors instead.
                            systemComment += "System added successfully.\r\n";
                            systemComment += "\r\n";
                        }
                        // Writes the whole system block at once, including any errors or rename
                        // warnings.
                        AppendText(_statusOutputPanel.OutputTextBox, systemComment);
                        // Rewinds the file to its start. After the base stream is moved,
                        // DiscardBufferedData is needed, or ReadLine would return text buffered
                        // from the old position.
                        sReader.BaseStream.Seek(0, SeekOrigin.Begin);
                        sReader.DiscardBufferedData();

                        //Go back to beginning of *current* system. To determine the current system, text will
                        //be checked against the current systemName. 
                        text = "";
                        while (text != systemName + "=" + tempSystem.IpAddress)
                        {
                            text = sReader.ReadLine();
                        }
                        text = sReader.ReadLine();
                        // A line starting with "[" means the [Servers] list has ended, so the
                        // entry loop stops.
                        if (text.StartsWith("[")) { break; }
                    }
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // The cache is saved once per rvclient.dat, after all its entries have been
                    // added.
                    localCache.Save();
                }
                else if (Path.GetFileName(fileName.ToString()).ToLower() == "dsservers.ini")
                {
                    // In dsservers.ini, each "[Section]" is one system, except [INIGlobal].
                    while (!(sReader.EndOfStream))
                    {
                        // Checks the pause flag before each section.
                        while (pause) { Thread.Sleep(100); }

                        // Skips ahead to the next line starting with "[". The EndOfStream check
                        // stops the scan at the last line.
                        while (!text.StartsWith("["))
                        {
                            text = sReader.ReadLine();
                            if (sReader.EndOfStream) { break; }
                        }

                        // A section header found on the last line has no body, so it is ignored.
                        if (!sReader.EndOfStream)
                        {
                            //This filter is used in case of legacy environment set-ups where the client wasn't really
                            //used and remained as the default IntegralPoint Master Server, default installation within
                            //each of the server.cchs. 
                            if (text == "[INIGlobal]")
                            {
                                // Moves one line past [INIGlobal], so the next header scan does
                                // not stop on it again.
                                text = sReader.ReadLine();
                            }
                            else
                            {
                                //Setup Server name.
                                tempSystem = new IntegralSystem();
                                // Trim removes only leading and trailing brackets. Example:
                                // "[Depot 3]" becomes "Depot 3".
                                tempSystem.Name = text.Trim(new char[] { '[', ']' });
                                string systemComment = _resourceManager.GetString("Adding_System", CultureInfo.CurrentCulture) + tempSystem.Name + "\r\n";

                                //Setup AutoConnect Setting.
                                // A TCPIPAddress line passed on the way belongs to this system.
                                string addressLine = null;
                                // Reads until the AutoConnect line. A TCPIPAddress line met on the
                                // way is kept, so the address is found whether it comes before or
                                // after AutoConnect.
                                while (!text.StartsWith("AutoConnect"))
                                {
                                    text = sReader.ReadLine();
                                    if (text.StartsWith("TCPIPAddress")) { addressLine = text; }
                                }

                                // Only the exact value "True" sets true; "true" or "1" gives
                                // false. This differs from rvclient.dat, which uses "1".
                                if ((text.Split('='))[1] == "True")
                                {
                                    tempSystem.AutoConnect = true;
                                }
                                else
                                {
                                    tempSystem.AutoConnect = false;
                                }
                                systemComment = systemComment + "    *Auto connect:  " + tempSystem.AutoConnect.ToString() + "\r\n";


                                //Setup IPAddress.
                                while (addressLine == null && !text.StartsWith("TCPIPAddress"))
                                {
                                    // Reached only when no address came before AutoConnect; it
                                    // reads on to the TCPIPAddress line.
                                    text = sReader.ReadLine();
                                }
                                tempSystem.IpAddress = ((addressLine ?? text).Split('='))[1];
                                systemComment = systemComment + "    *Address:  " + tempSystem.IpAddress + "\r\n";


                                //Hard-code "Is Dvr System" to true.
                                tempSystem.IsDvrSystem = true;

                                //Append random numbers to the end of IntegralSystems that have the same name.
                                //Append at the end due to possibilities of multiple same names and the need for "-###-###" to be appended to the end of each name.
                                foreach (IntegralSystem system in localCache.Systems)
                                {
                                    // Renames duplicates the same way as the rvclient path,
                                    // checked against every system already in the cache.
                                    if (tempSystem.Name == system.Name)
                                    {
                                        tempSystem.Name = tempSystem.Name + "-" + rand.Next(100, 999).ToString() + "-" + rand.Next(100, 999).ToString();
                                        systemComment = systemComment + String.Format(_resourceManager.GetString("Warning_System_Name_Change", CultureInfo.CurrentCulture), tempSystem.Name) + "\r\n";
                                        warningList.Add(String.Format(_resourceManager.GetString("Warning_System_Name_Change", CultureInfo.CurrentCulture), tempSystem.Name));
                                    }
                                }

                                //Add the system to the LocalCache (ControlPoint.cch).
                                localCache.Systems.Add(tempSystem);
                                // This path has no empty-address or dial-up check, so every
                                // section other than [INIGlobal] that reaches here is added.
                                systemComment = systemComment + _resourceManager.GetString("System_Added_Successfully", CultureInfo.CurrentCulture) + "\r\n";
                                systemComment += "\r\n";
                                // Each system's block is written as soon as the system is added.
                                AppendText(_statusOutputPanel.OutputTextBox, systemComment);
                            }
                        }
                    }
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // The cache is saved once per dsservers.ini, after all its sections.
                    localCache.Save();
                }
                if (sReader != null)
                {
                    // Closing the reader releases the file before the next list entry is opened.
                    sReader.Close();
                }
                AppendText(_statusOutputPanel.OutputTextBox, "");
            }

            // The Conversion_Complete format gets the error count and the warning count as its
            // first two arguments.
            string conversionComplete = String.Format(_resourceManager.GetString("Conversion_Complete", CultureInfo.CurrentCulture), errorList.Count, warningList.Count);
            AppendText(_statusOutputPanel.OutputTextBox, "");
            AppendText(_statusOutputPanel.OutputTextBox, "");
            AppendText(_statusOutputPanel.OutputTextBox, conversionComplete);
            AppendText(_statusOutputPanel.OutputTextBox, "");
            // Reports the cache file name, using the static LocalCache.FileName.
            AppendText(_statusOutputPanel.OutputTextBox, LocalCache.FileName + " " + _resourceManager.GetString("Created_Successfully", CultureInfo.CurrentCulture));
            AppendText(_statusOutputPanel.OutputTextBox, "");
            if (errorList.Count != 0 || warningList.Count != 0)
            {
                // The hint about errors and warnings is added only when at least one was recorded.
                AppendText(_statusOutputPanel.OutputTextBox, _resourceManager.GetString("Errors_Warnings", CultureInfo.CurrentCulture));
            }

            // This runs on the worker thread, so every UI change goes through the marshalling
            // helpers.
            SetControlVisibility(btnConvert, false);

            // Showing Finish raises btnFinish_VisibleChanged on the UI thread, which switches the
            // link to the output location.
            SetControlVisibility(btnFinish, true);
            EnableControl(btnFinish, true);
            SetControlText(lblSubHeader, _resourceManager.GetString("Step4_SubHeader", CultureInfo.CurrentCulture));
            SetControlText(lblDescription, _resourceManager.GetString("Step4_Description", CultureInfo.CurrentCulture));
            // Marks a normal finish, so frmMain_FormClosing closes without asking.
            xButton = 1;
        }

        #endregion

        #endregion

        /// <summary>
        /// Only closes started by the user are handled. A disabled Cancel means Convert was
        /// clicked. If the worker is still running (xButton -1), it is paused while the prompt is
        /// shown: Yes aborts it and waits for it to end, No cancels the close and resumes it.
        /// Before Convert, the same question as the Cancel button is asked.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            //Unlike the cancel button, this determines whether the thread needs to be stopped.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (!btnCancel.Enabled)
                {
                    if (xButton == -1)
                    {
                        pause = true;
                        if (MessageBox.Show(_resourceManager.GetString("Exit_Stop_Working", CultureInfo.CurrentCulture), _resourceManager.GetString("Exit_Stop_Working_Caption", CultureInfo.CurrentCulture),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            // Abort raises ThreadAbortException in the worker. The loop below
                            // waits until that thread has ended before the form closes.
                            thread.Abort();

                            while (thread.IsAlive)
                            {
                                System.Threading.Thread.Sleep(100);
                            }
                        }
                        else
                        {
                            // Keeps the form open and clears pause, so the worker carries on where
                            // it stopped.
                            e.Cancel = true;
                            pause = false;
                            return;
                        }
                    }
                }
                else
                {
                    if (MessageBox.Show(_resourceManager.GetString("Cancel_No_Work", CultureInfo.CurrentCulture), _resourceManager.GetString("Cancel_Caption", CultureInfo.CurrentCulture),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        // No keeps the wizard open. Yes lets the close go ahead.
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// While the link shows the default-location text, a click only sets its tooltip. After
        /// completion, it opens the folder holding LocalCache.FileName through Process.Start.
        /// </summary>
        private void llblFileLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (llblFileLocation.Text == _resourceManager.GetString("Default_Location_Link", CultureInfo.CurrentCulture))
            {
                toolTip.SetToolTip(llblFileLocation, _resourceManager.GetString("Default_Location", CultureInfo.CurrentCulture));
            }
            else
            {
                System.Diagnostics.Process.Start(Directory.GetParent(LocalCache.FileName).ToString());
            }
        }

        /// <summary>
        /// VisibleChanged fires when Finish is shown and when it is hidden. Only the shown case
        /// changes the link.
        /// </summary>
        private void btnFinish_VisibleChanged(object sender, EventArgs e)
        {
            if (btnFinish.Visible == true)
            {
                llblFileLocation.Text = _resourceManager.GetString("Output_Location_Link", CultureInfo.CurrentCulture);
                llblFileLocation.Visible = true;
                // This tooltip text is a literal, not a resource lookup.
                toolTip.SetToolTip(llblFileLocation, "Output Location");
            }
        }

        /*
         * Delegates for ControlPointCacheConverter project.
         */

        public static void AppendText(TextBox ctrl, string text)
        {
            // Off the UI thread, Invoke runs this same method on the control's thread and waits
            // for it to finish. On the UI thread, the text is added followed by CRLF, so each call
            // writes one line and an empty string writes a blank line.
            if (ctrl.InvokeRequired)
            {
                object[] pList = { ctrl, text };
                ctrl.Invoke(new AppendTextDelegate(AppendText), pList);
            }
            else
            {
                ctrl.AppendText(text);
                ctrl.AppendText("\r\n");
            }
        }

        public static void SetControlText(Control ctrl, string text)
        {
            // Same pattern as AppendText: marshal if needed, otherwise set Text directly.
            if (ctrl.InvokeRequired)
            {
                object[] pList = { ctrl, text };
                ctrl.Invoke(new SetControlTextDelegate(SetControlText), pList);
            }
            else
            {
                ctrl.Text = text;
            }
        }

        public static void SetControlVisibility(Control ctrl, bool visible)
        {
            // A control that was never shown has no handle to invoke on: its form marshals the call.
            Control owner = ctrl.FindForm() ?? ctrl;
            // The call is marshalled through the owning form. When it runs again on the UI thread,
            // InvokeRequired is false and Visible is set.
            if (owner.InvokeRequired)
            {
                object[] pList = { ctrl, visible };
                owner.Invoke(new SetControlVisibilityDelegate(SetControlVisibility), pList);
            }
            else
            {
                ctrl.Visible = visible;
            }
        }

        public static void EnableControl(Control ctrl, bool enable)
        {
            // Marshals Enabled changes from the worker in the same way.
            if (ctrl.InvokeRequired)
            {
                object[] pList = { ctrl, enable };
                ctrl.Invoke(new EnableControlDelegate(EnableControl), pList);
            }
            else
            {
                ctrl.Enabled = enable;
            }
        }

        public static void SuspendLayout(TextBox ctrl, bool enable)
        {
            if (ctrl.InvokeRequired)
            {
                object[] pList = { ctrl, enable };
                ctrl.Invoke(new SuspendLayoutDelegate(SuspendLayout), pList);
            }
            else
            {
                // true suspends layout on the box and false resumes it. Calls should come in
                // pairs.
                if (enable)
                {
                    ctrl.SuspendLayout();
                }
                else
                {
                    ctrl.ResumeLayout();
                }
            }
        }

        public static void SetForeColor(TextBox ctrl, Color textColor)
        {
            // Sets ForeColor, marshalling to the UI thread when called from another thread.
            if (ctrl.InvokeRequired)
            {
                object[] pList = { ctrl, textColor };
                ctrl.Invoke(new SetForeColorDelegate(SetForeColor), pList);
            }
            else
            {
                ctrl.ForeColor = textColor;
            }
        }
    }
}
