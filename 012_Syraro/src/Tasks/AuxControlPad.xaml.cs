using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syraro.Tasks
{
    /// <summary>
    /// The PTZ dashboard's auxiliary pad: an aux number with On and Off. Like the other pads it
    /// raises routed commands that the dashboard page binds.
    /// </summary>
    public partial class AuxControlPad : UserControl
    {
        public static RoutedCommand AuxOnCommand = new RoutedCommand("AuxOnCommand", typeof(AuxControlPad));
        public static RoutedCommand AuxOffCommand = new RoutedCommand("AuxOffCommand", typeof(AuxControlPad));
        public static RoutedCommand AuxNumberChangedCommand = new RoutedCommand("AuxNumberChangedCommand", typeof(AuxControlPad));

        public AuxControlPad()
        {
            InitializeComponent();
            btnAuxOn.Content = Properties.Resources.PTZDashboard_AuxOn;
            btnAuxOff.Content = Properties.Resources.PTZDashboard_AuxOff;
        }

        public int AuxNumber
        {
            set { txtAux.Text = value.ToString(); }
            get
            {
                int number;
                // Text that is no number reads as 0.
                int.TryParse(txtAux.Text, out number);
                return number;
            }
        }

        public void OnAuxOn(Object sender, RoutedEventArgs rea)
        {
            AuxOnCommand.Execute(AuxNumber, this);
        }

        public void OnAuxOff(Object sender, RoutedEventArgs rea)
        {
            AuxOffCommand.Execute(AuxNumber, this);
        }

        public void OnAuxIncrease(Object sender, RoutedEventArgs rea)
        {
            AuxNumberChangedCommand.Execute(1, this);
        }

        public void OnAuxDecrease(Object sender, RoutedEventArgs rea)
        {
            AuxNumberChangedCommand.Execute(-1, this);
        }
    }
}
