using ObraNia.UI.Windows;

namespace Syraro
{
    /// <summary>
    /// A wizard that runs inside the client: its start, end and cancel steps are handed the
    /// running IntegralApplication, which Application also gives to the page steps.
    /// </summary>
    public abstract class ApplicationWizard : Wizard
    {
        /// <summary>
        /// The running application (null before the App exists).
        /// </summary>
        protected IntegralApplication Application
        {
            get { return App.IntegralApplication; }
        }

        protected sealed override void OnWizardStartRun()
        {
            OnWizardStartRun(Application);
        }

        protected sealed override void OnWizardEndRun(bool cancelled)
        {
            OnWizardEndRun(Application, cancelled);
        }

        protected sealed override void OnWizardCancelled()
        {
            OnWizardCancelled(Application);
        }

        protected virtual void OnWizardStartRun(IntegralApplication application)
        {
        }

        /// <summary>
        /// Called once when the wizard stops, finished or cancelled, while its last page is still
        /// the current one.
        /// </summary>
        protected virtual void OnWizardEndRun(IntegralApplication application, bool cancelled)
        {
        }

        /// <summary>
        /// Called before OnWizardEndRun when the wizard is cancelled or closed.
        /// </summary>
        protected virtual void OnWizardCancelled(IntegralApplication application)
        {
        }
    }
}
