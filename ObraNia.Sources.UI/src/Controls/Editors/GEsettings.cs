using System.Windows.Forms;

namespace ObraNia.Sources.UI.Controls.GrandeyeSettingEditor
{
    /// <summary>
    /// Edits a panoramic (Grandeye) camera's mounting orientation and view type, the codes the
    /// player takes.
    /// </summary>
    public class GEsettings : UserControl
    {
        private readonly NumericUpDown _orientation;
        private readonly NumericUpDown _viewType;

        public GEsettings()
        {
            SettingsTable table = new SettingsTable();
            _orientation = table.AddNumber(Properties.Resources.Orientation);
            _viewType = table.AddNumber(Properties.Resources.ViewType);
            Controls.Add(table);
        }

        public int Orientation
        {
            // The control holds a decimal; the cast drops any fraction.
            get { return (int)_orientation.Value; }
            // A value outside the control's Minimum to Maximum range throws
            // ArgumentOutOfRangeException; it is not clamped.
            set { _orientation.Value = value; }
        }

        public int ViewType
        {
            get { return (int)_viewType.Value; }
            set { _viewType.Value = value; }
        }
    }
}
