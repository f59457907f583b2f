/*
 * Defines three alarm page tasks: clearing all alarms, pausing the persistent alarm notification
 * and unpausing it. Whether each task is offered depends on flags in
 * LocalCache.Instance.AlarmPopup. Pause and Unpause share
 * App.IntegralApplication.AlarmList.PauseForceDisplay: Pause sets it (or shows a timeout dialog)
 * and Unpause clears it. As a result, at most one of the two can execute at a time.
 */
using ObraNia;
using ObraNia.Context;
using Integral.Common.Persistence;
using Syraro.Properties;
 using System.Windows;
 using System.Windows.Forms;
using Integral.Common.Utility;
using ObraNia.Sources;

namespace Syraro.Tasks
{
    class ClearAlarmTask : ApplicationTaskBase
    {
        public ClearAlarmTask()
			: base()
		{
			this.Name = Resources.AlarmPage_Clear_Name;
			this.Category = Resources.Category_AlarmPage;
			this.Description = Resources.AlarmPage_Clear_Description;
            this.Image = App.CreateImageSource("AlarmPage_Clear.png");
            this.ShowOnRightClick = false;
		}

		/// <summary>
		/// Allowed only when clearing all is permitted, JPEG export is off, and the alarm page is
		/// the selected output. Otherwise the result stays false.
		/// </summary>
		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
            bool canExecute = false;
            //By getting rid of the alarm popup, we also got rid of the button to clear all the alarms.
            //So we need to enable the "Clear All Alarms" option in the "RVIEWX configurator" and prevent it when JPEG Exporting is enabled
            if (LocalCache.Instance.AlarmPopup.AllowClearAll && !LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
                canExecute = App.IntegralApplication.OutputManager.SelectedOutput == App.IntegralApplication.AlarmPage;
                
                return canExecute;
		}

		protected override void OnExecute(IntegralApplication application)
		{
           // Acts on App.IntegralApplication rather than on the application argument.
           App.IntegralApplication.AlarmPage.ClearAlarms();
		}
    }

    /// <summary>Pauses the persistent notification.</summary>
    class PauseAlarmNotificationTask : ApplicationTaskBase
    {
        /// <summary>
        /// Created on the first pause that has a timeout, then reused by later ones.
        /// </summary>
        private PauseAlarmTimeout _pauseAlarmTimeout = null;

        public PauseAlarmNotificationTask()
            : base()
        {
            Name = Syraro.Properties.Resources.AlarmPage_Pause_Name;
            Category = Syraro.Properties.Resources.Category_AlarmPage;
            Description = Syraro.Properties.Resources.AlarmPage_Pause_Description;
            Image = App.CreateImageSource("AlarmPage_Pause.png");
            ShowOnRightClick = true;
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            bool canExecute = false;


            // Needs pausing to be allowed, the popup to be enabled, a display option other than
            // ManualDisplay, and no pause already in force.
            if (LocalCache.Instance.AlarmPopup.AllowPause)
                canExecute = LocalCache.Instance.AlarmPopup.IsEnabled && LocalCache.Instance.AlarmPopup.DisplayOption!=AlarmPopupDisplayOption.ManualDisplay  &&  !App.IntegralApplication.AlarmList.PauseForceDisplay;

            return canExecute;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            // With a pause timeout configured, the dialog handles the pause. Without one, the flag
            // is set at once and stays set until Unpause.
            if (LocalCache.Instance.AlarmPopup.HasPauseTimeout)

                CheckPauseTimeout();
            else
                App.IntegralApplication.AlarmList.PauseForceDisplay = true;
        }

        private void InitAlarmTimeout()
        {
            if (_pauseAlarmTimeout == null)
                _pauseAlarmTimeout = new PauseAlarmTimeout(App.IntegralApplication.MainPage);
        }
        private void CheckPauseTimeout()
        {
            InitAlarmTimeout();
            _pauseAlarmTimeout.ShowDialog();
        }



    }

    /// <summary>Unpauses the persistent notification.</summary>
    class UnpauseAlarmNotificationTask : ApplicationTaskBase
    {
        public UnpauseAlarmNotificationTask()
            : base()
        {
            Name = Syraro.Properties.Resources.AlarmPage_Unpause_Name;
            Category = Syraro.Properties.Resources.Category_AlarmPage;
            Description = Syraro.Properties.Resources.AlarmPage_Unpause_Description;
            Image = App.CreateImageSource("AlarmPage_Unpause.png");
            ShowOnRightClick = true;
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            bool canExecute = false;

            // Offered only while a pause is in force and the popup is enabled. AllowPause is not
            // checked here.
            canExecute = LocalCache.Instance.AlarmPopup.IsEnabled && App.IntegralApplication.AlarmList.PauseForceDisplay;

            return canExecute;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            // Clearing the flag makes Pause available again and Unpause unavailable.
            App.IntegralApplication.AlarmList.PauseForceDisplay = false;
        }
    }
}
