using System.Windows.Forms;

namespace ObraNia.Sources.UI.Controls.DragonflySettingEditor
{
    /// <summary>
    /// Edits the view settings of a panoramic (Dragonfly) camera's player: codes and thresholds as
    /// numbers, switches as 1 (on) or 0 (off), and the overlay font.
    /// </summary>
    public class DragonflySettings : UserControl
    {
        private readonly NumericUpDown _viewType, _ptzLimit, _renderingOptimization, _zoomIn, _zoomOut, _fontSelection, _fontSize;
        private readonly CheckBox _toggleOnDoubleClick, _toggleOnZoom, _showName, _showDate, _showTime, _showMilliseconds;
        private readonly ComboBox _fontName;

        public DragonflySettings()
        {
            SettingsTable table = new SettingsTable();
            _viewType = table.AddNumber(Properties.Resources.ViewType);
            _ptzLimit = table.AddNumber(Properties.Resources.PTZLimit);
            _renderingOptimization = table.AddNumber(Properties.Resources.RenderingOptimization);
            _toggleOnDoubleClick = table.AddFlag(Properties.Resources.ToggleViewOnDoubleClick);
            _toggleOnZoom = table.AddFlag(Properties.Resources.ToggleViewOnZoom);
            _zoomIn = table.AddNumber(Properties.Resources.ZoomInThreshold);
            _zoomOut = table.AddNumber(Properties.Resources.ZoomOutThreshold);
            _showName = table.AddFlag(Properties.Resources.ShowName);
            _showDate = table.AddFlag(Properties.Resources.ShowDate);
            _showTime = table.AddFlag(Properties.Resources.ShowTime);
            _showMilliseconds = table.AddFlag(Properties.Resources.ShowMilliseconds);
            _fontSelection = table.AddNumber(Properties.Resources.FontSelection);
            _fontName = table.AddFontNames(Properties.Resources.Font);
            _fontSize = table.AddNumber(Properties.Resources.FontSize);
            Controls.Add(table);
        }

        private static int Flag(CheckBox box) { return box.Checked ? 1 : 0; }

        /// <summary>
        /// Getters truncate the decimal value to int. Setters throw ArgumentOutOfRangeException for
        /// a value outside the control's Minimum and Maximum.
        /// </summary>
        public int ViewType { get { return (int)_viewType.Value; } set { _viewType.Value = value; } }
        public int PtzLimit { get { return (int)_ptzLimit.Value; } set { _ptzLimit.Value = value; } }
        public int RenderingOptimization { get { return (int)_renderingOptimization.Value; } set { _renderingOptimization.Value = value; } }
        /// <summary>
        /// Any nonzero value checks the box, and the getter returns only 1 or 0: setting 5 reads
        /// back as 1.
        /// </summary>
        public int ToggleViewOnDoubleClick { get { return Flag(_toggleOnDoubleClick); } set { _toggleOnDoubleClick.Checked = value != 0; } }
        public int ToggleViewOnZoom { get { return Flag(_toggleOnZoom); } set { _toggleOnZoom.Checked = value != 0; } }
        public int ZoomInThreshold { get { return (int)_zoomIn.Value; } set { _zoomIn.Value = value; } }
        public int ZoomOutThreshold { get { return (int)_zoomOut.Value; } set { _zoomOut.Value = value; } }
        public int ShowNameOverlay { get { return Flag(_showName); } set { _showName.Checked = value != 0; } }
        public int ShowDateOverlay { get { return Flag(_showDate); } set { _showDate.Checked = value != 0; } }
        public int ShowTimeOverlay { get { return Flag(_showTime); } set { _showTime.Checked = value != 0; } }
        public int ShowMilliseconds { get { return Flag(_showMilliseconds); } set { _showMilliseconds.Checked = value != 0; } }
        public int OverlayFontSelection { get { return (int)_fontSelection.Value; } set { _fontSelection.Value = value; } }
        /// <summary>
        /// Null shows as an empty box and so reads back as "", never null.
        /// </summary>
        public string OverlayFontName { get { return _fontName.Text; } set { _fontName.Text = value ?? string.Empty; } }
        public int OverlayFontSize { get { return (int)_fontSize.Value; } set { _fontSize.Value = value; } }
    }
}
