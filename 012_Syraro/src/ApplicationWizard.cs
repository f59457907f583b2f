using System.Windows.Controls;
using ObraNia.UI.Windows;

namespace Syraro
{
    /// <summary>
    /// A wizard that runs inside the client: its start, end and cancel steps are handed the
    /// running IntegralApplication, which Application also gives to the page steps.
    /// </summary>
    public abstract class ApplicationWizard : Wizard
    {
        protected const string CONTEXT_PRIMARY = IntegralApplication.CTX_KEY_PrimaryNavigation;
        protected const string CONTEXT_SECONDARY = IntegralApplication.CTX_KEY_SecondaryNavigation;
        protected const string CONTEXT_OUTPUT = IntegralApplication.CTX_KEY_Output;

        /// <summary>
        /// The running application (null before the App exists).
        /// </summary>
        protected IntegralApplication Application
        {
            get { return App.IntegralApplication; }
        }

        /// <summary>
        /// Where the wizard's pages were last shown (the dashboard area of its output).
        /// </summary>
        internal ContentControl Host { get; set; }

        /// <summary>
        /// Runs the wizard again where it was last shown.
        /// </summary>
        public void Run()
        {
            if (Host != null)
                Run(Host);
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

        protected static ObraNia.Sources.UI.IRenderPanel[] GetNonEmptySelectedRenderPanels(IntegralApplication application, ObraNia.Context.IContextManager specificContext = null)
        {
            return ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(application, specificContext);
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
