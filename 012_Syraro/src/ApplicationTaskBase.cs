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

        /// <summary>
        /// A task that takes no parameter runs as Execute(application) does.
        /// </summary>
        protected virtual void OnExecute(IntegralApplication application, object parameter)
        {
            OnExecute(application);
        }
    }
}
