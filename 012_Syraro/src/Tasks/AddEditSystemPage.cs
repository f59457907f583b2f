using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Integral.Common.Persistence;
using ObraNia.Sources;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    /// <summary>
    /// The page of AddEditSystemWizard: the fields of one system (name, address, DVR port, type,
    /// user name, password, location, auto connect, favourite, alarm popup and the custom fields
    /// of the configuration). Edits go straight into IntegralSystem, which the wizard compares
    /// with its snapshot. When several systems are edited, a field whose values differ shows the
    /// wizard's marker (a type that differs shows none) and stays as each system has it unless it
    /// is changed here. Ok needs a name, an address and a port from 1 to 65535.
    /// </summary>
    class AddEditSystemPage : TaskDialog
    {
        private readonly Grid _grid = new Grid();
        private IIntegralSystem _system;
        private IIntegralSystem _editSystem;
        private bool _loading;
        private bool _hostEdited;

        private TextBox _name;
        private TextBox _host;
        private TextBox _port;
        private ComboBox _type;
        private TextBox _username;
        private PasswordBox _password;
        private TextBox _location;
        private CheckBox _autoConnect;
        private CheckBox _favorite;
        private CheckBox _alarmPopup;

        public AddEditSystemPage()
        {
            Title = Properties.Resources.AddEditSystem_AddName;
            Width = 420;
            _grid.Margin = new Thickness(8);
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Content = _grid;
        }

        /// <summary>
        /// While true, the name typed is copied into the address, until the address is typed in
        /// itself (a new system is usually named after its host).
        /// </summary>
        public bool SynchronizeNameAndHostname { get; set; }

        /// <summary>
        /// The values before editing (with the markers of fields that differ), when systems are
        /// edited rather than added.
        /// </summary>
        public IIntegralSystem IntegralEditSystem
        {
            get { return _editSystem; }
            set { _editSystem = value; }
        }

        /// <summary>
        /// The system the fields show and edit.
        /// </summary>
        public IIntegralSystem IntegralSystem
        {
            get { return _system; }
            set
            {
                _system = value;
                Build();
            }
        }

        protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DialogCommands.Ok)
            {
                e.CanExecute = IsComplete(_system);
                e.Handled = true;
            }
            base.OnCommandCanExecute(sender, e);
        }

        /// <summary>
        /// A system can be stored once it has a name, an address and a port it can be reached on.
        /// </summary>
        internal static bool IsComplete(IIntegralSystem system)
        {
            return system != null
                && !string.IsNullOrWhiteSpace(system.Name)
                && !string.IsNullOrWhiteSpace(system.IpAddress)
                && system.DvrPort > 0 && system.DvrPort <= 65535;
        }

        private void Build()
        {
            _loading = true;
            _grid.Children.Clear();
            _grid.RowDefinitions.Clear();
            if (_system == null)
            {
                _loading = false;
                return;
            }

            _name = AddText(Properties.Resources.SystemList_Name, _system.Name, (s, text) => { s.Name = text; CopyNameToHost(text); });
            _host = AddText(Properties.Resources.SystemList_IPAddress, _system.IpAddress, (s, text) => { s.IpAddress = text; _hostEdited = true; });
            _port = AddText(Properties.Resources.AddEditSystem_RecorderPort, _system.DvrPort.ToString(), (s, text) =>
            {
                int port;
                s.DvrPort = int.TryParse(text, out port) ? port : 0;
            });

            _type = new ComboBox();
            foreach (SystemType type in Enum.GetValues(typeof(SystemType)).Cast<SystemType>()
                .Where(t => t != SystemType.ValueDiffer && t != SystemType.Local && t != SystemType.Search))
                _type.Items.Add(type);
            // A type that differs between the systems edited shows no selection.
            _type.SelectedItem = _system.SystemType == SystemType.ValueDiffer ? null : (object)_system.SystemType;
            _type.SelectionChanged += (o, e) =>
            {
                if (!_loading && _type.SelectedItem is SystemType)
                    _system.SystemType = (SystemType)_type.SelectedItem;
            };
            AddRow(Properties.Resources.AddEditSystem_SystemType, _type);

            _username = AddText(Properties.Resources.AddEditSystem_Username, _system.Username, (s, text) => s.Username = text);
            _password = new PasswordBox();
            _password.Password = _system.Password ?? string.Empty;
            _password.PasswordChanged += (o, e) =>
            {
                if (!_loading)
                    _system.Password = _password.Password;
            };
            AddRow(Properties.Resources.AddEditSystem_Password, _password);
            _location = AddText(Properties.Resources.SystemList_Location, _system.Location, (s, text) => s.Location = text);

            foreach (SavedCustomFields field in LocalCache.Instance.Configurations.AddedFields)
            {
                Guid key;
                if (!Guid.TryParse(field.GuidTag, out key))
                    continue;
                string value;
                _system.AddedFieldValues.TryGetValue(key, out value);
                AddText(field.StrValue, value, (s, text) =>
                {
                    if (string.IsNullOrEmpty(text))
                        s.AddedFieldValues.Remove(key);
                    else
                        s.AddedFieldValues[key] = text;
                });
            }

            _autoConnect = AddCheck(Properties.Resources.SystemList_Auto, _system.AutoConnect, (s, on) => s.AutoConnect = on);
            _favorite = AddCheck(Properties.Resources.SystemList_Favorite, _system.Favorite, (s, on) => s.Favorite = on);
            _alarmPopup = AddCheck(Properties.Resources.SystemList_AlarmPopup, _system.AlarmPopup, (s, on) => s.AlarmPopup = on);

            _hostEdited = false;
            _loading = false;
        }

        private void CopyNameToHost(string name)
        {
            if (!SynchronizeNameAndHostname || _hostEdited)
                return;
            _loading = true;
            _host.Text = name;
            _system.IpAddress = name;
            _loading = false;
        }

        private TextBox AddText(string label, string value, Action<IIntegralSystem, string> store)
        {
            TextBox box = new TextBox();
            box.Text = value ?? string.Empty;
            box.TextChanged += (o, e) =>
            {
                if (!_loading)
                    store(_system, box.Text);
            };
            AddRow(label, box);
            return box;
        }

        private CheckBox AddCheck(string label, bool value, Action<IIntegralSystem, bool> store)
        {
            CheckBox box = new CheckBox();
            box.IsChecked = value;
            box.Checked += (o, e) => { if (!_loading) store(_system, true); };
            box.Unchecked += (o, e) => { if (!_loading) store(_system, false); };
            AddRow(label, box);
            return box;
        }

        private void AddRow(string label, FrameworkElement input)
        {
            int row = _grid.RowDefinitions.Count;
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Label caption = new Label();
            caption.Content = label;
            Grid.SetRow(caption, row);
            Grid.SetColumn(caption, 0);
            _grid.Children.Add(caption);

            input.Margin = new Thickness(2);
            input.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(input, row);
            Grid.SetColumn(input, 1);
            _grid.Children.Add(input);
        }
    }
}
