using System;
using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// A command link that stands for an on/off setting: its text reads the enabled or the
    /// disabled text as IsChecked says, and while checked the dialog shows EnabledContent below it.
    /// </summary>
    public class RoutedUICommandToggle : RoutedUICommandLink
    {
        private readonly string _enabledText;
        private readonly string _disabledText;
        private readonly object _enabledContent;
        private bool _isChecked;

        public RoutedUICommandToggle(string enabledText, string disabledText, string explanation, string name,
            object enabledContent, Type ownerType)
            : base(disabledText, explanation, name, ownerType)
        {
            _enabledText = enabledText;
            _disabledText = disabledText;
            _enabledContent = enabledContent;
        }

        /// <summary>
        /// What the dialog shows under the toggle while it is checked.
        /// </summary>
        public object EnabledContent
        {
            get { return _enabledContent; }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                Text = value ? _enabledText : _disabledText;
                OnPropertyChanged("IsChecked");
                OnPropertyChanged("Text");
            }
        }
    }
}
