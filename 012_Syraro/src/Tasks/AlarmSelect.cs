using Integral.Common.Persistence;
using ObraNia.Context;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Turns on or off the alarm page's selecting of each new alarm as it comes in (the
    /// configuration's AlarmPageAlarmSelect, read by the alarm list). The description names what
    /// running the task will do.
    /// </summary>
    class AlarmSelect : ApplicationTaskBase
    {
        public AlarmSelect()
        {
            Name = Resources.Alarm_Select;
            Category = Resources.Category_AlarmPage;
            Image = App.CreateImageSource("AlarmSelect_Image.png");
            ShowOnRightClick = false;
            UpdateDescription();
        }

        /// <summary>
        /// Offered while the alarm page is the selected output, where the selecting happens.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            application = application ?? App.IntegralApplication;
            return application != null && application.AlarmPage != null && IsActiveOutput(application.AlarmPage);
        }

        protected override void OnExecute(IntegralApplication application)
        {
            Configuration configuration = LocalCache.Instance.Configurations;
            configuration.AlarmPageAlarmSelect = !configuration.AlarmPageAlarmSelect;
            LocalCache.Instance.Save();
            UpdateDescription();
            RefreshNow();
        }

        private void UpdateDescription()
        {
            Description = LocalCache.Instance.Configurations.AlarmPageAlarmSelect
                ? Resources.Alarm_Auto_Select_Disabled
                : Resources.Alarm_Auto_Select_Enabled;
        }
    }
}
