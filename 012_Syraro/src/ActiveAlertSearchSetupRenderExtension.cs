/*
 * Offers an alert-specific search setup. It claims a drop only when that drop is a single data
 * channel whose channel type is named "ActivEye", and it builds an ActiveAlertSearchSetupWizard
 * for a panel item holding one data channel. Every other case goes to the generic base extension.
 */
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro
{
    internal class ActiveAlertSearchSetupRenderExtension : GenericDataSearchSetupRenderExtension
    {
        protected override RenderPossibility[] OnGetRenderPossibilities(RenderPanelItem existingItem, StreamCollection newStreams, string destinationType)
        {
            // The input qualifies only when it is exactly one stream and that stream is also the
            // one data channel; returning null means this extension offers nothing for it.
            if (newStreams.Count == 1 && newStreams.DataChannels.Count == 1)
            {
                IDataChannel dc = newStreams[0] as IDataChannel;
                if (dc.ChannelType.Name == "ActivEye")
                {
                    RenderPossibility rp = new RenderPossibility() { RenderAction = RenderAction.CreateRenderPanel, DestinationType = null, RenderProvider = this };
                    return new RenderPossibility[] { rp };
                }
            }
            return null;
        }

        protected override DataSearchSetupWizardBase GenerateSearchSetupWizard(RenderPanelItem[] items)
        {
            // Anything other than one item holding one data-channel stream falls through to the
            // base wizard.
            if (items.Length == 1)
            {
                RenderPanelItem rpitem = items[0];
                if (rpitem.Streams.Count == 1)
                {
                    IStream item = rpitem.Streams[0];
                    if (item is IDataChannel)
                    {
                        return new ActiveAlertSearchSetupWizard((item as IDataChannel));
                    }
                }
            }

            return base.GenerateSearchSetupWizard(items);
        }

    }
}
