using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Edits a video overlay's on-screen display: which items show, and each item's font, text
    /// colour and background. Setting VideoOverlay reads its settings; every change goes to the
    /// overlay at once, so the video shows it while editing.
    /// </summary>
    public class OSDEditor : UserControl
    {
        private readonly FlowLayoutPanel _layout = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
        private readonly CheckedListBox _items = new CheckedListBox { CheckOnClick = true, Width = 200, Height = 220 };
        private readonly ComboBox _fontName;
        private readonly NumericUpDown _fontHeight;
        private readonly Button _textColor;
        private readonly CheckBox _background;
        private readonly Button _backgroundColor;
        /// <summary>
        /// Index i here is index i in the check list, because both are filled in the same loop;
        /// reorder one and the other must follow.
        /// </summary>
        private readonly List<VideoOverlayItems> _itemOrder;
        private VideoOSDSettings _settings = new VideoOSDSettings();
        private IVideoOverlay _videoOverlay;
        /// <summary>
        /// Set while the controls are filled from the settings, so that their change events neither
        /// rewrite the settings nor apply them to the overlay.
        /// </summary>
        private bool _loading;

        public OSDEditor()
        {
            _itemOrder = ObraNia.Sources.VideoOverlay.BrowsableItems.Keys.ToList();
            foreach (VideoOverlayItems item in _itemOrder)
                _items.Items.Add(ObraNia.Sources.VideoOverlay.BrowsableItems[item]);

            SettingsTable details = new SettingsTable { Dock = DockStyle.None };
            _fontName = details.AddFontNames(Properties.Resources.Font);
            _fontHeight = details.AddNumber(Properties.Resources.FontSize);
            _textColor = details.AddButton(Properties.Resources.TextColour, "...");
            _background = details.AddFlag(Properties.Resources.Background);
            _backgroundColor = details.AddButton(Properties.Resources.BackgroundColour, "...");

            _layout.Controls.Add(_items);
            _layout.Controls.Add(details);
            Controls.Add(_layout);

            _items.ItemCheck += Items_ItemCheck;
            _items.SelectedIndexChanged += (sender, e) => LoadItem();
            _fontName.TextChanged += (sender, e) => EditFont();
            _fontHeight.ValueChanged += (sender, e) => EditFont();
            _textColor.Click += (sender, e) => PickColor(VideoOverlayLayer.Text);
            _background.CheckedChanged += (sender, e) => EditLayer(VideoOverlayLayer.Background, _background.Checked, null);
            _backgroundColor.Click += (sender, e) => PickColor(VideoOverlayLayer.Background);
            LoadSettings();
        }

        /// <summary>
        /// Lays the item list and the item's details side by side (Horizontal) or one above the
        /// other.
        /// </summary>
        public Orientation Orientation
        {
            get { return _layout.FlowDirection == FlowDirection.LeftToRight ? Orientation.Horizontal : Orientation.Vertical; }
            set { _layout.FlowDirection = value == Orientation.Horizontal ? FlowDirection.LeftToRight : FlowDirection.TopDown; }
        }

        public IVideoOverlay VideoOverlay
        {
            get { return _videoOverlay; }
            set
            {
                _videoOverlay = value;
                // With no overlay the editor starts from default settings, and edits change only
                // OSDSettings, because Apply skips a null overlay.
                _settings = value != null ? value.GetOSDSettings() : new VideoOSDSettings();
                LoadSettings();
            }
        }

        public VideoOSDSettings OSDSettings
        {
            get { return _settings; }
        }

        private VideoOverlayItems? Selected
        {
            get { return _items.SelectedIndex >= 0 ? _itemOrder[_items.SelectedIndex] : (VideoOverlayItems?)null; }
        }

        private void LoadSettings()
        {
            _loading = true;
            VideoOverlayItems enabled = _settings.EnabledItems;
            for (int i = 0; i < _itemOrder.Count; i++)
                _items.SetItemChecked(i, (enabled & _itemOrder[i]) == _itemOrder[i]);
            // Cleared before the selection changes, because LoadItem sets and clears the flag
            // itself.
            _loading = false;
            // Selecting index 0 raises SelectedIndexChanged, which calls LoadItem; when an item is
            // already selected no event fires, so LoadItem is called directly to show the new
            // settings.
            if (_items.SelectedIndex < 0 && _itemOrder.Count > 0)
                _items.SelectedIndex = 0;
            else
                LoadItem();
        }

        private void LoadItem()
        {
            if (!Selected.HasValue)
                return;
            _loading = true;
            int height;
            string fontName;
            bool visible;
            Color color;
            _settings.GetOverlayFont(Selected.Value, out height, out fontName);
            _fontName.Text = fontName ?? string.Empty;
            // A height outside the control's range throws here.
            _fontHeight.Value = height;
            _settings.GetOverlayColor(Selected.Value, VideoOverlayLayer.Text, out visible, out color);
            _textColor.BackColor = color;
            _settings.GetOverlayColor(Selected.Value, VideoOverlayLayer.Background, out visible, out color);
            // Setting Checked raises CheckedChanged and so EditLayer, which returns while loading.
            _background.Checked = visible;
            _backgroundColor.BackColor = color;
            _loading = false;
        }

        private void Items_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // SetItemChecked in LoadSettings raises ItemCheck as well; this keeps that from
            // writing back.
            if (_loading)
                return;
            VideoOverlayItems item = _itemOrder[e.Index];
            VideoOverlayItems enabled = _settings.EnabledItems;
            // ItemCheck fires before the check state changes, so the new state comes from
            // e.NewValue and not from the list.
            _settings.EnabledItems = e.NewValue == CheckState.Checked ? enabled | item : enabled & ~item;
            Apply();
        }

        private void EditFont()
        {
            if (_loading || !Selected.HasValue)
                return;
            _settings.SetOverlayFont(Selected.Value, (int)_fontHeight.Value, _fontName.Text);
            Apply();
        }

        private void EditLayer(VideoOverlayLayer layer, bool? visible, Color? color)
        {
            if (_loading || !Selected.HasValue)
                return;
            bool oldVisible;
            Color oldColor;
            _settings.GetOverlayColor(Selected.Value, layer, out oldVisible, out oldColor);
            // A null argument keeps the stored value: the background flag changes only visibility,
            // the colour picker only the colour.
            _settings.SetOverlayColor(Selected.Value, layer, visible ?? oldVisible, color ?? oldColor);
            Apply();
        }

        private void PickColor(VideoOverlayLayer layer)
        {
            using (ColorDialog dialog = new ColorDialog { Color = layer == VideoOverlayLayer.Text ? _textColor.BackColor : _backgroundColor.BackColor })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                (layer == VideoOverlayLayer.Text ? _textColor : _backgroundColor).BackColor = dialog.Color;
                EditLayer(layer, null, dialog.Color);
            }
        }

        private void Apply()
        {
            // Every edit copies the whole settings to the overlay at once.
            if (_videoOverlay != null)
                _settings.CopyTo(_videoOverlay);
        }
    }
}
