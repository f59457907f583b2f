using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro
{
    /// <summary>
    /// Offers the search setup for a single data channel of the waste-management adapter; its
    /// fields are searched through the generic data search setup.
    /// </summary>
    internal class WasteManagementSearchSetupRenderExtension : GenericDataSearchSetupRenderExtension
    {
        /// <summary>
        /// Offered only for exactly one new stream, which is a data channel whose channel type is
        /// named "WasteManagement". Any other set gives null, meaning nothing to offer.
        /// </summary>
        protected override RenderPossibility[] OnGetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            if (newStreams.Count == 1 && newStreams.DataChannels.Count == 1 &&
                (newStreams[0] as IDataChannel).ChannelType.Name == "WasteManagement")
            {
                // There is no destination type: the action is Other, with this extension as the
                // provider.
                RenderPossibility rp = new RenderPossibility() { RenderAction = RenderAction.Other, DestinationType = null, RenderProvider = this };
                return new RenderPossibility[] { rp };
            }

            return null;
        }

        protected override DataSearchSetupWizardBase GenerateSearchSetupWizard(RenderPanelItem[] items)
        {
            // The base builds the wizard, and only its name and description change. A null from
            // the base is passed on as is.
            DataSearchSetupWizardBase wizard = base.GenerateSearchSetupWizard(items);
            if (wizard != null)
            {
                wizard.Name = Properties.Resources.WasteManagementSearchSetup_Name;
                wizard.Description = Properties.Resources.WasteManagementSearchSetup_Description;
            }
            return wizard;
        }
    }
}
