using System.Windows.Forms;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Two columns of labelled fields for the Windows Forms settings editors.
    /// </summary>
    internal class SettingsTable : TableLayoutPanel
    {
        public SettingsTable()
        {
            ColumnCount = 2;
            AutoSize = true;
            Dock = DockStyle.Fill;
        }

        private T Add<T>(string label, T field) where T : Control
        {
            Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            Controls.Add(field);
            return field;
        }

        /// <summary>
        /// A whole number field that takes any int: the player owns the values' range.
        /// </summary>
        public NumericUpDown AddNumber(string label)
        {
            return Add(label, new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue });
        }

        public CheckBox AddFlag(string label)
        {
            return Add(label, new CheckBox());
        }

        public ComboBox AddFontNames(string label)
        {
            ComboBox names = Add(label, new ComboBox { Width = 160 });
            foreach (System.Drawing.FontFamily family in System.Drawing.FontFamily.Families)
                names.Items.Add(family.Name);
            return names;
        }

        public Button AddButton(string label, string text)
        {
            return Add(label, new Button { Text = text, AutoSize = true });
        }
    }
}
