using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Integral.Common.Persistence;
using Syraro.Properties;
using DSReportFormat = Dranetia.DSReports.Reports.Report;

namespace Syraro.Tasks.Setup
{
    /// <summary>
    /// The reports window, opened from the setup menu and from the system list: the systems to
    /// report on, the report types, the format, the folder and the time range. Run writes them to
    /// the report file (ReportXml) that DSReports reads and runs them through DSReports'
    /// ReportManager. The window runs modal on a thread of its own, so the main window goes on
    /// working behind it.
    /// </summary>
    internal class MultipleDsReports : Form
    {
        /// <summary>
        /// A report type DSReports knows: the element it reads, its style sheet (Styles\), and
        /// whether it reads a time range from its options.
        /// </summary>
        internal class ReportType
        {
            public string Tag { get; private set; }
            public string Style { get; private set; }
            public string Text { get; private set; }
            public bool HasTimeRange { get; private set; }

            public ReportType(string tag, string style, string text, bool hasTimeRange)
            {
                Tag = tag;
                Style = style;
                Text = text;
                HasTimeRange = hasTimeRange;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        internal static readonly ReportType[] ReportTypes =
        {
            new ReportType("configurationreport", "ConfigurationReport.xsl", Resources.DSReports_ConfigurationReportText, false),
            new ReportType("activityreport", "ActivityReport.xsl", Resources.DSReports_ActivityReportText, true),
            new ReportType("camerausagereport", "CameraUsageReport.xsl", Resources.DSReports_CameraUsageReportText, true),
            new ReportType("zonevaureport", "ZoneVauReport.xsl", Resources.DSReports_ZoneVauReportText, false),
            new ReportType("camerasnapshotreport", "SnapShotReport.xsl", Resources.DSReports_CameraSnapShotReportText, false),
        };

        private const string REPORT_FILE = "DSReportsSettings.xml";

        /// <summary>
        /// The From/To pickers show the culture's short date and short time.
        /// </summary>
        private static readonly string DateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

        private static MultipleDsReports _instance;

        /// <summary>
        /// The open window, or a new one once the last has closed.
        /// </summary>
        public static MultipleDsReports Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new MultipleDsReports();
                return _instance;
            }
        }

        public static bool FormIsOpen { get; private set; }

        private readonly CheckedListBox _systemsList = new CheckedListBox { Location = new Point(12, 28), Size = new Size(200, 160), CheckOnClick = true, DisplayMember = "Name" };
        private readonly CheckedListBox _reportsList = new CheckedListBox { Location = new Point(224, 28), Size = new Size(200, 160), CheckOnClick = true };
        private readonly ComboBox _format = new ComboBox { Location = new Point(80, 200), Size = new Size(80, 21), DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox _separateFiles = new CheckBox { Location = new Point(224, 200), Size = new Size(200, 21), Text = "Separate files" };
        private readonly TextBox _destination = new TextBox { Location = new Point(80, 230), Size = new Size(260, 21) };
        private readonly Button _browse = new Button { Location = new Point(349, 228), Size = new Size(75, 23), Text = "..." };
        private readonly DateTimePicker _start = new DateTimePicker { Location = new Point(80, 260), Size = new Size(160, 21), Format = DateTimePickerFormat.Custom, CustomFormat = DateTimeFormat };
        private readonly DateTimePicker _end = new DateTimePicker { Location = new Point(264, 260), Size = new Size(160, 21), Format = DateTimePickerFormat.Custom, CustomFormat = DateTimeFormat };
        private readonly Button _run = new Button { Location = new Point(349, 292), Size = new Size(75, 23), Text = Resources.DSReports_BtnClose };
        private readonly Label _status = new Label { Location = new Point(12, 296), Size = new Size(330, 18), ForeColor = SystemColors.HotTrack };

        private MultipleDsReports()
        {
            Text = Resources.DSReports_Description;
            ClientSize = new Size(436, 326);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;

            _reportsList.Items.AddRange(ReportTypes);
            _format.Items.AddRange(new object[] { DSReportFormat.HTML_EXT, DSReportFormat.PDF_EXT });
            _format.SelectedIndex = 0;
            _destination.Text = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            _start.Value = DateTime.Today.AddDays(-7);
            _end.Value = DateTime.Now;
            _browse.Click += Browse_Click;
            _run.Click += Run_Click;
            AcceptButton = _run;

            Controls.AddRange(new Control[]
            {
                new Label { Location = new Point(12, 9), AutoSize = true, Text = "Systems" },
                new Label { Location = new Point(224, 9), AutoSize = true, Text = "Reports" },
                new Label { Location = new Point(12, 203), AutoSize = true, Text = "Format" },
                new Label { Location = new Point(12, 233), AutoSize = true, Text = "Folder" },
                new Label { Location = new Point(12, 263), AutoSize = true, Text = "From" },
                new Label { Location = new Point(246, 263), AutoSize = true, Text = "-" },
                _systemsList, _reportsList, _format, _separateFiles, _destination, _browse, _start, _end, _run, _status
            });
        }

        /// <summary>
        /// Lists every system in the local cache, the given ones checked, and shows the window over
        /// the owner on a thread of its own; an open window is brought to the front instead.
        /// </summary>
        public void InitDsReports(System.Windows.Window owner, IEnumerable<IIntegralSystem> systems)
        {
            if (FormIsOpen)
            {
                BringToFront();
                return;
            }

            List<IIntegralSystem> selected = systems == null ? new List<IIntegralSystem>() : systems.ToList();
            foreach (IIntegralSystem system in LocalCache.Instance.Systems.ToList())
                _systemsList.Items.Add(system, selected.Contains(system));

            if (owner != null)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point((int)owner.Left + ((int)owner.ActualWidth - Width) / 2, (int)owner.Top + ((int)owner.ActualHeight - Height) / 3);
            }

            FormIsOpen = true;
            Thread thread = new Thread(() =>
            {
                ShowDialog();
                FormIsOpen = false;
                _instance = null;
                Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Callable from any thread: the window belongs to its own.
        /// </summary>
        public new void BringToFront()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(base.BringToFront));
            else
                base.BringToFront();
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = _destination.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _destination.Text = dialog.SelectedPath;
            }
        }

