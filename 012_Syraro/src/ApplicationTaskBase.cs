using System;
using System.Collections.Generic;
using System.Windows.Media;
using ObraNia.Context;

namespace Syraro
{
    /// <summary>
    /// Base of the client's tasks. A task names itself (Name, Description, Category, Image) in its
    /// constructor; the menus, the task bar and other tasks ask CanExecute before they call
    /// Execute. Both CanExecute overloads come down to the protected CanExecute(application,
    /// specificContext): a context manager limits the check to that manager, the application
    /// alone lets the task look at all of its managers.
    /// </summary>
    public abstract class ApplicationTaskBase : IApplicationTask
    {
        protected const string CONTEXT_PRIMARY = IntegralApplication.CTX_KEY_PrimaryNavigation;
        protected const string CONTEXT_SECONDARY = IntegralApplication.CTX_KEY_SecondaryNavigation;
        protected const string CONTEXT_OUTPUT = IntegralApplication.CTX_KEY_Output;

        protected ApplicationTaskBase()
        {
            ShowOnRightClick = true;
        }

        /// <summary>
        /// False keeps the task out of the right-click menu; the task bar still offers it.
        /// </summary>
        public bool ShowOnRightClick { get; protected set; }

        /// <summary>
        /// Set by a double click before Execute; a task that reads it clears it itself.
        /// </summary>
        public bool WasDoubleClick { get; set; }

        public string Name { get; protected set; }
        public string Description { get; protected set; }
        public string Category { get; protected set; }

        /// <summary>
        /// Settable from outside: the beeper page swaps the beeper task's image when the beeper is
        /// switched on or off.
        /// </summary>
        public ImageSource Image { get; set; }

        public string NameAndDescription
        {
            get
            {
                if (string.IsNullOrEmpty(Description))
                    return Name;
                return string.Format("{0}: {1}", Name, Description);
            }
        }

        /// <summary>
        /// Checks the task against the given manager only, for the running application (null
        /// before the App exists).
        /// </summary>
        public bool CanExecute(IContextManager mgr)
        {
            return CanExecute(App.IntegralApplication, mgr);
        }

        /// <summary>
        /// Checks the task against every context manager of the application.
        /// </summary>
        public bool CanExecute(IntegralApplication app)
        {
            return CanExecute(app, null);
        }

        public void Execute(IntegralApplication app)
        {
            OnExecute(app);
        }

        public void Execute(IntegralApplication app, object parameter)
        {
            OnExecute(app, parameter);
        }

        /// <summary>
        /// A null specificContext means all of the application's managers. A task that does not
        /// override this can always run.
        /// </summary>
        protected virtual bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            return true;
        }

        protected abstract void OnExecute(IntegralApplication application);

        // The task helpers, for the tasks' own use (see ApplicationTaskHelpers).
        protected static IContextManager GetContextManager(string name, IntegralApplication application, IContextManager specificContext = null)
        {
            return ApplicationTaskHelpers.GetContextManager(name, application, specificContext);
        }

        protected static IOutputManager GetOutputManager(IntegralApplication application, IContextManager specificContext = null)
        {
            return ApplicationTaskHelpers.GetOutputManager(application, specificContext);
        }

        protected static IEnumerable<T> GetSelectedItems<T>(string contextName, IntegralApplication application, IContextManager specificContext)
        {
            return ApplicationTaskHelpers.GetSelectedItems<T>(contextName, application, specificContext);
        }

        protected static IEnumerable<T> GetSelectedItems<T>(IContextManager contextManager)
        {
            return ApplicationTaskHelpers.GetSelectedItems<T>(contextManager);
        }

        protected static bool ConfirmDelete(IntegralApplication application, string whatToDelete)
        {
            return ApplicationTaskHelpers.ConfirmDelete(application, whatToDelete);
        }

        protected static ObraNia.Sources.ISearch GetSelectedSearch(IntegralApplication application, IContextManager specificContext)
        {
            return ApplicationTaskHelpers.GetSelectedSearch(application, specificContext);
        }

        protected static ObraNia.Sources.UI.IRenderPanel[] GetNonEmptySelectedRenderPanels(IntegralApplication application, IContextManager specificContext = null)
        {
            return ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(application, specificContext);
        }

        protected static ObraNia.Sources.UI.RenderPanelItem[] GetSelectedRenderPanelItems(IntegralApplication application, IContextManager specificContext, bool includeRenderedVideoOnly = false)
        {
            return ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, specificContext, includeRenderedVideoOnly);
        }

        /// <summary>
        /// True when the given output is the selected one.
        /// </summary>
        protected static bool IsActiveOutput(IOutputContent output)
        {
            IntegralApplication app = App.IntegralApplication;
            return output != null && app != null && app.OutputManager != null && ReferenceEquals(app.OutputManager.SelectedOutput, output);
        }

        /// <summary>
        /// True while a running wizard of the given type is the dashboard of the selected output,
        /// or is the selected output itself (a wizard's tab, as the setup menu is).
        /// </summary>
        protected bool IsActiveWizard(Type wizardType)
        {
            IntegralApplication app = App.IntegralApplication;
            IOutputManager outputs = app != null ? app.OutputManager : null;
            ObraNia.UI.Windows.Wizard wizard = outputs != null ? outputs.SelectedDashboard : null;
            WizardOutputContent output = outputs != null ? outputs.SelectedOutput as WizardOutputContent : null;
            if (output != null && !wizardType.IsInstanceOfType(wizard))
                wizard = output.Wizard;
            return wizard != null && wizard.IsRunning && wizardType.IsInstanceOfType(wizard);
        }

        /// <summary>
        /// Asks the task bar to check again which tasks can run, after a task changed what they
        /// depend on.
        /// </summary>
        protected void RefreshNow()
        {
            IntegralApplication app = App.IntegralApplication;
            if (app != null)
                app.RefreshTasks();
        }

        /// <summary>
        /// A task that takes no parameter runs as Execute(application) does.
        /// </summary>
        protected virtual void OnExecute(IntegralApplication application, object parameter)
        {
            OnExecute(application);
        }
    }
}
