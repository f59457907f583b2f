/*
 * Starts reports for the systems selected in the output context. The task is disabled while the
 * setup lock task is password protected. Otherwise it is offered when any IIntegralSystem is
 * selected. Executing hands the selected systems and the main page to the shared multiple-report
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using ObraNia.Context;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    internal class ConnectionlessSystemSnapShotTask : ApplicationTaskBase
    {
        public ConnectionlessSystemSnapShotTask()
        {
            Name = Syraro.Properties.Resources.ConnectionlessSystemSnapShot_Name;
            Category = Syraro.Properties.Resources.Category_TabItem;
            Description = Syraro.Properties.Resources.ConnectionlessSystemSnapShot_Description;
            Image = App.CreateImageSource("SystemSnapshot_Image.png");
        }

        /// <summary>
        /// Replaced with the current selection on every execution.
        /// </summary>
        private List<IIntegralSystem> _systems;

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // The lock check comes first, so a protected setup hides the task whatever is
            // selected.
            var lockSetupTask = App.IntegralApplication.GetTask<LockSetupTask>();
            if (lockSetupTask != null && lockSetupTask is LockSetupTask)
            {
                LockSetupTask setupTask = (lockSetupTask as LockSetupTask);
                if (setupTask.PasswordProtected)
                {
                    return false;
                }
            }

            var contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (contextManager != null)
            {
                // Any single selected system is enough, because the loop returns on its first
                // item.
                foreach (var ds in ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(null, contextManager))
                {
                    return true;
                }

            }
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            var content = ApplicationTaskHelpers.GetOutputSelectedItems<SystemListOutputContent>(application, null).FirstOrDefault();
            // Runs only when the selection includes a system-list output content; otherwise
            // execution does nothing.
            if (content != null)
            {
                _systems = ApplicationTaskHelpers.GetOutputSelectedItems<IIntegralSystem>(application, null).ToList();

                var multipleDsReports = Setup.MultipleDsReports.Instance;
                multipleDsReports.InitDsReports(App.IntegralApplication.MainPage, _systems);
            }
        }
    }
}
