using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// A combo box whose typed text, when it is editable, must match Mask, a regular expression
    /// for the whole text; keys that would break it are refused.
    /// </summary>
    public class MaskedComboBox : ComboBox
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string),
            typeof(MaskedComboBox), new FrameworkPropertyMetadata(null));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            var box = GetTemplateChild("PART_EditableTextBox") as TextBox;
            if (IsEditable && box != null)
            {
                string text = box.Text.Remove(box.SelectionStart, box.SelectionLength).Insert(box.SelectionStart, e.Text);
                if (!PickerValues.MatchesMask(Mask, text))
                    e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }
    }
}
