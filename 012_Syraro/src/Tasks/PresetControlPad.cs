/*
 * A WPF user control that turns button clicks into routed commands raised from itself, so command
 * bindings on the pad or its ancestors do the actual preset work. The host pushes state in through
 * the properties: the favorite name text, whether a preset exists, the number shown and whether
 * setting is enabled. Handlers read the number from the text box at click time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Syraro.Tasks
{
    public partial class PresetControlPad : UserControl
    {
        #region Commands
        /// <summary>
        /// These commands are static and shared by every pad; the target passed to Execute tells a
        /// handler which instance raised it.
        /// </summary>
        public static RoutedCommand CallPresetCommand = new RoutedCommand("CallPresetCommand", typeof(PresetControlPad));
        public static RoutedCommand SetPresetCommand = new RoutedCommand("SetPresetCommand", typeof(PresetControlPad));
        public static RoutedCommand SetPresetFavoriteCommand = new RoutedCommand("SetPresetFavoriteCommand", typeof(PresetControlPad));
        public static RoutedCommand DeletePresetFavoriteCommand = new RoutedCommand("DeletePresetFavoriteCommand", typeof(PresetControlPad));
        public static RoutedCommand PresetNumberChangedCommand = new RoutedCommand("PresetNumberChangedCommand", typeof(PresetControlPad));
        #endregion

        #region Properties
        public string PresetFavoriteName
        {
            set { this.textBoxPresetName.Text = value; }
            get { return this.textBoxPresetName.Text; }
        }

        /// <summary>
        /// Write-only: italic name text and a disabled delete button mark a preset that does not
        /// exist.
        /// </summary>
        public bool PresetExists
        {
            set
            {
                if (value)
                {
                    this.textBoxPresetName.FontStyle = FontStyles.Normal;
                    this.btnDeletePresetFavorite.IsEnabled = true;
                }
                else
                {
                    this.textBoxPresetName.FontStyle = FontStyles.Italic;
                    this.btnDeletePresetFavorite.IsEnabled = false;
                }
            }
        }

        public int PresetNumber
        {
            set { this.txtPreset.Text = value.ToString(); }
            get
            {
                // TryParse leaves val at 0 on failure, so empty or non-numeric text such as "abc"
                // reads as 0.
                int val = 0;
                int.TryParse(this.txtPreset.Text, out val);
                return val;
            }
        }

        public bool SetIsEnabled
        {
            set
            {
                this.btnSetPreset.IsEnabled = value;
            }

            get
            {
                return this.btnSetPreset.IsEnabled;
            }
        }
        #endregion

        #region Constructor(s)
        public PresetControlPad()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Routed Handlers
        public void OnAddUpdatePresetFavorite(Object sender, RoutedEventArgs rea)
        {
            // The parameter is null; the favorite name is not sent with the command.
            SetPresetFavoriteCommand.Execute(null, this);
        }

        public void OnDeletePresetFavorite(Object sender, RoutedEventArgs rea)
        {
            DeletePresetFavoriteCommand.Execute(null, this);
        }

        public void OnSetPreset(Object sender, RoutedEventArgs rea)
        {
            // Sends the parsed number, which is 0 whenever the text does not parse.
            SetPresetCommand.Execute(this.PresetNumber, this);
        }

        public void OnCallPreset(Object sender, RoutedEventArgs rea)
        {
            CallPresetCommand.Execute(this.PresetNumber, this);
        }

        public void OnPresetIncrease(Object sender, RoutedEventArgs rea)
        {
            // Sends the step (+1 here, -1 below) rather than a new value; the shown number changes
            // only if something then sets PresetNumber.
            PresetNumberChangedCommand.Execute(1, this);
        }

        public void OnPresetDecrease(Object sender, RoutedEventArgs rea)
        {
            PresetNumberChangedCommand.Execute(-1, this);
        }
        #endregion
    }
}
