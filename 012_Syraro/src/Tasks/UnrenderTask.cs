using System.Collections.Generic;
using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Clears the selected cells of a view: each selected cell that shows something is taken out
    /// of its panel's group, and the panel is given the group without it. The keyboards' camera
    /// key 0 runs this on the selected cell.
    /// </summary>
    class UnrenderTask : ApplicationTaskBase
    {
        public UnrenderTask()
        {
            Name = Resources.Unrender_Name;
            Category = Resources.Category_TabItem;
            Description = Resources.Unrender_Description;
            Image = App.CreateImageSource("Unrender_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            return GetFilledItems(application, specificContext).Any();
        }

        protected override void OnExecute(IntegralApplication application)
        {
            // Cells are grouped by panel so each panel gets one new group.
            foreach (IGrouping<IRenderPanel, RenderPanelItem> cells in GetFilledItems(application, null).GroupBy(item => item.Owner).ToList())
            {
                IRenderPanel panel = cells.Key;
                RenderGroup group = new RenderGroup(panel.RenderGroup.Layout, panel.RenderGroup.Items) { Name = panel.RenderGroup.Name };
                foreach (RenderPanelItem cell in cells)
                    group.Items.Remove(cell.DestinationIndex);
                panel.RenderGroup = group;
            }
        }

        /// <summary>
        /// The selected cells of the output that belong to a panel and show at least one stream.
        /// </summary>
        private static IEnumerable<RenderPanelItem> GetFilledItems(IntegralApplication application, IContextManager specificContext)
        {
            IContextManager output = GetContextManager(CONTEXT_OUTPUT, application ?? App.IntegralApplication, specificContext);
            if (output == null)
                return new RenderPanelItem[0];
            return GetSelectedItems<RenderPanelItem>(output)
                .Where(item => item.Owner != null && item.Owner.RenderGroup != null && item.Streams != null && item.Streams.Count > 0)
                .ToList();
        }
    }
}
