/*
 * Collapses the system tree in the main page's secondary navigation. The task is offered whenever
 * at least one selected item in the secondary context is an IntegralSystem.
 */
using ObraNia.Context;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    internal class CollapseSystemsTask : ApplicationTaskBase
    {
        public CollapseSystemsTask()
        {
            Name = Syraro.Properties.Resources.CollapseSystems;
            Category = Syraro.Properties.Resources.Category_System;
            Description = Syraro.Properties.Resources.CollapseSystems_Desc;
            Image = App.CreateImageSource("CollapseSystems_Image.png");
        }
        
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Verify we have the secondary context.
            var contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_SECONDARY", null, specificContext);
            if (contextManager == null)
                return false;

            // Returns true on the first system found; selected objects of other kinds are ignored.
            foreach (var node in contextManager.SelectedItems)
            {
                var system = node.ContextObject;
                if (system is IntegralSystem)
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Acts on the whole secondary navigation, not only on the selected systems. A null
        /// application makes it do nothing.
        /// </summary>
        protected override void OnExecute(IntegralApplication application)
        {
            var dsApplication = application;
            if (dsApplication == null) return;
            var navigator = dsApplication.MainPage.SecondaryNavigation;
            navigator.CollapseSystems();
        }



    }
}
