using ObraNia.Context;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    /// <summary>
    /// Represents a task that sets the AlarmPage as the Output
    /// content for the application.
    /// </summary>
    public class AlarmPageTask : ApplicationTaskBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmPageTask"/> class.
        /// </summary>
        public AlarmPageTask()
        {
            this.Name = Syraro.Properties.Resources.AlarmPage_Name;
            this.Category = Syraro.Properties.Resources.Category_AlarmPage;
            this.Description = Syraro.Properties.Resources.AlarmPage_Description;
            this.Image = Syraro.App.CreateImageSource("AlarmPage_Image.png");
            this.ShowOnRightClick = false;
        }

        /// <summary>
        /// Disabled while the alarm page is already the active output, or when alarm popups are
        /// turned off.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            bool enabled = false;
            enabled = LocalCache.Instance.AlarmPopup.IsEnabled && !IsActiveOutput(Syraro.App.IntegralApplication.AlarmPage);
            return enabled;
        }

        /// <summary>
        /// Switches to the alarm page only when the secondary context has a selection; otherwise
        /// nothing happens.
        /// </summary>
        protected override void OnExecute(IntegralApplication application)
        {
            IContextManager secondary;
            if (!application.ContextManagers.TryGetValue("CONTEXT_SECONDARY", out secondary))
            {
                // This wasn't found, but it never should happen.
                return;
            }

            IContextNode firstNode = null;

            if (secondary.SelectedItems.Count > 0)
            {
                firstNode = secondary.SelectedItems[0];
            }
            
            if (firstNode != null)
            {
                application.OutputManager.SetOutput(application.AlarmPage);
            }
        }   
    }
}
