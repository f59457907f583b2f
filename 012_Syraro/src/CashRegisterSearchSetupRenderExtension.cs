using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;

namespace Syraro
{
    /// <summary>
    /// Provides the ability to render an IDataChannel with a CashRegisterDataChannelType type channel type to the GroupBuilder.
    /// </summary>
    class CashRegisterSearchSetupRenderExtension : GenericDataSearchSetupRenderExtension
    {
        #region Methods (2)

        // Protected Methods (2) 

        /// <summary>
        /// Re-sets the render possibilities for the current output.
        /// </summary>
        /// <param name="existingItem">The item in the current output.</param>
        /// <param name="newStreams">The streams being rendered.</param>
        /// <param name="destinationType">The render extension's destination type.</param>
        /// <returns>
        /// An array of result RenderPossibility objects.
        /// </returns>
        protected override RenderPossibility[] OnGetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            // Unlike the base class, which accepts any channel except notifications, this override
            // accepts only the channel type name below and rejects everything else, including
            // other data channels.
            if (newStreams.Count == 1 && newStreams.DataChannels.Count == 1)
            {
                // Add support for the cash register
                if ((newStreams[0] as IDataChannel).ChannelType.Name == "TDDemoRegister")
                {
                    RenderPossibility item = new RenderPossibility();
                    item.RenderAction = RenderAction.Replace;
                    item.DestinationType = null;
                    item.RenderProvider = this;
                    return new RenderPossibility[] { item };
                }
            }

            return null;
        }

        /// <summary>
        /// Generates the search setup wizard.
        /// </summary>
        /// <param name="items">The render items.</param>
        /// <returns>
        /// The wizard.
        /// </returns>
        protected override DataSearchSetupWizardBase GenerateSearchSetupWizard(RenderPanelItem[] items)
        {
            if (items.Length == 1 && items[0].Streams.Count == 1 && items[0].Streams[0] is IDataChannel)
            {
                // Any single data channel gets the cash register wizard here, without checking the
                // channel type name; the type filter in OnGetRenderPossibilities is what keeps
                // other channels out.
                return new CashRegisterSearchSetupWizard(items[0].Streams[0] as IDataChannel);
            }
            else
            {
                return base.GenerateSearchSetupWizard(items);
            }
        }

        #endregion Methods
    }
}
