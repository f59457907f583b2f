using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using dalteVia;

namespace Syraro.Alarms.Searcher
{
    /// <summary>
    /// The alarm search tab: a DS system, a time range, the kind of alarm (all, a severity of the
    /// system's error log, or one zone) and a text, searched by an AlarmCompiler one page at a
    /// time. AlarmList is the page shown, which the alarm export writes out.
    /// </summary>
    internal class AlarmSearchResults : UserControl, IOutputContent
    {
        /// <summary>
        /// One entry of the kind list and the filter values it stands for.
        /// </summary>
        private sealed class KindChoice
        {
            public string Text;
            public AlarmFilter.Kind Kind;
            public AlarmFilter.Severity Severity;
            /// <summary>
            /// Choices that are not a zone keep int.MinValue, which Search copies into the filter
            /// as is.
            /// </summary>
            public int ZoneId = int.MinValue;
            public override string ToString() { return Text; }
        }

        private readonly AlarmCompiler _compiler = new AlarmCompiler();
        private readonly ComboBox _system = new ComboBox { MinWidth = 150, Margin = new Thickness(2) };
        private readonly DateTimePicker _start = new DateTimePicker { Margin = new Thickness(2) };
        private readonly DateTimePicker _end = new DateTimePicker { Margin = new Thickness(2) };
        private readonly ComboBox _kind = new ComboBox { MinWidth = 150, Margin = new Thickness(2) };
        private readonly TextBox _text = new TextBox { MinWidth = 150, Margin = new Thickness(2) };
        private readonly Button _search = new Button { Content = Properties.Resources.OutputTabTitle_Search, Margin = new Thickness(2) };
        private readonly Button _previous = new Button { Content = "<", Margin = new Thickness(2), IsEnabled = false };
        private readonly Button _next = new Button { Content = ">", Margin = new Thickness(2), IsEnabled = false };
        private readonly TextBlock _status = new TextBlock { Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };
        private readonly ListView _results = new ListView();
        private AlarmFilter _filter;
        private IIntegralSystem _searchedSystem;
        private bool _moreResults;
        private string _tabText;
        private string _type;

        public AlarmSearchResults()
        {
            // The default range is the day up to now.
            _end.Value = DateTime.Now;
            _start.Value = _end.Value.AddDays(-1);
            foreach (IIntegralSystem system in LocalCache.Instance.Systems.DSOnly(true))
                _system.Items.Add(system);
            _system.DisplayMemberPath = "Name";
            _system.SelectionChanged += (s, e) => LoadKinds();
            _search.Click += (s, e) => Search(null);
            // Previous and Next step one page of MaxResults from the last filter's offset; for
            // example, offset 100 with MaxResults 50 goes to 50 or 150. Both stay disabled until a
            // search has set _filter.
            _previous.Click += (s, e) => Search(_filter.ResultsOffset - _filter.MaxResults);
            _next.Click += (s, e) => Search(_filter.ResultsOffset + _filter.MaxResults);
            // The flag is cleared before each query and read by ShowResults to enable Next.
            _compiler.MoreResultsAvailable += (s, e) => _moreResults = true;
            // Results are shown through the dispatcher so the controls are only touched on the UI
            // thread, whichever thread raises the event.
            _compiler.AlarmsReceived += (s, e) => Dispatcher.BeginInvoke(new Action(ShowResults));

            GridView view = new GridView();
            AddColumn(view, "Name", "Name");
            AddColumn(view, "Start Time", "StartTime");
            AddColumn(view, "End Time", "EndTime");
            AddColumn(view, "Description", "Description");
            AddColumn(view, "Acknowledge User", "AcknowledgeUser");
            AddColumn(view, "Acknowledge Time", "AcknowledgeTime");
            AddColumn(view, "Acknowledge Comment", "AcknowledgeComment");
            _results.View = view;

            WrapPanel options = new WrapPanel();
            foreach (UIElement element in new UIElement[] { _system, _start, new TextBlock { Text = Properties.Resources.SearchTimeEntry_To, VerticalAlignment = VerticalAlignment.Center }, _end, _kind, _text, _search, _previous, _next, _status })
                options.Children.Add(element);
            DockPanel.SetDock(options, Dock.Top);
            DockPanel panel = new DockPanel();
            panel.Children.Add(options);
            panel.Children.Add(_results);
            Content = panel;

            // Selecting the first system raises SelectionChanged, which loads its kinds. With no
            // systems, the kind list stays empty, and Search then stops with the same status.
            if (_system.Items.Count > 0)
                _system.SelectedIndex = 0;
            else
                _status.Text = Properties.Resources.NoSystemSelected;
        }

        private static void AddColumn(GridView view, string header, string property)
        {
            view.Columns.Add(new GridViewColumn { Header = header, DisplayMemberBinding = new Binding(property) });
        }

        /// <summary>
        /// The page of alarms shown.
        /// </summary>
        public List<AlarmBase> AlarmList
        {
            // Never null: before any results arrive, an empty list is returned.
            get { return _results.ItemsSource as List<AlarmBase> ?? new List<AlarmBase>(); }
        }

