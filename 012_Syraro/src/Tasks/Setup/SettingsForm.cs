/*
 * Edits general, bandwidth, sync and export options held by four tab models and LocalCache, and
 * hides instead of closing so one instance is reused. Each time the form becomes visible, its
 * controls are reloaded from the stored values. Every edit funnels into UpdateButtonStates, which
 * enables OK only while some control differs from what is stored. OK copies the differences back,
 * saves the cache and may ask for a restart. Bandwidth edits are previewed live: the trackbar sets
 * a temporary value that a one-second timer applies, and hiding the form reverts it to the saved
 * value.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Integral.ErrorHandler;
using Syraro.Alarms;
using Syraro.Properties;
using Syraro.Tasks.Setup.Settings;
using Syraro.Timers;
using RadioButton = System.Windows.Forms.RadioButton;
using MessageBox = System.Windows.Forms.MessageBox;
using File = System.IO.File;

namespace Syraro.Tasks.Setup
{
    public partial class SettingsForm : Form
    {
        /// <summary>
        /// Tab to bring to the front each time the form is shown; SetInitialSection maps each
        /// member to one tab page.
        /// </summary>
        public enum Section
        {
            Bandwidth,
            Sync,
            General,
            Export,
        }

        /// <summary>
        /// WPF window the form is centred over when it becomes visible; it stays null with the
        /// parameterless constructor, which skips centring.
        /// </summary>
        private Window WpfParent { get; set; }
        /// <summary>
        /// Read by SetInitialSection on every showing, so a caller sets it before calling Show;
        /// InitializeControls resets it to General.
        /// </summary>
        public Section InitialSection { get; set; }
        /// <summary>
        /// Folder whose subfolders FindLanguages probes as culture names; empty until
        /// InitializeControls fills it.
        /// </summary>
        private string myStartupPath = string.Empty;

        /// <summary>
        /// Tab models that own the stored values; the form compares controls against them and
        /// copies changes into them on OK.
        /// </summary>
        private BandwidthTab _bandwidth = new BandwidthTab();
        private SyncTab _sync = new SyncTab();
        private GeneralTab _general = new GeneralTab();
        private ExportTab _export = new ExportTab();

        /// <summary>
        /// InitializeComponent must run first because InitializeControls reads the controls it
        /// creates and replaces the radio button tags it set.
        /// </summary>
        public SettingsForm()
        {
            InitializeComponent();
            InitializeControls();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so all controls are built before the parent
        /// window is recorded.
        /// </summary>
        public SettingsForm(Window wnd) : this()
        {
            WpfParent = wnd;
        }

        private void InitializeControls()
        {
            // Status text raised by the tab models goes to the shared status label; only the sync
            // model can also ask for a restart.
            _bandwidth.StatusUpdate += UpdateStatusLabel;
            _sync.StatusUpdate += UpdateStatusLabel;
            _sync.InformRestart += QueryRestartApplication;
            _general.StatusUpdate += UpdateStatusLabel;

            if (LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
            {
                // JPEGConfigForm is added as an extra tab page after the four designer tabs, and
                // only when JPEG export is enabled at construction time.
                tabControlMain.TabPages.Add(new JPEGConfigForm());
            }

            // These tags replace the resource strings the designer put there; OkButton_Click and
            // UpdateButtonStates cast Tag to ClientTimeFormat, so those casts rely on this having
            // run.
            this.radioButtonGmt.Tag = ClientTimeFormat.Gmt;
            this.radioButtonLocal.Tag = ClientTimeFormat.Local;
            this.radioButtonRecorder.Tag = ClientTimeFormat.Recorder;

            InitialSection = Section.General;
            this.myStartupPath = System.Windows.Forms.Application.StartupPath;
            // The combo holds CultureInfo objects added by FindLanguages and shows their
            // DisplayName.
            this.languageBox.DisplayMember = "DisplayName";
            // The timer (1000 ms interval in the designer) keeps pushing TempBandwidth to the
            // bandwidth model, which is how trackbar moves are previewed before OK. Ticks run on
            // the UI thread, so none arrive before this method finishes.
            this.tmrBand.Start();
            _bandwidth.TempBandwidth = _bandwidth.SavedBandwidth;

            // Several assignments below raise ValueChanged or CheckedChanged handlers wired in
            // InitializeComponent, so UpdateButtonStates and the camera handlers already run
            // during construction. Assigning a NumericUpDown Value outside its Minimum..Maximum
            // throws, so stored values must fit the designer ranges (recall list 0..50, video
            // interval 0..10000).
            tbOverrideLength.Value = LocalCache.Instance.Configurations.BWOverrideLength;
            tbReOverrideLength.Value = LocalCache.Instance.Configurations.BWReOverrideLength;
            rbThrottleSystem.Checked = LocalCache.Instance.Configurations.BWOverrideSystem;
            // The two throttle radios share a parent, so only one can be on; this mirrors the
            // stored flag into the pair.
            rbThrottleAll.Checked = !rbThrottleSystem.Checked;
            cbAllowOverride.Checked = LocalCache.Instance.Configurations.BWAllowOverride;
            numDXNoVideoInterval.Value = LocalCache.Instance.Configurations.DXNoVideoInterval;
            numericUpDownRecallList.Value = _general.RecallListCount;

            cbEnableRemoteMode.Checked = LocalCache.Instance.Configurations.BWRemoteMode;
            rdbtn1Camera.Enabled = cbEnableRemoteMode.Checked;
            rdbtn1Camera.Checked = LocalCache.Instance.Configurations.BWAllow1Camera;
            rdbtn4Cameras.Enabled = cbEnableRemoteMode.Checked;
            rdbtn4Cameras.Checked = LocalCache.Instance.Configurations.BWAllow4Cameras;
            rdbtn9Cameras.Enabled = cbEnableRemoteMode.Checked;
            rdbtn9Cameras.Checked = LocalCache.Instance.Configurations.BWAllow9Cameras;
            cbEnableCameraRestrictions.Enabled = cbEnableRemoteMode.Checked;
            // If restrictions are stored as on, this assignment raises
            // chkbxRestrictCameras_CheckedChanged, which disables the three count radios again
            // after the lines above enabled them.
            cbEnableCameraRestrictions.Checked = LocalCache.Instance.Configurations.BWRestrictCameras;
            tbMaxCameraStreams.Enabled = cbEnableRemoteMode.Checked && cbEnableCameraRestrictions.Checked;
            // GetMaxRemoteStreams clamps the stored value into the 1..128 range of
            // tbMaxCameraStreams, since an out-of-range Value would throw.
            tbMaxCameraStreams.Value = GetMaxRemoteStreams();

            chkUpdates.Checked = LocalCache.Instance.Configurations.UpdatesEnabled;

            // Guarantees one camera-count radio is selected; with none stored, one camera is the
            // fallback.
            if (!rdbtn1Camera.Checked && !rdbtn4Cameras.Checked && !rdbtn9Cameras.Checked)
            {
                rdbtn1Camera.Checked = true;
            }


            // The throttle scope radios are usable only when override is allowed;
            // cbAllowOverride_CheckedChanged keeps the same rule afterwards.
            if (cbAllowOverride.Checked == false)
            {
                rbThrottleAll.Enabled = false;
                rbThrottleSystem.Enabled = false;
            }
            else
            {
                rbThrottleAll.Enabled = true;
                rbThrottleSystem.Enabled = true;
            }

            this.chkUpdates.Visible = false;   // not currently supported

            // Matching is done on display names: a specific Russian culture such as "ru-RU" has a
            // display name containing the neutral Russian one, so it also gets the fixed caption.
            if (LocalCache.Instance.CurrentLanguage != null)
            {
                var ruCulture = new CultureInfo("ru"); //Russian is the exception in the revised auto layout
                var current = new CultureInfo(LocalCache.Instance.CurrentLanguage);

                if (current.DisplayName.Contains(ruCulture.DisplayName))
                {
                    cbOpenPrevious.Text = "Сохранить последнюю конфигурацию при закрытии";
                }
            }
        }

        /// <summary>
        /// Example: a stored 0 becomes 1, a stored 500 becomes 128, and a stored 16 is returned
        /// unchanged.
        /// </summary>
        private int GetMaxRemoteStreams()
        {
            var streams = LocalCache.Instance.Configurations.BWMaxRemoteCameraStreams;
            if (streams < 1)
                streams = 1;
            else if (streams > 128)
                streams = 128;
            return streams;
        }

        /// <summary>
        /// Runs each time the window gains focus; an override length box whose text the user erased
        /// is refilled with the stored length, so it never shows blank.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (this.tbOverrideLength.Text == string.Empty)
            {
                this.tbOverrideLength.Text = LocalCache.Instance.Configurations.BWOverrideLength.ToString();
            }

            if (this.tbReOverrideLength.Text == string.Empty)
            {
                this.tbReOverrideLength.Text = LocalCache.Instance.Configurations.BWReOverrideLength.ToString();
            }
        }

        /// <summary>
        /// The getter returns the checked RadioButton among those in radioButtonGmt's parent, where
        /// the three time format buttons sit, or null if none is checked. The setter checks the
        /// button equal to value, and WinForms unchecks its siblings; a value that is not a child
        /// there changes nothing.
        /// </summary>
        private RadioButton RadioButtonTimeFmt
        {
            get { return radioButtonGmt.Parent.Controls.OfType<RadioButton>().FirstOrDefault(ctrl => ctrl.Checked); }
            set
            {
                foreach (var ctrl in radioButtonGmt.Parent.Controls.OfType<RadioButton>().Where(ctrl => ctrl == value))
                {
                    ctrl.Checked = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Only TempBandwidth changes here; SavedBandwidth is updated in OkButton_Click, and
        /// meanwhile the timer applies the temporary value.
        /// </summary>
        private void TrackBarBandwidth_Scroll(object sender, EventArgs e)
        {
            _bandwidth.TempBandwidth = trackBarBandwidth.Value;
            this.SetLabelFromTrackbar();
            this.UpdateButtonStates();
        }

        /// <summary>
        /// Every close request, including the Close() calls in QueryRestartApplication, becomes a
        /// Hide, so the same instance and its models are reused; hiding also triggers the revert
        /// logic in SettingsForm_VisibleChanged.
        /// </summary>
        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Runs once, on the first showing. The designer gives the trackbar a range of -10000..0,
        /// and TrackBar.Value throws outside Minimum..Maximum, so an out-of-range saved value
        /// leaves the trackbar where it is.
        /// </summary>
        private void SettingsForm_Load(object sender, EventArgs e)
        {
            if (_bandwidth.SavedBandwidth >= trackBarBandwidth.Minimum &&
                _bandwidth.SavedBandwidth <= trackBarBandwidth.Maximum)
                trackBarBandwidth.Value = _bandwidth.SavedBandwidth;
            this.SetLabelFromTrackbar();

            // Items are localized strings in a fixed order; LoadAutoSyncSettings must run after
            // this AddRange because it selects by matching one of these strings.
            this.cmbAutoSync.Items.AddRange(new object[]
                {
                    LocalCacheUpdater.GetLocalizedText(LocalCacheUpdateInterval.Disabled),
                    LocalCacheUpdater.GetLocalizedText(LocalCacheUpdateInterval.OnStartup),
                    LocalCacheUpdater.GetLocalizedText(LocalCacheUpdateInterval.Hourly),
                    LocalCacheUpdater.GetLocalizedText(LocalCacheUpdateInterval.Daily),
                    LocalCacheUpdater.GetLocalizedText(LocalCacheUpdateInterval.Weekly),
                    LocalCacheUpdater.GetLocalizedText(LocalCacheUpdateInterval.Monthly)
                });
            this.LoadAutoSyncSettings();
        }

        /// <summary>
        /// Called on every showing, so the visible tab resets to InitialSection each time.
        /// </summary>
        private void SetInitialSection()
        {
            switch (InitialSection)
            {
                case Section.General:
                    tabControlMain.SelectTab(tabPageGeneralSettings);
                    break;
                case Section.Bandwidth:
                    tabControlMain.SelectTab(tabPageBandwidthControl);
                    break;
                case Section.Sync:
                    tabControlMain.SelectTab(tabPageSync);
                    break;
                case Section.Export:
                    tabControlMain.SelectTab(tabPageExport);
                    break;
            }
        }

        /// <summary>
        /// Adapter matching the InformRestart event signature of the sync model.
        /// </summary>
        private void QueryRestartApplication(object sender, string mainInstruction)
        {
            QueryRestartApplication(mainInstruction);
        }

        /// <summary>
        /// On Yes, the executable path is read, the main page is closed, a new process of the same
        /// executable is started, and this form is asked to close, which FormClosing turns into a
        /// hide. Any other answer only hides the form.
        /// </summary>
        private void QueryRestartApplication(string mainInstruction)
        {
            var content = string.Empty;
            var instruction = Resources.CPSettings_InformRestart;
            
            string response = TabPageBase.PromptYesNo(instruction, mainInstruction, content, null);

            if (response == DialogCommands.Yes.Name)
            {
                var remote = System.Windows.Forms.Application.ExecutablePath;
                App.IntegralApplication.MainPage.Close();
                Process.Start(remote);
                Close();
            }
            else
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Copies each differing control into its model or LocalCache and saves, then reconnects
        /// outputs, asks for a restart or just hides. Only a language change asks for a restart,
        /// and only a GDI rendering change reconnects outputs.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // Changes Bandwidth setting to what is saved + updates text…kind of redundant.
            if (_bandwidth.TempBandwidth != _bandwidth.SavedBandwidth)
                _bandwidth.SavedBandwidth = _bandwidth.TempBandwidth;

            // Save General Settings
            bool restartRequired = false;
            bool updateOutputScaling = false;
            // SelectedItem is null when nothing is selected, and the language then stays as it is;
            // cultures are compared by name, for example "en-AU" against "en-US".
            var newCulture = languageBox.SelectedItem as CultureInfo;

            if (newCulture != null && _general.CurrentCulture.Name != newCulture.Name)
            {
                _general.CurrentLanguage = newCulture.Name;
                restartRequired = true;
            }

            if (_general.ForceGdiRendering != checkBoxForceGdi.Checked)
            {
                _general.ForceGdiRendering = checkBoxForceGdi.Checked;
                updateOutputScaling = true;
            }

            if (_general.LowBandwidthEnabled != checkBoxLowBandwidth.Checked)
                _general.LowBandwidthEnabled = checkBoxLowBandwidth.Checked;

            if (_general.RequireAlarmNote != checkBoxRequireAlarmNote.Checked)
                _general.RequireAlarmNote = checkBoxRequireAlarmNote.Checked;

            if (_general.OpenPreviousStart != cbOpenPrevious.Checked)
                _general.OpenPreviousStart = cbOpenPrevious.Checked;

            if (_general.EnableAlarmPauseTimeout != checkBoxEnableAlarmPauseTimeout.Checked)
                _general.EnableAlarmPauseTimeout = checkBoxEnableAlarmPauseTimeout.Checked;

            if (_general.DisableCreateGroups != checkBoxDisableCreateGroups.Checked)
                _general.DisableCreateGroups = checkBoxDisableCreateGroups.Checked;

            if (_general.AutoClearSystemAlarms != checkBoxAutoClearAckAlarms.Checked)
                _general.AutoClearSystemAlarms = checkBoxAutoClearAckAlarms.Checked;

            // The decimal Value is cast to uint, and the designer range 0..50 keeps it in range;
            // the recall list is rebuilt only when the count actually changed.
            if (_general.RecallListCount != (uint)numericUpDownRecallList.Value)
            {
                _general.RecallListCount = (uint)numericUpDownRecallList.Value;
                _general.UpdateRecallList();
            }

            // Email export settings
            if (_export.AlarmExportPath != textBoxAlarmExportPath.Text)
                _export.AlarmExportPath = textBoxAlarmExportPath.Text;

            if (_export.UsingAdvancedEmail != radioButtonAdvancedEmail.Checked)
                _export.UsingAdvancedEmail = radioButtonAdvancedEmail.Checked;

            if (textBoxEmailTo.Text != _export.EmailTo)
                _export.EmailTo = textBoxEmailTo.Text;

            if (textBoxEmailFrom.Text != _export.EmailFrom)
                _export.EmailFrom = textBoxEmailFrom.Text;

            if (textBoxEmailSubject.Text != _export.EmailSubject)
                _export.EmailSubject = textBoxEmailSubject.Text;

            if (textBoxEmailBody.Text != _export.EmailBody)
                _export.EmailBody = textBoxEmailBody.Text;

            // SMTP fields are written only in advanced mode, so values typed and then hidden by
            // switching to simple mode are not stored; UpdateButtonStates follows the same rule.
            if (radioButtonAdvancedEmail.Checked)
            {
                if (textBoxSmtpServer.Text != _export.SmtpServer)
                    _export.SmtpServer = textBoxSmtpServer.Text;

                if (textBoxSmtpPort.Text != _export.SmtpPort)
                    _export.SmtpPort = textBoxSmtpPort.Text;

                if (textBoxSmtpUsername.Text != _export.SmtpUser)
                    _export.SmtpUser = textBoxSmtpUsername.Text;

                if (textBoxSmtpPassword.Text != _export.SmtpPassword)
                    _export.SmtpPassword = textBoxSmtpPassword.Text;
            }

            // Unlike the model properties above, these LocalCache fields are assigned whether or
            // not they changed.
            LocalCache.Instance.Configurations.DXNoVideoInterval = (int)numDXNoVideoInterval.Value;
            LocalCache.Instance.Configurations.BWOverrideSystem = rbThrottleSystem.Checked;
            LocalCache.Instance.Configurations.BWAllowOverride = cbAllowOverride.Checked;

            LocalCache.Instance.Configurations.BWRemoteMode = cbEnableRemoteMode.Checked;
            LocalCache.Instance.Configurations.BWRestrictCameras = cbEnableCameraRestrictions.Checked;
            LocalCache.Instance.Configurations.BWAllow1Camera = rdbtn1Camera.Checked;
            LocalCache.Instance.Configurations.BWAllow4Cameras = rdbtn4Cameras.Checked;
            LocalCache.Instance.Configurations.BWAllow9Cameras = rdbtn9Cameras.Checked;
            LocalCache.Instance.Configurations.BWMaxRemoteCameraStreams = (int) tbMaxCameraStreams.Value;

            LocalCache.Instance.Configurations.BWOverrideLength = Convert.ToInt32(tbOverrideLength.Value);
            LocalCache.Instance.Configurations.BWReOverrideLength = Convert.ToInt32(tbReOverrideLength.Value);

            LocalCache.Instance.Configurations.UpdatesEnabled = chkUpdates.Checked;

            // This Save persists the configuration fields; shared settings are written separately,
            // and only when they report unsaved changes.
            LocalCache.Instance.Save();

            if (LocalCache.SharedSettings.HasUnsavedChanges)
                LocalCache.SharedSettings.Save();

            // Time Format
            RadioButton selectedRadio = RadioButtonTimeFmt;

            // A null selection leaves the time format unchanged; the second Save below follows
            // this assignment.
            if (selectedRadio != null &&
                (ClientTimeFormat)selectedRadio.Tag != _general.TimeFormat)
                _general.TimeFormat = (ClientTimeFormat)selectedRadio.Tag;

            LocalCache.Instance.Save();

            // Only a ForceGdiRendering change reconnects outputs.
            if (updateOutputScaling)
            {
                ReConnectOutputs();
            }

            if (restartRequired)
                QueryRestartApplication(Resources.CPSettings_LanguageChangeSuccess);
            else
                this.Hide();

            // Auto-sync location and interval are stored last, with their own Save.
            SaveAutoSyncSettings();
        }

        /// <summary>
        /// For each render panel or analog output, the current RenderGroup is swapped for a new
        /// empty one and then set back, so the setter runs twice and the output is bound again to
        /// its original group. Null outputs and other output types are skipped.
        /// </summary>
        private void ReConnectOutputs()
        {
            foreach (var outputContent in App.IntegralApplication.OutputManager.Outputs)
            {
                if (outputContent == null)
                {
                    continue;
                }
                if (outputContent is RenderPanelOutputContent)
                {
                    var renderPanelOutputContent = outputContent as RenderPanelOutputContent;
                    var group = renderPanelOutputContent.RenderGroup;
                    var newGroup = new RenderGroup();
                    renderPanelOutputContent.RenderGroup = newGroup;
                    renderPanelOutputContent.RenderGroup = group;
                }
                else if (outputContent is AnalogOutputContent)
                {
                    var analogOutputContent = outputContent as AnalogOutputContent;
                    var group = analogOutputContent.LivePanel.RenderGroup;
                    var newGroup = new RenderGroup();
                    analogOutputContent.LivePanel.RenderGroup = newGroup;
                    analogOutputContent.LivePanel.RenderGroup = group;
                }
            }
        }

        /// <summary>
        /// Cancel only hides: the hide path drops the bandwidth preview and pending shared
        /// settings, and the checkboxes, email fields, trackbar and time format are reloaded from
        /// the models on the next showing.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void SettingsForm_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && WpfParent != null)
            {
                // Centres the form on the WPF parent; for example, Left 100, ActualWidth 1000 and
                // form Width 600 give x = 100 + (1000 - 600) / 2 = 300.
                var x = (int)WpfParent.Left + ((int)WpfParent.ActualWidth - this.Width) / 2;
                var y = (int)WpfParent.Top + ((int)WpfParent.ActualHeight - this.Height) / 2;
                this.SetDesktopLocation(x, y);
            }

            // On hide, the preview timer stops and the bandwidth model returns to the saved value,
            // undoing any trackbar preview not confirmed with OK. Pending shared settings are
            // cancelled, but their path is first copied into the sync model so the chosen file is
            // remembered.
            if (!Visible)
            {
                tmrBand.Stop();
                _bandwidth.UpdateBandwidthValues(_bandwidth.SavedBandwidth);
                _bandwidth.TempBandwidth = _bandwidth.SavedBandwidth;

                if (LocalCache.SharedSettings.HasUnsavedChanges)
                {
                    _sync.SharedSettingsPath = LocalCache.SharedSettings.SharedCachePath;
                    LocalCache.SharedSettings.Cancel();
                }
            }

            // On show, controls are refreshed from the models so abandoned edits do not reappear.
            if (Visible)
            {
                SetInitialSection();

                // A zero TimeSpan clears the label without starting a timeout thread.
                UpdateStatusLabel(string.Empty, new TimeSpan());

                checkBoxEnableSharedSettings.Checked = LocalCache.SharedSettings.IsEnabled;
                cbOpenPrevious.Checked = _general.OpenPreviousStart;
                checkBoxRequireAlarmNote.Checked = _general.RequireAlarmNote;
                // Same range guard as in SettingsForm_Load.
                if (_bandwidth.SavedBandwidth >= trackBarBandwidth.Minimum &&
                    _bandwidth.SavedBandwidth <= trackBarBandwidth.Maximum)
                    trackBarBandwidth.Value = _bandwidth.SavedBandwidth;
                checkBoxEnableAlarmPauseTimeout.Checked = _general.EnableAlarmPauseTimeout;
                checkBoxForceGdi.Checked = _general.ForceGdiRendering;
                textBoxAlarmExportPath.Text = _export.AlarmExportPath;
                checkBoxDisableCreateGroups.Checked = _general.DisableCreateGroups;
                checkBoxAutoClearAckAlarms.Checked = _general.AutoClearSystemAlarms;
                checkBoxLowBandwidth.Checked = _general.LowBandwidthEnabled;

                // Scrolls each tab panel back to its top.
                panelBandwidth.VerticalScroll.Value = VerticalScroll.Minimum;
                panelGeneralSettings.VerticalScroll.Value = VerticalScroll.Minimum;
                panelSync.VerticalScroll.Value = VerticalScroll.Minimum;
                panelExport.VerticalScroll.Value = VerticalScroll.Minimum;

                // Setting either radio raises Email_CheckedChanged, which shows or hides the
                // advanced SMTP panel.
                if (_export.UsingAdvancedEmail)
                    radioButtonAdvancedEmail.Checked = true;
                else
                    radioButtonSimpleEmail.Checked = true;

                textBoxSmtpServer.Text = _export.SmtpServer;
                textBoxSmtpPort.Text = _export.SmtpPort;
                textBoxSmtpUsername.Text = _export.SmtpUser;
                textBoxSmtpPassword.Text = _export.SmtpPassword;

                textBoxEmailTo.Text = _export.EmailTo;
                textBoxEmailFrom.Text = _export.EmailFrom;
                textBoxEmailSubject.Text = _export.EmailSubject;
                textBoxEmailBody.Text = _export.EmailBody;

                SetLabelFromTrackbar();
                // Restarts the preview timer that was stopped on hide.
                tmrBand.Start();

                // Unknown formats fall back to Local.
                switch (_general.TimeFormat)
                {
                    case ClientTimeFormat.Local:
                        RadioButtonTimeFmt = radioButtonLocal;
                        break;

                    case ClientTimeFormat.Gmt:
                        RadioButtonTimeFmt = radioButtonGmt;
                        break;

                    case ClientTimeFormat.Recorder:
                        RadioButtonTimeFmt = radioButtonRecorder;
                        break;

                    // Default
                    default:
                        RadioButtonTimeFmt = radioButtonLocal;
                        break;
                }

                // FindLanguages runs before UpdateButtonStates so the language comparison sees the
                // selected culture.
                FindLanguages();
                UpdateButtonStates();
            }
        }

        /// <summary>
        /// Fills languageBox with a CultureInfo for each startup subfolder whose name is a culture
        /// name, plus en-AU and en-US, and selects the entry whose display name is contained in the
        /// current language's. Each match assigns SelectedIndex, so the last match wins: with
        /// current en-US and a folder "en", "English" is selected, en-AU's "English (Australia)"
        /// does not match, then en-US replaces it. With no current language, en-AU and then en-US
        /// are selected, leaving en-US.
        /// </summary>
        private void FindLanguages()
        {
            if (this.myStartupPath != string.Empty)
            {
                string[] dirs = Directory.GetDirectories(this.myStartupPath);
                foreach (string dir in dirs)
                {
                    string fileName = Path.GetFileName(dir);
                    // Folder names that are not culture names make the CultureInfo constructor
                    // throw, and the empty catch skips them.
                    try
                    {
                        var item = new CultureInfo(fileName);
                        if (item.DisplayName != string.Empty && !this.languageBox.Items.Contains(item))
                        {
                            // Contains uses culture equality, so repeated showings add no
                            // duplicates; the combo is sorted, so the index is looked up after
                            // adding.
                            this.languageBox.Items.Add(item);
                        }

                        if (LocalCache.Instance.CurrentLanguage != null)
                        {
                            var current = new CultureInfo(LocalCache.Instance.CurrentLanguage);
                            if (current.DisplayName.Contains(item.DisplayName))
                            {
                                this.languageBox.SelectedIndex = this.languageBox.Items.IndexOf(item);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                }

                try
                {
                    var item = new CultureInfo("en-AU");
                    if (item.DisplayName != string.Empty && !this.languageBox.Items.Contains(item))
                        this.languageBox.Items.Add(item);

                    if (LocalCache.Instance.CurrentLanguage != null)
                    {
                        var current = new CultureInfo(LocalCache.Instance.CurrentLanguage);
                        if (current.DisplayName.Contains(item.DisplayName))
                        {
                            this.languageBox.SelectedIndex = this.languageBox.Items.IndexOf(item);
                        }
                    }
                    else
                    {
                        this.languageBox.SelectedIndex = this.languageBox.Items.IndexOf(item);
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    var  item = new CultureInfo("en-US");
                    if (item.DisplayName != string.Empty && !this.languageBox.Items.Contains(item))
                    {
                        this.languageBox.Items.Add(item);
                    }

                    if (LocalCache.Instance.CurrentLanguage != null)
                    {
                        var current = new CultureInfo(LocalCache.Instance.CurrentLanguage);
                        if (current.DisplayName.Contains(item.DisplayName))
                        {
                            this.languageBox.SelectedIndex = this.languageBox.Items.IndexOf(item);
                        }
                    }
                    else
                    {
                        this.languageBox.SelectedIndex = this.languageBox.Items.IndexOf(item);
                    }

                }
                catch (Exception)
                {
                }
            }
            else
            {
                // With an empty path, the path is read again, and a prompt is shown if it is still
                // empty; the list is not filled on this call.
                this.myStartupPath = System.Windows.Forms.Application.StartupPath;
                if (string.IsNullOrEmpty(this.myStartupPath))
                {
                    string instructions = Resources.CPSettings_CannotDetermineLanguage;
                    string content = string.Empty;


                    TabPageBase.PromptOk(instructions, content, null);
                }
            }
        }
        /// <summary>
        /// Runs every second while the form is visible.
        /// </summary>
        private void TmrBand_Tick(object sender, EventArgs e)
        {
            _bandwidth.UpdateBandwidthValues(_bandwidth.TempBandwidth);
        }
        
        /// <summary>
        /// The sync model writes the file and reports the outcome through its StatusUpdate event.
        /// </summary>
        private void ButtonExportSettings_Click(object sender, EventArgs e)
        {
            if (saveFileDialogSync.ShowDialog() == DialogResult.Cancel)
            {
                // Shown for five seconds, then cleared by the timeout thread in UpdateStatusLabel.
                UpdateStatusLabel("Settings Export: Cancelled", new TimeSpan(0, 0, 5));
                return;
            }
            
            _sync.ExportSettings(saveFileDialogSync.FileName);
        }

        /// <summary>
        /// Enables OK when any control differs from its stored value. The condition relies on
        /// &amp;&amp; binding tighter than ||, so guarded terms, such as the language cast, are
        /// evaluated only when their guard holds.
        /// </summary>
        private void UpdateButtonStates()
        {
            var culture = _general.PreviousCulture;

            // The language term compares display names against PreviousCulture, while
            // OkButton_Click compares culture names against CurrentCulture. Each throttle term
            // fails when the radio matching the stored flag is not checked.
            if (cbOpenPrevious.Checked != _general.OpenPreviousStart
                || checkBoxLowBandwidth.Checked != _general.LowBandwidthEnabled
                || _general.DisableCreateGroups != checkBoxDisableCreateGroups.Checked
                || checkBoxEnableAlarmPauseTimeout.Checked != _general.EnableAlarmPauseTimeout
                || checkBoxRequireAlarmNote.Checked != _general.RequireAlarmNote
                || languageBox.Items.Count > 0 && languageBox.SelectedIndex >= 0 && !culture.DisplayName.Contains(((CultureInfo)languageBox.SelectedItem).DisplayName)
                || _bandwidth.TempBandwidth != _bandwidth.SavedBandwidth
                || RadioButtonTimeFmt != null && (ClientTimeFormat)RadioButtonTimeFmt.Tag != _general.TimeFormat
                || (LocalCache.Instance.Configurations.BWOverrideSystem && !rbThrottleSystem.Checked)
                || (!LocalCache.Instance.Configurations.BWOverrideSystem && !rbThrottleAll.Checked)
                || LocalCache.Instance.Configurations.BWAllowOverride != cbAllowOverride.Checked
                || LocalCache.Instance.Configurations.BWRemoteMode != cbEnableRemoteMode.Checked
                || LocalCache.Instance.Configurations.BWRestrictCameras != cbEnableCameraRestrictions.Checked
                || LocalCache.Instance.Configurations.BWAllow1Camera != rdbtn1Camera.Checked
                || LocalCache.Instance.Configurations.BWAllow4Cameras != rdbtn4Cameras.Checked
                || LocalCache.Instance.Configurations.BWAllow9Cameras != rdbtn9Cameras.Checked
                || LocalCache.Instance.Configurations.BWOverrideLength != tbOverrideLength.Value
                || LocalCache.Instance.Configurations.BWMaxRemoteCameraStreams != (int) tbMaxCameraStreams.Value
                || LocalCache.Instance.Configurations.BWReOverrideLength        != tbReOverrideLength.Value
                || LocalCache.Instance.Configurations.DXNoVideoInterval != (int)numDXNoVideoInterval.Value
                || LocalCache.Instance.Configurations.UpdatesEnabled != chkUpdates.Checked
                || _general.RecallListCount != (uint)numericUpDownRecallList.Value
                || _general.ForceGdiRendering != checkBoxForceGdi.Checked
                || _export.UsingAdvancedEmail != radioButtonAdvancedEmail.Checked
                || _export.AlarmExportPath != textBoxAlarmExportPath.Text
                || _export.EmailTo != textBoxEmailTo.Text
                || _export.EmailFrom != textBoxEmailFrom.Text
                || _export.EmailSubject != textBoxEmailSubject.Text
                || _export.EmailBody != textBoxEmailBody.Text
                || _general.AutoClearSystemAlarms != checkBoxAutoClearAckAlarms.Checked
                || LocalCache.SharedSettings.HasUnsavedChanges
                || HasAutoSyncChanges())
            {
                okButton.Enabled = true;
            }
            else if (radioButtonAdvancedEmail.Checked)
            {
                // SMTP fields count only in advanced mode, matching OkButton_Click, which saves
                // them only then.
                if (_export.SmtpServer != textBoxSmtpServer.Text 
                    || _export.SmtpPort != textBoxSmtpPort.Text
                    || _export.SmtpUser != textBoxSmtpUsername.Text
                    || _export.SmtpPassword != textBoxSmtpPassword.Text)
                {
                    okButton.Enabled = true;
                }
                else
                {
                    okButton.Enabled = false;
                }
            }
            else
            {
                okButton.Enabled = false;
            }
        }

        private void SetLabelFromTrackbar()
        {
            // The label text comes from the bandwidth model's mapping of the current trackbar
            // value.
            labelTest.Text = _bandwidth.LabelFromTrackBarValue(trackBarBandwidth.Value);
        }
        
        private void ButtonImportSettings_Click(object sender, EventArgs e)
        {
            DialogResult res = openFileDialogSync.ShowDialog();

            // Any result other than Cancel imports the chosen file; the outcome is reported
            // through StatusUpdate.
            if (res != DialogResult.Cancel)
                _sync.ImportSettings(openFileDialogSync.FileName);
            else
                UpdateStatusLabel("Settings Import: Cancelled", new TimeSpan(0, 0, 5));
        }

        /// <summary>
        /// Counts timed messages still waiting to expire; it is static, so every instance shares
        /// it.
        /// </summary>
        private static int statusUpdates = 0;

        private void UpdateStatusLabel(object sender, string info, TimeSpan ts)
        {
            UpdateStatusLabel(info, ts);
        }
        /// <summary>
        /// Marshals to the UI thread when called from another thread, including its own timeout
        /// threads. A non-empty message with a positive duration starts a thread that waits in 20
        /// ms steps and clears the label only when the counter reaches zero. Example: message A for
        /// 5 s, then B for 5 s two seconds later; A's thread ends at 5 s leaving a count of 1, and
        /// B's ends at 7 s and clears.
        /// </summary>
        private void UpdateStatusLabel(string info, TimeSpan ts)
        {
            if (this.InvokeRequired)
                this.BeginInvoke(new Action(() => UpdateStatusLabel(info, ts)));
            else
            {
                labelStatusInformation.Text = info;

                if (!string.IsNullOrEmpty(info) && ts.TotalMilliseconds > 0)
                {
                    ThreadStart exec = () =>
                    {
                        statusUpdates++;

                        var stop = DateTime.Now.Add(ts);
                        while (DateTime.Now < stop)
                            Thread.Sleep(20);

                        if (--statusUpdates == 0)
                            UpdateStatusLabel(string.Empty, new TimeSpan());
                    };

                    new Thread(exec).Start();
                }
            }
        }

        /// <summary>
        /// Shared handler for most change events wired in the designer.
        /// </summary>
        private void OnUpdateButtonStates(object sender, EventArgs e)
        {
            UpdateButtonStates();
        }

        /// <summary>
        /// Reads systems from an INI file through DSAdminSystemImport, one section per system apart
        /// from INIGlobal. Sections without TCPIPAddress are skipped without being counted. A
        /// section whose name or address matches an existing system, including one added earlier in
        /// this loop, counts as a duplicate. Example: sections A (new), B (known address) and C (no
        /// address) give 1 imported and 1 duplicate.
        /// </summary>
        private void buttonImportSystems_Click(object sender, EventArgs e)
        {
            try
            {
                var syst = new DSAdminSystemImport();
                var systems = 0;
                var duplicates = 0;

                if (syst.LoadSettings())
                {
                    foreach (var section in syst.IniFile.Sections)
                    {
                        if (section.Name == "INIGlobal")
                            continue;

                        var ip = section.GetValue("TCPIPAddress");
                        // AutoConnect is on only when the value equals bool.TrueString exactly, as
                        // the comparison is case-sensitive; any other value or a missing key
                        // leaves it off.
                        var auto = section.GetValue("AutoConnect") == bool.TrueString;

                        if (String.IsNullOrEmpty(ip))
                            continue;

                        if (LocalCache.Instance.Systems.FirstOrDefault(system => system.Name == section.Name || system.IpAddress == ip) != null)
                        {
                            duplicates++;
                            continue;
                        }

                        // Imported systems get the same fixed DVR settings whatever the file
                        // contains.
                        var importedSystem = new Integral.Common.Persistence.IntegralSystem(section.Name, ip);
                        importedSystem.AutoConnect = auto;
                        importedSystem.IsDvrSystem = true;
                        importedSystem.DvrPort = 18776;
                        importedSystem.SystemType = SystemType.DvsNetwork;
                        LocalCache.Instance.Systems.Add(importedSystem);
                        systems++;
                    }

                    // The cache is saved only if something was added, but the summary is shown
                    // either way.
                    if (systems > 0)
                    {
                        LocalCache.Instance.Save();
                    }

                    MessageBox.Show(this, string.Format(Resources.SystemImport_Success, systems, duplicates),
                        Resources.SystemImport_Complete, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // A failed LoadSettings is reported as either a missing file or a file that
                    // could not be loaded.
                    if (!syst.FileExists)
                        MessageBox.Show(this, Resources.SystemImport_FailNoFile,
                            Resources.GenericError_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        MessageBox.Show(this, Resources.SystemImport_Fail,
                            Resources.GenericError_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(Resources.SystemImport_Error, ex.Message),
                    Resources.GenericError_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the whole local cache to the shared file path; errors are shown and also passed
        /// to ErrorDebug.
        /// </summary>
        private void btnSaveGlobal_Click(object sender, EventArgs e)
        {

            try
            {
                LocalCache.Instance.Save(LocalCache.SharedFilePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(Resources.GlobalSettings_SaveError, ex.Message),
                    Resources.GenericError_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ErrorDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Checks that the shared file exists and asks for confirmation before loading it, then
        /// asks for a restart.
        /// </summary>
        private void btnLoadGlobal_Click(object sender, EventArgs e)
        {
            try
            {
                if (!System.IO.File.Exists(LocalCache.SharedFilePath))
                {
                    MessageBox.Show(this, Resources.GlobalSettings_NoFile, Resources.GenericError_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (DialogResult.Yes != MessageBox.Show(this, Resources.GlobalSettings_LoadConfirm,
                    Resources.AreYouSure, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    return;

                LocalCache.LoadSharedSettings();
                QueryRestartApplication(Resources.GlobalSettings_LoadRestart);

            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(Resources.GlobalSettings_LoadError, ex.Message),
                    Resources.GenericError_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ErrorDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Both throttle radios share a parent, so switching either one changes
        /// rbThrottleAll.Checked and raises this handler; rbThrottleSystem needs no handler of its
        /// own.
        /// </summary>
        private void rbThrottleAll_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtonStates();
        }

        /// <summary>
        /// Turning override off forces the "all" scope and locks both radios, so OK stores
        /// BWOverrideSystem as false; turning it on only unlocks them.
        /// </summary>
        private void cbAllowOverride_CheckedChanged(object sender, EventArgs e)
        {
            var check = sender as CheckBox;

            if (check != null)
            {
                // Update override related controls based on the state of the override allow flag.
                if (check.Checked == false)
                {
                    rbThrottleAll.Enabled = false;
                    rbThrottleAll.Checked = true;
                    rbThrottleSystem.Enabled = false;
                }
                else
                {
                    rbThrottleAll.Enabled = true;
                    rbThrottleSystem.Enabled = true;
                }
            }

            UpdateButtonStates();

        }

        private void tbOverrideLength_KeyDown(object sender, KeyEventArgs e)
        {
            // Allow the control keys, arrow keys and backspace for text boxes to work.
            if ((e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9) ||
                (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) ||
                e.KeyCode == Keys.Back || e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return ||
                e.KeyCode == Keys.Right || e.KeyCode == Keys.Left || e.KeyCode == Keys.Tab)
            {
            }
            else
            {
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Wired to KeyUp of both override length boxes, which have no ValueChanged handler, so OK
        /// can react while the user types.
        /// </summary>
        private void tbOverrideLength_KeyUp(object sender, KeyEventArgs e)
        {
            UpdateButtonStates();
        }

        /// <summary>
        /// Without a chosen shared file, checking the box shows a hint and unchecks it; that
        /// uncheck re-enters this handler with Checked false and does nothing more. With a path,
        /// shared settings are recreated with the new enabled state; OK saves them if they report
        /// unsaved changes, and hiding cancels them.
        /// </summary>
        private void checkBoxEnableSharedSettings_CheckedChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_sync.SharedSettingsPath))
            {
                if (checkBoxEnableSharedSettings.Checked)
                {
                    UpdateStatusLabel(Resources.Sync_ImportSettingsFirst, new TimeSpan(0, 0, 5));
                    checkBoxEnableSharedSettings.Checked = false;
                }
            }
            else
            {
                LocalCache.SharedSettings.Create(_sync.SharedSettingsPath, checkBoxEnableSharedSettings.Checked);
                UpdateButtonStates();
            }
        }

        /// <summary>
        /// Choosing a file records it in the sync model and recreates shared settings with the
        /// current checkbox state; cancelling keeps the previous path.
        /// </summary>
        private void buttonSharedSettings_Click(object sender, EventArgs e)
        {
            var res = openFileDialogSync.ShowDialog();
            if (res != DialogResult.Cancel)
            {
                _sync.SharedSettingsPath = openFileDialogSync.FileName;
                LocalCache.SharedSettings.Create(_sync.SharedSettingsPath, checkBoxEnableSharedSettings.Checked);
            }
            else
                UpdateStatusLabel("Shared Settings: Cancelled", new TimeSpan(0, 0, 5));

            UpdateButtonStates();
        }

        private void buttonSharedSettings_MouseHover(object sender, EventArgs e)
        {
            // Shows the chosen path, passed through GetFriendlyPath with 30, for five seconds.
            UpdateStatusLabel(TabPageBase.GetFriendlyPath(_sync.SharedSettingsPath, 30), new TimeSpan(0, 0, 5));
        }

        private void buttonSharedSettings_MouseLeave(object sender, EventArgs e)
        {
            UpdateStatusLabel(string.Empty, new TimeSpan());
        }

        /// <summary>
        /// Cancelling the dialog or returning an empty name clears the export path. The text box is
        /// read-only, so this dialog is the only way to set it.
        /// </summary>
        private void buttonSaveAlarmExports_Click(object sender, EventArgs e)
        {
            var res = saveFileDialogExport.ShowDialog();

            if (!string.IsNullOrEmpty(saveFileDialogExport.FileName) && res != DialogResult.Cancel)
                textBoxAlarmExportPath.Text = saveFileDialogExport.FileName;
            else
                textBoxAlarmExportPath.Text = string.Empty;

            UpdateButtonStates();
        }

        /// <summary>
        /// Both email radios are wired here, so one switch raises it twice, once per radio, with
        /// the same result each time.
        /// </summary>
        private void Email_CheckedChanged(object sender, EventArgs e)
        {
            bool show = radioButtonSimpleEmail.Checked ? false : true;

            ShowAdvancedOptions(show);
            UpdateButtonStates();
        }

        /// <summary>
        /// The From field belongs to advanced mode and is hidden together with the SMTP panel.
        /// </summary>
        private void ShowAdvancedOptions(bool show)
        {
            panelExportAdvanced.Visible = show;
            textBoxEmailFrom.Visible = show;
            labelEmailFrom.Visible = show;
        }

        /// <summary>
        /// A null selection is ignored. Disabled clears and locks the location. Any other interval
        /// unlocks it and, when it is empty, fills it from the current auto-sync location.
        /// </summary>
        private void cmbAutoSync_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbAutoSync.SelectedItem == null)
                return;

            var selected = cmbAutoSync.SelectedItem.ToString();
            var interval = LocalCacheUpdater.LocalizedTextToInterval(selected);

            if (interval == LocalCacheUpdateInterval.Disabled)
            {
                txtSyncLocation.Enabled = false;
                txtSyncLocation.Text = string.Empty;
            }
            else
            {
                txtSyncLocation.Enabled = true;
                if (txtSyncLocation.Text == string.Empty)
                    txtSyncLocation.Text = LocalCacheUpdater.AutoSyncLocation;
            }

            UpdateButtonStates();
        }

        /// <summary>
        /// Compares the stored location and interval with the controls; the interval is derived
        /// from the localized combo text.
        /// </summary>
        private bool HasAutoSyncChanges()
        {
            return LocalCacheUpdater.AutoSyncLocation != txtSyncLocation.Text
                   || LocalCacheUpdater.AutoSyncInterval != AutoSyncInterval;
        }

        private void SaveAutoSyncSettings()
        {
            LocalCacheUpdater.AutoSyncLocation = txtSyncLocation.Text;
            LocalCacheUpdater.AutoSyncInterval = AutoSyncInterval;
            LocalCache.Instance.Save();
        }

        /// <summary>
        /// SelectedItem is matched against the strings added in SettingsForm_Load, and setting it
        /// raises cmbAutoSync_SelectedIndexChanged. The location text is then overwritten with the
        /// stored location.
        /// </summary>
        private void LoadAutoSyncSettings()
        {
            var selected = LocalCacheUpdater.GetLocalizedText(LocalCacheUpdater.AutoSyncInterval);
            cmbAutoSync.SelectedItem = selected;
            txtSyncLocation.Text = LocalCacheUpdater.AutoSyncLocation;
        }

        /// <summary>
        /// No selection is treated as the localized text for Disabled before being mapped back to
        /// an interval.
        /// </summary>
        private LocalCacheUpdateInterval AutoSyncInterval
        {
            get
            {
                var selected = (cmbAutoSync.SelectedItem == null)
                    ? Syraro.Properties.Resources.Interval_Disabled
                    : cmbAutoSync.SelectedItem.ToString();

                return LocalCacheUpdater.LocalizedTextToInterval(selected);
            }
        }

        /// <summary>
        /// Remote mode gates every camera control. The restriction checkbox follows it, the count
        /// radios are on only with remote mode on and restrictions off, and the stream limit only
        /// when both are on. The non-short-circuit &amp; gives the same result as &amp;&amp; here.
        /// </summary>
        private void cbEnableRemoteMode_CheckedChanged(object sender, EventArgs e)
        {
            var check = sender as CheckBox;
            if (check != null)
            {
                cbEnableCameraRestrictions.Enabled = cbEnableRemoteMode.Checked;
                rdbtn1Camera.Enabled = !cbEnableCameraRestrictions.Checked && cbEnableRemoteMode.Checked;
                rdbtn4Cameras.Enabled = !cbEnableCameraRestrictions.Checked && cbEnableRemoteMode.Checked;
                rdbtn9Cameras.Enabled = !cbEnableCameraRestrictions.Checked && cbEnableRemoteMode.Checked;
                tbMaxCameraStreams.Enabled = cbEnableCameraRestrictions.Checked & cbEnableRemoteMode.Checked;
            }
            UpdateButtonStates();
        }

        /// <summary>
        /// Turning restrictions on switches from the fixed camera-count choices to the numeric
        /// stream limit, and turning them off switches back, both only within remote mode.
        /// </summary>
        private void chkbxRestrictCameras_CheckedChanged(object sender, EventArgs e)
        {
            var check = sender as CheckBox;
            if (check != null)
            {
                rdbtn1Camera.Enabled = !check.Checked && cbEnableRemoteMode.Checked;
                rdbtn4Cameras.Enabled = !check.Checked && cbEnableRemoteMode.Checked;
                rdbtn9Cameras.Enabled = !check.Checked && cbEnableRemoteMode.Checked;
                tbMaxCameraStreams.Enabled = check.Checked & cbEnableRemoteMode.Checked;
            }
            UpdateButtonStates();
        }

        /// <summary>
        /// The count radios share flowLayoutPanel1, so checking one also raises the handler of the
        /// one that became unchecked.
        /// </summary>
        private void rdbtn1Camera_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtonStates();
        }

        private void rdbtn4Cameras_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtonStates();
        }

        private void rdbtn9Cameras_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtonStates();
        }

     
    }
}
