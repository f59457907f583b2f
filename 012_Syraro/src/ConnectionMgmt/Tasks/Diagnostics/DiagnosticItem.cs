/*
 * A bindable row model for one diagnosed system. It holds what the list shows for that system:
 * status color, system name, error text, and the repair button's enabled state and content. Each
 * setter raises PropertyChanged only when the new value differs, so WPF bindings refresh on real
 * changes. Each item owns one DiagnosticInfo that callers change in place. The static GetColor
 * maps the DiagnosticColor enum to fixed RGB values, and new items start gray.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Syraro.Properties;

namespace Syraro.ConnectionMgmt.Tasks.Diagnostics
{
    public class DiagnosticItem : INotifyPropertyChanged
    {
        public enum DiagnosticColor
        {
            Gray,
            Red,
            Green,
            Black,
            Unknown
        }        
        

        /// <summary>
        /// A field initializer can call GetColor because the method is static and uses no instance
        /// state.
        /// </summary>
        private Color _statusColor = GetColor(DiagnosticColor.Gray);
        private String _systemName = String.Empty;
        private String _error = String.Empty;
        private bool _repairEnabled = true;
        /// <summary>
        /// Typed as object so a bound button can show any content. Core_RestartCompleted later
        /// swaps it between the "attempt repair" and "repaired" resources.
        /// </summary>
        private object _repairContent = Resources.Diagnostics_AttemptRepair;

        /// <summary>
        /// Created once per item and never replaced, because the property has no setter. Callers
        /// fill in its members, such as credentials, directly.
        /// </summary>
        private DiagnosticInfo _diagInfo = new DiagnosticInfo();
		private bool _isVau = false;

        public DiagnosticItem() { }

        #region Properties
		/// <summary>
		/// Unlike the other properties, this setter raises no PropertyChanged, so bindings are not
		/// told when it changes.
		/// </summary>
		public bool IsVau
		{
			get { return _isVau; }
			set { _isVau = value; }
		}
        public DiagnosticInfo DiagnosticInfo
        {
            get { return _diagInfo; }
        }

        public Color StatusColor
        {
            get { return _statusColor; }
            set
            {
                if (value != _statusColor)
                {
                    _statusColor = value;
                    NotifyPropertyChanged("StatusColor");
                }
            }
        }

        public String SystemName
        {
            get { return _systemName; }
            set
            {
                if (value != _systemName)
                {
                    _systemName = value;
                    NotifyPropertyChanged("SystemName");
                }
            }
        }

        public String Error
        {
            get { return _error; }
            set
            {
                if (value != _error)
                {
                    _error = value;
                    NotifyPropertyChanged("Error");
                }
            }
        }

        public bool RepairEnabled
        {
            get { return _repairEnabled; }
            set
            {
                if (value != _repairEnabled)
                {
                    _repairEnabled = value;
                    NotifyPropertyChanged("RepairEnabled");
                }
            }
        }

        public object RepairContent
        {
            get { return _repairContent; }
            set
            {
                // For object operands, != compares references, so a distinct but equal string
                // still raises a notification.
                if (value != _repairContent)
                {                    
                    _repairContent = value;
                    NotifyPropertyChanged("RepairContent");
                }
            }
        }
        #endregion

        protected void NotifyPropertyChanged(string propertyName)
        {
            // When no handler is attached, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged. Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Helper Methods
        /// <summary>
        /// Unknown, or any unlisted value, takes the default branch and stays black (0,0,0) from
        /// the initial value. Gray is 105,105,105.
        /// </summary>
        public static Color GetColor(DiagnosticColor color)
        {
            Color diagColor = Color.FromRgb(0, 0, 0);
            switch (color)
            {
                case DiagnosticColor.Gray:
                    diagColor = Color.FromRgb(105, 105, 105);
                    break;

                case DiagnosticColor.Green:
                    diagColor = Color.FromRgb(0, 255, 0);
                    break;

                case DiagnosticColor.Red:
                    diagColor = Color.FromRgb(255, 0, 0);
                    break;

                case DiagnosticColor.Black:
                    diagColor = Color.FromRgb(0, 0, 0);
                    break;
                default:
                    break;
            }
            return diagColor;
        }
        #endregion
    }
}
