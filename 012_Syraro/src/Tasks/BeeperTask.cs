using System.Windows.Media;
using Integral.Common.Persistence;
using ObraNia.Context;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Opens the beeper settings (BeeperWizard) as the selected output's dashboard. Its image
    /// shows whether the beeper is on; the settings page swaps it when they are applied.
    /// </summary>
    public class BeeperTask : ApplicationTaskBase
    {
        public static readonly ImageSource BEEP_ON = App.CreateImageSource("Beep_On.png");
        public static readonly ImageSource BEEP_OFF = App.CreateImageSource("Beep_Off.png");

        public BeeperTask()
        {
            Name = Resources.Beep_Name;
            Category = Resources.Category_AlarmPage;
            Description = Resources.Beep_Description;
            Image = LocalCache.Instance.Configurations.BeepConfig.IsEnabled ? BEEP_ON : BEEP_OFF;
            ShowOnRightClick = false;
        }

        /// <summary>
        /// Offered unless the beeper settings are already open.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            IOutputManager outputManager = GetOutputManager(application ?? App.IntegralApplication);
            return outputManager != null && outputManager.SelectedOutput != null && !(outputManager.SelectedDashboard is BeeperWizard);
        }

        protected override void OnExecute(IntegralApplication application)
        {
            IOutputManager outputManager = GetOutputManager(application);
            if (outputManager != null && !(outputManager.SelectedDashboard is BeeperWizard))
                outputManager.SetDashboard(new BeeperWizard());
        }
    }
}
