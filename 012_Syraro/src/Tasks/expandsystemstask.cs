using ObraNia.Context;
using Integral.Common.Persistence;

using System.Diagnostics.CodeAnalysis;

namespace Syraro.Tasks
{
    /// <summary>
    /// This is the ExpandSystems task.
    /// <para>
    /// Class that implements the ExpandSystems task.
    /// </para>
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ExpandSystemsTask : ApplicationTaskBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandSystemsTask" /> class.
        /// </summary>
        public ExpandSystemsTask()
        {
            Name = Properties.Resources.ExpandSystems; 
            Category = Properties.Resources.Category_System; 
            Description = Properties.Resources.ExpandSystems_Desc;
            Image = App.CreateImageSource("ExpandSystems_Image.png");
        }

        #endregion
        
        #region Overrides

        /// <summary>
        /// Gets a value indicating whether this action can execute.
        /// Overrides <see cref="ObraNia.UI.TaskBase.CanExecute(IntegralApplication, IContextManager)"/>.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="specificContext">The specific context.</param>
        /// <returns>
        /// <c>true</c> if this action can execute; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Only the secondary navigation context is considered; the application argument is not
            // used to find it.
            IContextManager mgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", null, specificContext);
            if (mgr == null)
                return false;
            // The task is available when at least one selected node is a system; an empty
            // selection gives false.
            foreach (IContextNode node in mgr.SelectedItems)
            {
                if (node.ContextObject is IntegralSystem)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Called when [execute]. Overrides <see cref="Task.OnExecute(IntegralApplication)"/>.
        /// </summary>
        /// <param name="application">The application.</param>
        protected override void OnExecute(IntegralApplication application)
        {
            // Sanity.
            if (application == null)
                return;

			// Expansion applies to the whole secondary navigation, not only to the selected nodes
			// that enabled the task.
			ContextTreeView secondaryNav = application.MainPage.SecondaryNavigation; 
            secondaryNav.ExpandSystems(); 
        }

        #endregion
    }
}
