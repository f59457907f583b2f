/*
 * Static helpers that decide whether the single selected render panel item shows a Grandeye camera
 * and fetch that item's Grandeye settings interface. Both detection methods return false for zero
 * or several selected items. `IsGrandeyeStream` asks the item's first stream player.
 * `IsGrandeyeStreamAlternate` checks the render info flags instead.
 */
using DSGraphSupport;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using System;
using System.Linq;

// References
using GEsetting = ObraNia.Sources.UI.Controls.GrandeyeSettingEditor.GEsettings;
namespace Syraro.Tasks
{
    public class GrandeyeTaskHelper
    {
        #region Public Static Methods

        /// <summary>
        /// Returns false for any selection other than exactly one item with streams, and for any
        /// exception raised along the way.
        /// </summary>
        public static bool IsGrandeyeStream(IContextManager mgr)
        {
            bool isGrandeye = false;
            try
            {
                // Only allowed for live streaming for now, so we will need to hook into the managed player to determine if it is a grandeye stream.

                // There will be only 1 RenderPanelItem selected
                RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedItems<RenderPanelItem>(mgr).Where(item => item.Streams.Count > 0).ToArray();

                // Don't show Grandeye options on multiple selection
                if (items.Length == 1)
                {
                    // The result is set once per video stream, and the last video stream decides
                    // it. Each pass reads the player from the first render info, not from the
                    // stream being iterated.
                    foreach (IStream stream in items[0].Streams)
                    {
                        if (stream.Type == StreamType.Video)
                        {
                            RenderPanelItem item = items[0];
                            StreamRenderInfoCollection streams = item.StreamRenderInfos;
                            StreamRenderInfo sRInfo = streams[0] as StreamRenderInfo;
                            StreamPlayer sPlayer = sRInfo.Player as StreamPlayer;
                            if (sPlayer !=  null)
                            {
                                IStreamVideoFormat streamVidFormat = sPlayer.StreamVideoFormat;
                                // The player's own support flag becomes the result; a player that
                                // is not a `StreamPlayer` gives false.
                                bool playerSupportsGE = sPlayer.CorePlayerSupportsGE();
                                var dummy = sPlayer.GetCorePlayerGE();
                                isGrandeye = playerSupportsGE;
                            } 
                            else
                                isGrandeye = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                isGrandeye = false;
            }

            return isGrandeye;
        }
        
        /// <summary>
        /// Returns true as soon as any render info of the single selected item is flagged as a
        /// Grandeye camera.
        /// </summary>
        public static bool IsGrandeyeStreamAlternate(IContextManager mgr)
        {

            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr, true);
            if (items.Length == 1)
            {
                RenderPanelItem item = items[0];

                // GrandEye function not support for multiple selected.
                foreach (IStreamRenderInfo srInfo in item.StreamRenderInfos)
                {
                    if (srInfo.IsGrandeyeCamera)
                    {
                        return true;  // enable Grandeye settting task !
                    }
                }
            }
            return false;  
        }
        /// <summary>
        /// Returns null unless exactly one item is selected and its first render info has a
        /// `StreamPlayer`.
        /// </summary>
        public static IIntegralGrandeyeSettings GetGrandeyeSettingsInterface(IContextManager mgr, ref int streamNumber)
        {
            IIntegralGrandeyeSettings grandeyeSetttings = null;
            int sNumber = -1;

	        RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr, true);
	        if( items.Length == 1 )
	        {
		        RenderPanelItem item = items[0];
		        StreamRenderInfoCollection streams = item.StreamRenderInfos;
		        StreamRenderInfo sRInfo = streams[ 0 ] as StreamRenderInfo;
                StreamPlayer sPlayer = sRInfo.Player as StreamPlayer;

                if (sPlayer != null)
                {
                    grandeyeSetttings = sPlayer.GetGrandeyeSettingsInterface();
                    sNumber = sRInfo.StreamNumber;
                    // `streamNumber` is written only on success, so callers keep their own value
                    // when null is returned.
                    streamNumber = sNumber;  // Record the stream number Alarm search
                }
            }
                return grandeyeSetttings;
        }

       /// <summary>
       /// Same lookup as the overload above for a given render info, without a stream number;
       /// returns null when the player is not a `StreamPlayer`.
       /// </summary>
       public static IIntegralGrandeyeSettings GetGrandeyeSettingsInterface(StreamRenderInfo srInfo)
        {
            IIntegralGrandeyeSettings grandeyeSetttings = null;
            StreamPlayer sPlayer = srInfo.Player as StreamPlayer;
            if (sPlayer != null)
            {
                grandeyeSetttings = sPlayer.GetGrandeyeSettingsInterface();
            }
            return grandeyeSetttings;
        }

        #endregion
    }
}
