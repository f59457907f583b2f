/*
 * Tour on and tour off handlers that raise the static routed commands TourOnCommand and
 * TourOffCommand with no parameter and with this control as target. The work is done by whichever
 * element up the tree binds those commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSGraphSupport;

using ObraNia.Sources.UI;
using ObraNia.Sources;
using ObraNia.Context;
using ObraNia.UI.Windows;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for TourControlPad.xaml
    /// </summary>
    public partial class TourControlPad : UserControl
    {
        /// <summary>
        /// The commands are static, so bindings elsewhere can refer to the same command objects,
        /// and they are owned by this control's type.
        /// </summary>
        public static System.Windows.Input.RoutedCommand TourOnCommand = new System.Windows.Input.RoutedCommand("TourOnCommand", typeof(TourControlPad));
        public static System.Windows.Input.RoutedCommand TourOffCommand = new System.Windows.Input.RoutedCommand("TourOffCommand", typeof(TourControlPad));

        public TourControlPad()
        {
            InitializeComponent();
        }

        public void OnTourOn(object sender, RoutedEventArgs rea)
        {
            TourOnCommand.Execute(null, this);
        }

        public void OnTourOff(object sender, RoutedEventArgs rea)
        {
            TourOffCommand.Execute(null, this);
        }
        
    }
}
