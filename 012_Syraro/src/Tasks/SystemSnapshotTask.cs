/*
 * Offers a system-snapshot task for the secondary context. CanExecute reports true only when some
 * selected node in "CONTEXT_SECONDARY" holds an IntegralSystem. OnExecute looks only at the first
 * selected node; if its object implements IIntegralSystem, it opens a SystemSnapshotForm owned by
 * the main page's window and then asks the form to take the snapshot.
 */
using ObraNia.Context;
using Integral.Common.Persistence;
using Syraro.Properties;
using Syraro.Tasks.SystemSnapshot;

namespace Syraro.Tasks
{
    class SystemSnapshotTask : ApplicationTaskBase
    {
        public SystemSnapshotTask()
            : base()
        {
            Name = Resources.SystemSnapshot_Name;
            Category = Resources.Category_System;
            Description = Resources.SystemSnapshot_Desc;
            Image = App.CreateImageSource("SystemSnapshot_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            bool can = false;
            IContextManager manager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", null, specificContext);

            // With no context manager nothing can be inspected, so the task stays disabled.
            if (manager == null)
            {
                return false;
            }

            // ensure at least one IntegralSystem is selected
            if (manager != null)
            {
                // The scan stops at the first IntegralSystem, so one system among any number of
                // other selected nodes is enough to enable the task.
                foreach (IContextNode node in manager.SelectedItems)
                {
                    if (node.ContextObject is IntegralSystem)
                    {
                        can = true;
                        break;
                    }
                }
            }

            return can;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            if (application == null) return;

            IContextManager manager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application, null);

            // Only the first selected node is used; if it is not a system, nothing is opened, even
            // when another selected node is one.
            if (manager != null && manager.SelectedItems[0] != null)
            {
                IContextNode node = manager.SelectedItems[0];
                if (node.ContextObject is IIntegralSystem)
                {
                    IIntegralSystem sys = node.ContextObject as IIntegralSystem;
                    // The owner is the window that hosts the application's main page, so the form
                    // is tied to that window.
                    WindowWrapper owner = new WindowWrapper(System.Windows.Window.GetWindow(application.MainPage));
                    SystemSnapshotForm form = new SystemSnapshotForm();
                    // The form is shown modelessly before TakeSnapshot runs, so the window is
                    // already on screen while the snapshot is taken.
                    form.Show(owner);
                    form.TakeSnapshot(sys);
                }
            }
        }
    }
}