        private void Run_Click(object sender, EventArgs e)
        {
            List<IIntegralSystem> systems = _systemsList.CheckedItems.Cast<IIntegralSystem>().ToList();
            List<ReportType> types = _reportsList.CheckedItems.Cast<ReportType>().ToList();
            if (systems.Count == 0 || types.Count == 0 || _destination.Text.Trim() == string.Empty)
            {
                _status.Text = Resources.DSReports_NoSelection;
                return;
            }

            Cursor = Cursors.WaitCursor;
            bool done;
            try
            {
                ReportXml reportXml = CreateReportXml(systems, types, (string)_format.SelectedItem, _destination.Text.Trim(), _start.Value, _end.Value, _separateFiles.Checked);
                done = RunReports(reportXml, Path.Combine(Path.GetTempPath(), REPORT_FILE));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                done = false;
            }
            Cursor = Cursors.Default;
            _status.Text = done ? string.Empty : Resources.Failed_Generating_Report;
        }

        /// <summary>
        /// One report of each type for each system that has an address, a user name and a
        /// password; the time range goes to the types that read one.
        /// </summary>
        internal static ReportXml CreateReportXml(IEnumerable<IIntegralSystem> systems, IEnumerable<ReportType> types, string format, string destination, DateTime start, DateTime end, bool separateFiles)
        {
            ReportXml reportXml = new ReportXml { separateFiles = separateFiles };
            foreach (IIntegralSystem system in systems)
            {
                DSSystem dsSystem = new DSSystem { IP = system.IpAddress, UserName = system.Username, Password = system.Password, SystemName = system.Name };
                if (!dsSystem.IsValid)
                    continue;

                foreach (ReportType type in types)
                {
                    Report report = new Report(dsSystem) { Name = type.Tag, Format = format, Destination = destination, Style = type.Style };
                    if (type.HasTimeRange)
                    {
                        report.AddOption("starttime", start.ToString());
                        report.AddOption("endtime", end.ToString());
                    }
                    reportXml.AddReport(report);
                }
            }
            return reportXml;
        }

        /// <summary>
        /// Saves the report file and runs it as DSReports does with -xmlfile: false when the file
        /// can't be read back or a report fails.
        /// </summary>
        internal static bool RunReports(ReportXml reportXml, string path)
        {
            reportXml.SaveXml(path);
            Dranetia.DSReports.Resources.Instance.Init();
            try
            {
                Dranetia.DSReports.ReportManager manager = Dranetia.DSReports.XmlUtility.Instance.Import(path);
                if (manager == null)
                    return false;

                manager.RunReports();
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return false;
            }
            finally
            {
                Dranetia.DSReports.Resources.Instance.CleanUp();
            }
        }
    }
}