        /// <summary>
        /// The kinds for the selected system: all alarms, the three severities of its error log
        /// and each zone of its zone assignments.
        /// </summary>
        private void LoadKinds()
        {
            _kind.Items.Clear();
            _kind.Items.Add(new KindChoice { Text = Properties.Resources.AlarmSearch_AllTypes, Kind = AlarmFilter.Kind.All });
            _kind.Items.Add(new KindChoice { Text = Properties.Resources.AlarmType_Critical, Kind = AlarmFilter.Kind.System, Severity = AlarmFilter.Severity.Critical });
            _kind.Items.Add(new KindChoice { Text = Properties.Resources.AlarmType_Warning, Kind = AlarmFilter.Kind.System, Severity = AlarmFilter.Severity.Warning });
            _kind.Items.Add(new KindChoice { Text = Properties.Resources.AlarmType_Information, Kind = AlarmFilter.Kind.System, Severity = AlarmFilter.Severity.Information });
            // The all-alarms entry is selected even when the zone query below fails or finds
            // nothing.
            _kind.SelectedIndex = 0;

            IIntegralSystem system = _system.SelectedItem as IIntegralSystem;
            if (system == null)
                return;
            // A database that can't be reached lists no zones.
            DataSet zones;
            using (clsMyConnection connection = new clsMyConnection(system.UseWindowsAuth) { UserName = system.Username, Password = system.Password, ServerIP = system.IpAddress })
            {
                try
                {
                    zones = connection.GetDataSetFromSQL("SELECT ZoneId, ZoneName FROM ZoneAssignment ORDER BY ZoneName");
                }
                catch (SqlException)
                {
                    return;
                }
            }
            if (zones == null || zones.Tables.Count == 0)
                return;
            foreach (DataRow row in zones.Tables[0].Rows)
                _kind.Items.Add(new KindChoice { Text = "Zone: " + Convert.ToString(row["ZoneName"]).Trim(), Kind = AlarmFilter.Kind.Zone, ZoneId = Convert.ToInt32(row["ZoneId"]) });
        }

        /// <summary>
        /// Asks for the page of matches starting at offset: a new search (no offset) takes the
        /// time range and kind from the controls, a page of the last search keeps its filter.
        /// </summary>
        private void Search(int? offset)
        {
            if (offset == null)
            {
                KindChoice kind = _kind.SelectedItem as KindChoice;
                _searchedSystem = _system.SelectedItem as IIntegralSystem;
                if (_searchedSystem == null || kind == null)
                {
                    _status.Text = Properties.Resources.NoSystemSelected;
                    return;
                }
                _filter = new AlarmFilter
                {
                    StartTime = _start.Value,
                    EndTime = _end.Value,
                    AlarmKind = kind.Kind,
                    AlarmSeverity = kind.Severity,
                    ZoneId = kind.ZoneId,
                    Text = _text.Text.Trim(),
                    AlarmTextFilter = AlarmFilter.TextFilter.Any,
                };
            }
            else
            {
                // A page request keeps the last search's system, range, kind and text; the
                // controls' current values are only taken by a new search.
                _filter = _filter.Copy();
            }
            // A new search always starts at the first result.
            _filter.ResultsOffset = offset ?? 0;
            _moreResults = false;
            // All three buttons stay off until ShowResults, so no second query can start while one
            // is pending.
            _search.IsEnabled = _previous.IsEnabled = _next.IsEnabled = false;
            _status.Text = string.Empty;
            _compiler.QueryAlarms(_searchedSystem, _filter);
        }

        private void ShowResults()
        {
            // The alarms are copied into a new list, so AlarmList stays the page shown while the
            // compiler goes on.
            List<AlarmBase> alarms = new List<AlarmBase>(_compiler.Alarms);
            _results.ItemsSource = alarms;
            _status.Text = alarms.Count == 0 ? Properties.Resources.NoSearchResultsDateTimeProvided : string.Empty;
            _search.IsEnabled = true;
            // Previous is offered only when the page doesn't start at offset 0.
            _previous.IsEnabled = _filter != null && _filter.ResultsOffset > 0;
            _next.IsEnabled = _moreResults;
        }

        #region IOutputContent

        public string Description
        {
            get { return Properties.Resources.SelectASearch_AlarmSearch_Explanation; }
        }

        public string Text
        {
            get { return string.IsNullOrEmpty(_tabText) ? Properties.Resources.AlarmSearch : _tabText; }
            set { _tabText = value; }
        }

        public string Type
        {
            get { return string.IsNullOrEmpty(_type) ? "AlarmSearch" : _type; }
            set { _type = value; }
        }

        public bool CanDispose
        {
            // The tab can't be closed while a search is running.
            get { return !_compiler.IsSearching; }
        }

        /// <summary>
        /// Whether the output manager shows the tab.
        /// </summary>
        public new bool IsVisible { get; set; }

        public void Dispose()
        {
            // Only the shown page is released; the compiler is left as it is.
            _results.ItemsSource = null;
        }

        #endregion
    }
}
