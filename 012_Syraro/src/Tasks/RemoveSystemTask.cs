using System.Collections.Generic;

using ObraNia.Context;
using Integral.Common.Persistence;
using Integral.ErrorHandler;

namespace Syraro.Tasks
{
    /// <summary>
    /// Removes the selected Integral system.
    /// </summary>
    class RemoveSystemTask : ApplicationTaskBase
    {
        /// <summary>
        /// Initializes a new instance of the RemoveSystemTask class.
        /// </summary>
        public RemoveSystemTask()
        {
            Name = Properties.Resources.RemoveSystem_Name;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.RemoveSystem_Description;

            Image = App.CreateImageSource("DeleteSystem_Image.png");
        }

        /// <summary>
        /// The actual criteria that determines whether the task can be executed or not.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="specificContext">The specific context currently being interacted with.</param>
        /// <returns>true if the task can be executed; false if the task is disabled.</returns>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // The manager is looked up by the "CONTEXT_SECONDARY" key; without it nothing is
            // selected, so the task stays disabled.
            var manager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application, specificContext);
            if (manager == null)
            {
                return false;
            }

            if (manager != null)
            {
                // Only the first selected system that is not still connecting decides the result;
                // systems mid-connection are skipped so they neither enable nor block removal.
                foreach (var node in manager.SelectedItems)
                {
                    if (node.ContextObject is IntegralSystem)
                    {
                        var system = node.ContextObject as IntegralSystem;
                        if (system.IsConnecting)
                        {
                            continue;
                        }

                        // Removal is allowed only for a system that is already disconnected; any
                        // later selected systems are not examined.
                        return !system.IsConnected;
                    }
                }
            }

            // Reached when nothing is selected, no IntegralSystem is selected, or every selected
            // system is still connecting.
            return false;
        }

        /// <summary>
        /// Actually performs the task.
        /// </summary>
        /// <param name="application">The application that initiated this task.</param>
        protected override void OnExecute(IntegralApplication application)
        {
            List<IIntegralSystem> systems = new List<IIntegralSystem>();
            // No specific context is passed here, so the selection comes from the
            // application-level manager rather than the one CanExecute was asked about.
            var manager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", application, null);
            if (manager == null)
            {
                return;
            }

            // Systems are gathered first and disconnected and removed afterwards, so the selection
            // is not walked while it changes.
            foreach (var node in manager.SelectedItems)
            {
                if(node.ContextObject is IntegralSystem)
                {
                    systems.Add(node.ContextObject as IntegralSystem);
                }
            }

            if(systems.Count > 0)
            {
                var connectionManager = application.ConnectionManager;
                foreach (var system in systems)
                {
                    // Each call only begins the disconnection; this method does not wait for any
                    // of them to finish. The system leaves the saved list at once.
                    connectionManager.BeginDisconnection(system);
                    LocalCache.Instance.Systems.Remove(system);
                }
                LocalCache.Instance.Save();
            }
        }
    }
}
