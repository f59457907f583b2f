using System;
using System.ComponentModel;
using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// A command shown by a TaskDialog as a command link: its text with an explanation below, in
    /// the body of the dialog rather than on the button row.
    /// </summary>
    public class RoutedUICommandLink : RoutedUICommand, INotifyPropertyChanged
    {
        private string _explanation;

        public RoutedUICommandLink(string text, string explanation, string name, Type ownerType)
            : base(text, name, ownerType)
        {
            _explanation = explanation;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The line shown under the link's text; empty shows none.
        /// </summary>
        public string Explanation
        {
            get { return _explanation; }
            set
            {
                _explanation = value;
                OnPropertyChanged("Explanation");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
