/*
 * Removes the selected entry from a data count panel shown in the output context. The task is
 * offered only when exactly one render panel item is selected and its destination is a data count
 * control with a selection. Executing repeats the lookup and removes that entry.
 */
using ObraNia.Context;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
    internal class DataCountRemoveFilterTask : ApplicationTaskBase
    {
        public DataCountRemoveFilterTask()
        {
            Name = Syraro.Properties.Resources.DataCountRemoveFilterTask_Name;
            Category = Syraro.Properties.Resources.Category_Tab;
            Description = Syraro.Properties.Resources.DataCountRemoveFilterTask_Description;
            Image = App.CreateImageSource("pack://application:,,,/ObraNia.Sources.UI;component/Resources/delete.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            var contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            if (contextManager == null)
            {
                return false;
            }

            // Determine currently selected item.
            var selectedItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, specificContext);
            // Rejects null, empty and multi-item selections, so OnExecute can read element 0.
            if (selectedItems == null || selectedItems.Length <= 0 || selectedItems.Length > 1)
                return false;

            var renderPanelItem = selectedItems[0];
            if (renderPanelItem.RenderDestination is DataCountControl && (renderPanelItem.RenderDestination as DataCountControl).HasSelections())
                return true;
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            var contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, null);
            var selectedItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(application, contextManager);

            // Relies on CanExecute having confirmed exactly one selected item; the cast below
            // still returns early for any other destination type.
            var renderPanelItem = selectedItems[0];
            var dataPanel = renderPanelItem.RenderDestination as DataCountControl;
            if (dataPanel == null) return;

            // CanExecute required HasSelections, so there is an entry to remove.
            dataPanel.RemoveSelectedItem();
            
        }
    }
}
