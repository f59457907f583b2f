using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro
{
    /// <summary>
    /// Defines the search setup render extension for iOmniscient Adapters.
    /// </summary>
    class iOmniscientSearchSetupRenderExtension : GenericDataSearchSetupRenderExtension
    {
        /// <summary>
        /// Returns the possible action that can be performed given a particular set of inputs.
        /// </summary>
        /// <param name="existingItem">The item that is the drop destination.</param>
        /// <param name="newStreams">The streams that are being dropped.</param>
        /// <param name="destinationType">The type of the destination.</param>
        /// <returns></returns>
        protected override RenderPossibility[] OnGetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            // The iOmniscient add-on supports a search setup wizard for DataChannels.

            if ((newStreams.Count == 1) && (newStreams.DataChannels.Count == 1))
            {
                // The extension offers itself only for exactly one stream, which must be a data
                // channel of the type named iOmniscient. It returns null for everything else,
                // meaning it offers no action.
                if ((newStreams[0] as IDataChannel).ChannelType.Name == "iOmniscient")
                {
                    RenderPossibility rp = new RenderPossibility();
                    rp.RenderAction = RenderAction.Other;
                    rp.DestinationType = null;
                    rp.RenderProvider = this;
                    return new RenderPossibility[] { rp };
                }
            }

            return null;
        }

        /// <summary>
        /// Generate a search setup wizard for the specified source object.
        /// </summary>
        /// <param name="items">The items for which to generate the search setup wizard.</param>
        /// <returns></returns>
        protected override DataSearchSetupWizardBase GenerateSearchSetupWizard(RenderPanelItem[] items)
        {
            // The iOmniscient wizard is used for a single data-channel item. Any other selection
            // goes to the base wizard.
            if (((items.Length == 1) && (items[0].Streams.Count == 1)) &&
                (items[0].Streams[0] is IDataChannel))
            {
                return new iOmniscientSearchSetupWizard((items[0].Streams[0] as IDataChannel));
            }
            return base.GenerateSearchSetupWizard(items);
        }
    }

}
