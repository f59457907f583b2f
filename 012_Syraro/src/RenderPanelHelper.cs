using System;
using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;

namespace Syraro
{
    /// <summary>
    /// The static helper class used to derive a number of interesting things from 
    /// <see cref="RenderPanel"/> objects. 
    /// </summary>
    internal static class RenderPanelHelper
    {

        /// <summary>
        /// Used to set the Local OSD settings on an IRenderPanel and its streams
        /// </summary>
        public static void LoadOSDSettings(IRenderPanel panel)
        {
            // A null panel or item is ignored, so callers need not check.
            if (panel == null)
                return;

            foreach(RenderPanelItem i in panel.Items)
                LoadOSDSettings(i);
        }
        /// <summary>
        /// Used to set the Local OSD settings on a RenderPanelItem
        /// </summary>
        public static void LoadOSDSettings(RenderPanelItem item)
        {
            if (item == null)
                return;

            // The cached settings lookup always uses the item's first stream, for every render
            // info of the item.
            foreach (StreamRenderInfo sri in item.StreamRenderInfos)
            {
                // Get our OSD controller
                IVideoOverlay ovl = sri.VideoOverlay;
                if (ovl != null)
                {
                    // get the local settings
                    VideoOSDSettings settings = null;
                    try
                    {
                        // An item with no streams throws here; the catch below clears the
                        // settings, so the time defaults are applied instead.
                        IStream stream = item.Streams[0];
                        // If stream is a seekable - set it to its parent
                        if(stream is ISeekableCamera || stream is ISeekableSource)
                        {
                            // Playback streams are looked up under their live parent, so they
                            // share the live camera's cached settings.
                            if(stream.Parent != null)
                                stream = stream.Parent;
                        }

                        // Any failure, from the lookup or from applying the settings, leaves
                        // settings null and falls through to the defaults below.
                        settings = LocalCache.Instance.OSDSettings[stream];
                        if (settings != null)
                        {
                            // dry run with initialized values
                            ovl.SetOSDSettings(settings);
                        }
                    }
                    catch { settings = null; }

                    // Runs only when no cached settings were applied. All date and analog flags
                    // are cleared first, then exactly one pair is set for the selected time
                    // format, so the panel never shows two time displays at once.
                    try
                    {
                        //ENGAGE HACK MODE - Overrite server-specified enable 
                        if (settings == null)
                        {
                            // Other overlay flags are preserved; only the six time-related bits
                            // are touched.
                            ovl.EnabledItems &= ~VideoOverlayItems.DateTime;
                            ovl.EnabledItems &= ~VideoOverlayItems.ClientDateTime;
                            ovl.EnabledItems &= ~VideoOverlayItems.BothDateTime;
                            ovl.EnabledItems &= ~VideoOverlayItems.Analogs;
                            ovl.EnabledItems &= ~VideoOverlayItems.ClientAnalogs;
                            ovl.EnabledItems &= ~VideoOverlayItems.BothAnalogs;

                            // The flag names do not line up with the format names: Client selects
                            // the DateTime/Analogs pair and Source selects the Client* pair. Keep
                            // the mapping as written.
                            if (ApplicationTimeFormat.SelectedTimeFormat == ClientTimeFormat.Client)
                            {
                                ovl.EnabledItems |= VideoOverlayItems.DateTime;   //Turn local time on
                                ovl.EnabledItems |= VideoOverlayItems.Analogs; //Turn local time on
                            }

                            if (ApplicationTimeFormat.SelectedTimeFormat == ClientTimeFormat.Source)
                            {
                                ovl.EnabledItems |= VideoOverlayItems.ClientDateTime;  //Turn client time on
                                ovl.EnabledItems |= VideoOverlayItems.ClientAnalogs;  //Turn client time on
                            }

                            if (ApplicationTimeFormat.SelectedTimeFormat == ClientTimeFormat.Both)
                            {
                                ovl.EnabledItems |= VideoOverlayItems.BothDateTime;  //Turn both times on
                                ovl.EnabledItems |= VideoOverlayItems.BothAnalogs;  //Turn both times on
                            }
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Generate a fresh basic RenderPanel suitable for live alarm monitoring.
        /// </summary>
        ///
        /// <returns>An instance of a basic live RenderPanel.</returns>
        public static RenderPanel GenerateBasicLiveAlarmRenderPanel()
        {
            // The panel names, extension sets and layouts differ per panel kind. Each call builds
            // a new panel with its own new extension instances.
            RenderPanel panel = new RenderPanel();

            // The disabled item extension
            panel.RegisterRenderExtension(new EmptyItemRenderExtension());
            panel.RegisterRenderExtension(new VideoRenderExtension());
            panel.RegisterRenderExtension(new AudioRenderExtension());
            panel.RegisterRenderExtension(new DataCountRenderExtension());
            panel.RegisterRenderExtension(new DataListBoxRenderExtension());
            panel.RegisterRenderExtension(new ActiveAlertNotificationsRenderExtention());
            panel.RegisterRenderExtension(new RecorderNotificationsRenderExtention());
            panel.RegisterRenderExtension(new RssItemRenderExtension());
            panel.RegisterRenderExtension(new WasteManagementRenderExtension());
            // Unlike the search alarm panel, this live panel also registers count, waste
            // management, iOmniscient and image extensions.
            panel.RegisterRenderExtension(new iOmniscientRenderExtension());
            panel.RegisterRenderExtension(new DataShowImageRenderExtension());
            panel.RegisterRenderExtension(new eIDCShowImageRenderExtension());

            // set the unique name
            panel.Name = UniqueName;
            
            // set the render group to a 1x1
            panel.RenderGroup = new RenderGroup(LayoutFormat._1x1);

            // done
            return panel;
        }

        /// <summary>
        /// Generate a RenderPanel that is adequate for basic analog monitoring of devices.
        /// </summary>
        /// <returns>A render panel ready for analog rendering.</returns>
        public static RenderPanel GenerateSemiBasicAnalogRenderPanel()
        {
            RenderPanel panel = new RenderPanel();

            // register the type extensions we want in our RenderPanel
            panel.RegisterRenderExtension(new VideoRenderExtension());
            // Analog panels allow only video and draggable empty cells, and start as a 2x2.
            panel.RegisterRenderExtension(new DraggableEmptyItemRenderExtension());
            panel.RegisterDragDropExtension(new AnalogDragDropExtension());

            // set the unique name
            panel.Name = UniqueName;

            // create a group builder group
            panel.RenderGroup = new RenderGroup(LayoutFormat._2x2);

            // done
            return panel;
        }

        /// <summary>
        /// Generate a fresh basic RenderPanel suitable for search ressult alarm monitoring.
        /// </summary>
        /// <returns>An instance of a basic search RenderPanel.</returns>
        public static RenderPanel GenerateBasicSearchAlarmRenderPanel()
        {
            RenderPanel panel = new RenderPanel();

            // The disabled item extension
            panel.RegisterRenderExtension(new EmptyItemRenderExtension());
            panel.RegisterRenderExtension(new VideoRenderExtension());
            panel.RegisterRenderExtension(new AudioRenderExtension());
            panel.RegisterRenderExtension(new DataListBoxRenderExtension());
            panel.RegisterRenderExtension(new ActiveAlertNotificationsRenderExtention());
            panel.RegisterRenderExtension(new RecorderNotificationsRenderExtention());
            panel.RegisterRenderExtension(new RssItemRenderExtension());
            // Search alarm panels accept search-playback drops, and have no system or tour drop
            // handling.
            panel.RegisterDragDropExtension(new SearchPlaybackDragDropExtension());

            // set the unique name
            panel.Name = UniqueName;

            // set the render group to a 1x1
            panel.RenderGroup = new RenderGroup(LayoutFormat._1x1);

            // done
            return panel;
        }

        /// <summary>
        /// Generate a fresh basic RenderPanel suitable for live monitoring.
        /// </summary>
        /// <returns>An instance of a basic live RenderPanel.</returns>
        public static RenderPanel GenerateBasicLiveRenderPanel()
        {
            RenderPanel panel = new RenderPanel();
            
            // The disabled item extension
            panel.RegisterRenderExtension(new DraggableEmptyItemRenderExtension());
            panel.RegisterRenderExtension(new VideoRenderExtension());
            panel.RegisterRenderExtension(new AudioRenderExtension());
            panel.RegisterRenderExtension(new DataCountRenderExtension());
            panel.RegisterRenderExtension(new DataListBoxRenderExtension());
            panel.RegisterRenderExtension(new ActiveAlertNotificationsRenderExtention());
            panel.RegisterRenderExtension(new RecorderNotificationsRenderExtention());
            panel.RegisterRenderExtension(new RssItemRenderExtension());
            panel.RegisterRenderExtension(new WasteManagementRenderExtension());
            panel.RegisterRenderExtension(new iOmniscientRenderExtension());
            panel.RegisterRenderExtension(new DataShowImageRenderExtension());
            panel.RegisterRenderExtension(new eIDCShowImageRenderExtension());
            // Live panels accept systems and tours dropped onto them.
            panel.RegisterDragDropExtension(new SystemDragDropExtension());
            panel.RegisterDragDropExtension(new TourDragDropExtension());

            // set the unique name
            panel.Name = UniqueName;

            // set the render group to a 2x2
            if (LocalCache.Instance.Configurations.BWRemoteMode && !LocalCache.Instance.Configurations.BWRestrictCameras)
            {
                // In remote mode without camera restriction, the first allowed size wins, from
                // smallest to largest. When no size is allowed, the layout falls back to 1x1;
                // every other mode uses 2x2.
                if (LocalCache.Instance.Configurations.BWAllow1Camera)
                    panel.RenderGroup = new RenderGroup(LayoutFormat._1x1);
                else if (LocalCache.Instance.Configurations.BWAllow4Cameras)
                    panel.RenderGroup = new RenderGroup(LayoutFormat._2x2);
                else if (LocalCache.Instance.Configurations.BWAllow9Cameras)
                    panel.RenderGroup = new RenderGroup(LayoutFormat._3x3);
                else
                    panel.RenderGroup = new RenderGroup(LayoutFormat._1x1);
            }
            else
                panel.RenderGroup = new RenderGroup(LayoutFormat._2x2);

            // done
            return panel;
        }

        /// <summary>
        /// Generate a fresh basic RenderPanel suitable for search playback monitoring.
        /// </summary>
        /// <returns>An instance of a basic live RenderPanel.</returns>
        public static RenderPanel GenerateBasicSearchPlaybackRenderPanel(RenderGroup inputRenderGroup)
        {
            RenderPanel panel = new RenderPanel();

            // The disabled item extension
            panel.RegisterRenderExtension(new VideoRenderExtension());
            panel.RegisterRenderExtension(new AudioRenderExtension());
            panel.RegisterRenderExtension(new DataListBoxRenderExtension());
            panel.RegisterRenderExtension(new ActiveAlertNotificationsRenderExtention());
            panel.RegisterRenderExtension(new RecorderNotificationsRenderExtention());
            panel.RegisterRenderExtension(new RssItemRenderExtension());
            panel.RegisterRenderExtension(new DraggableEmptyItemRenderExtension());

            // try to pass our search results back in if we can.
            if (inputRenderGroup != null)
            {
                // Registered only with a group to report against. The copy below is still made
                // from inputRenderGroup even when it is null.
                panel.RegisterRenderExtension(new SearchNoResultsRenderExtension(inputRenderGroup));
            }
        
            panel.RegisterDragDropExtension(new SearchPlaybackDragDropExtension());

            // set the unique name
            panel.Name = UniqueName;

            // set the render group to the input rendergroup
            panel.RenderGroup = new RenderGroup(inputRenderGroup);

            // done
            return panel;
        }

        /// <summary>
        /// Generate a RenderPanel that resembles a basic group builder template.
        /// </summary>
        /// <returns>A basic group builder render panel.</returns>
        public static RenderPanel GenerateBasicGroupBuilderRenderPanel()
        {
            RenderPanel panel = new RenderPanel();

            // register render extensions
            panel.RegisterRenderExtension(new DraggableEmptyItemRenderExtension());
            // Counts are not supported in the basic group builder.
            panel.RegisterRenderExtension(GenerateBasicGroupBuildRenderExtension(false));
            
            // drag/drop support
            panel.RegisterDragDropExtension(new SystemDragDropExtension());
            panel.RegisterDragDropExtension(new DxSearchDragDropExtension());

            // set the name
            panel.Name = UniqueName;

            // create a group builder group
            panel.RenderGroup = new RenderGroup(LayoutFormat._2x2);

            // done
            return panel;
        }

        /// <summary>
        /// Generate a GroupBuilder render extension that supports rss feeds, alerts, and other notification types as well as
        /// datalistbox, video and audio.
        /// </summary>
        /// <returns>A basic group builder extension.</returns>
        public static GroupBuilderRenderExtension GenerateBasicGroupBuildRenderExtension(bool supportCounts)
        {
            // Extensions are added in this order; count support is optional and sits before audio
            // and video.
            GroupBuilderRenderExtension grp = new GroupBuilderRenderExtension();

            // support rss and data in the group builder
            grp.RenderExtensions.Add(new RssItemRenderExtension());
            grp.RenderExtensions.Add(new RecorderNotificationsRenderExtention());
            grp.RenderExtensions.Add(new ActiveAlertNotificationsRenderExtention());
            grp.RenderExtensions.Add(new DataListBoxRenderExtension());
            if (supportCounts)
            {
                grp.RenderExtensions.Add(new DataCountRenderExtension());
            }

            // and audio and video support
            grp.RenderExtensions.Add(new AudioRenderExtension());
            grp.RenderExtensions.Add(new VideoRenderExtension());

            // done
            return grp;
        }

        /// <summary>
        /// Utility static method to generate a unique name
        /// </summary>
        private static string UniqueName { get { return string.Format("RenderPanel_{0}", DateTime.UtcNow.Ticks); } }
    }
}
