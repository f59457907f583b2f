/*
 * Shows and applies the Dragonfly camera settings for the single selected render panel item.
 * DragonflyTaskHelper checks whether that item carries a Dragonfly camera stream and gets the
 * settings interface from the first stream's player. In CanExecute, the task enables itself for
 * such a selection and also pushes values from LocalCache.Instance.DragonflySettings to the player
 * when they differ. In OnExecute, it fills DragonflySettingsDialog from the player and the cache,
 * and on OK writes changed values to the player and saves them back to the cache. Both methods
 * read and write the same 15-slot argument list of GetDragonflyCurrentSettings and
 * SetDragonflyCurrentSettings, binding the slots to different local names.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using DSGraphSupport;

namespace Syraro.Tasks
{
   /// <summary>
   /// Static checks and lookups that work on whatever render panel items are selected in a given
   /// context.
   /// </summary>
   public class DragonflyTaskHelper
    {
        /// <summary>
        /// Returns true only when exactly one selected item has streams and that item's first
        /// player reports Dragonfly support; any exception gives false.
        /// </summary>
        public static bool IsDragonflyStream(IContextManager mgr)
        {
            bool retval = false;
            try
            {
                // Items with no streams are dropped first, so an empty panel does not count toward
                // the single-selection test.
                RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedItems<RenderPanelItem>(mgr).Where((item) => item.Streams.Count > 0).ToArray();
                if (items.Length == 1)
                {
                    foreach (IStream stream in items[0].Streams)
                    {
                        // Each video stream checks the same player, the one on the item's first
                        // StreamRenderInfo, so one or many video streams give the same answer;
                        // with no video stream the result stays false.
                        if (stream.Type == StreamType.Video)
                        {
                            RenderPanelItem panelItem = items[0];
                            StreamRenderInfoCollection collection = panelItem.StreamRenderInfos;
                            StreamRenderInfo srInfo = collection[0] as StreamRenderInfo;
                            StreamPlayer player = srInfo.Player as StreamPlayer;
                            if (player != null)
                            {
                                ObraNia.Sources.IStreamVideoFormat streamVideoFormat = player.StreamVideoFormat;
                                bool hasDragonfly = player.CorePlayerSupportsDragonfly();
                                object retObj = player.GetCorePlayerDragonfly();
                                retval = hasDragonfly;
                            }
                            else
                            {
                                retval = false;
                            }
                        }
                    }
                }
            }
            catch (Exception )
            {
                // Any failure while probing the item or its player is treated as no Dragonfly
                // stream.
                retval = false;
            }

            return retval;
        }
        /// <summary>
        /// Returns true when exactly one item is selected and any of its StreamRenderInfos reports
        /// a Dragonfly camera. It has no exception handling, and CanExecute relies on its own catch
        /// for that.
        /// </summary>
        public static bool IsDragonflyStreamAlternate(IContextManager mgr)
        {
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr, true);
            if (items.Length == 1)
            {
                foreach (IStreamRenderInfo srInfo in items[0].StreamRenderInfos)
                {
                    if(srInfo.IsDragonflyCamera)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the settings interface of the single selected item's first StreamRenderInfo
        /// player, or null when the selection is not exactly one item or the player is not a
        /// StreamPlayer. streamNumber is written only when a StreamPlayer is found; otherwise the
        /// caller's value stays.
        /// </summary>
        public static IIntegralDragonflySettings GetDragonflySettingsInterface(IContextManager mgr, ref int streamNumber)
        {
            IIntegralDragonflySettings dfSettings = null;
            int num = -1;
            RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr, true);
            if (items.Length == 1)
            {
                RenderPanelItem item = items[0];
                var c = item.StreamRenderInfos;
                StreamRenderInfo info = c[0] as StreamRenderInfo;
                StreamPlayer currentPlayer = info.Player as StreamPlayer;
                if (currentPlayer != null)
                {
                    dfSettings = currentPlayer.GetDragonflySettingsInterface();
                    num = info.StreamNumber;
                    streamNumber = num;
                }
            }
            return dfSettings;
        }

        /// <summary>
        /// Same lookup for a given render info. It returns null when the player is not a
        /// StreamPlayer, and a null srInfo throws.
        /// </summary>
        public static IIntegralDragonflySettings GetDragonflySettingsInterface(StreamRenderInfo srInfo)
        {
            IIntegralDragonflySettings dfSettings = null;
            StreamPlayer currentPlayer = srInfo.Player as StreamPlayer;
            if (currentPlayer != null)
            {
                dfSettings = currentPlayer.GetDragonflySettingsInterface();
            }
            return dfSettings;
        }


       
    }

   
   /// <summary>
   /// Task that opens the Dragonfly settings dialog for the selected output stream.
   /// </summary>
   public class DragonflySettingsTask : ApplicationTaskBase
    {
        #region Constructor

        public DragonflySettingsTask()
        {
            Name = Properties.Resources.DragonflySettingsTask_TaskName;
            Category = Properties.Resources.Category_TabItem;
            Description = Properties.Resources.DragonflySettingsTask_TaskDescription;
            Image = App.CreateImageSource("DragonflySettingsTask.png");
        }

        #endregion

        #region TaskBase Members

        /// <summary>
        /// Determines whether the task can execute. Overrides <see cref="ObraNia.UI.TaskBase.CanExecute(IntegralApplication, IContextManager)"/>.
        /// </summary>
        /// <param name="application">The <see cref="IntegralApplication"/> current application instance or null. If null the current application instance is used.</param>
        /// <param name="specificContext">The specific context where task is triggered from or null. If null context is determined for (CONTEXT_OUTPUT).</param>
        /// <returns>True if the task can execute, otherwise false.</returns>
        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Beyond deciding whether the task is enabled, this method can change the player,
            // because it writes differing cached settings to it.
            try
            {
                // The check uses the global application instance, while the context lookup below
                // still uses the application argument.
                IntegralApplication app = App.IntegralApplication;
                if (app == null)
                {
                    return false;
                }
                
                // Get target context
                IContextManager mgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
                if (mgr == null)
                {
                    return false;
                }
                // The task is enabled whenever a Dragonfly camera is selected, even if the sync
                // below fails, because the inner catch swallows errors and still reaches return
                // true.
                if (DragonflyTaskHelper.IsDragonflyStreamAlternate(mgr))
                {
                    try
                    {
                        int num = 0;
                        IIntegralDragonflySettings dfSettings = DragonflyTaskHelper.GetDragonflySettingsInterface(mgr, ref num);
                        if(dfSettings != null)
                        {
                            int vType = 0;
                            int lim = 0;
                            int rendOp = 0;
                            int rendTog = 0;
                            int neZoom = 0;
                            int neThresh = 0;
                            int weThresh = 0;
                            int show_name = 0;
                            int show_date = 0;
                            int show_time = 0;
                            int show_ms = 0;
                            int font_size = 0;
                            int fontSelect = 0;
                            string font_name = null;
                            // The order of out arguments follows this interface's parameter list
                            // and is not the same order used in OnExecute below; keep each call
                            // matched to its own local names.
                            dfSettings.GetDragonflyCurrentSettings(num, out vType, out lim, out rendTog, out rendOp, out neZoom, out neThresh, out weThresh, out show_name, out show_date, out show_time, out show_ms, out font_size, out fontSelect, out font_name);
                            // The view type is taken from the player, so the cached ViewType is
                            // never pushed here.
                            int tvType = vType;
                            // weThresh holds the seventh slot, which OnExecute reads and writes as
                            // RenderingOptimization; copying the player's value means that slot
                            // never causes a write here.
                            int tweThresh = weThresh;
                            int tlim;
                            int tneThresh;
                            int trendOp;
                            int trendTog;
                            int tneZoom;
                            int tshow_name;
                            int tshow_date;
                            int tshow_time;
                            int tshow_ms;
                            int tfont_size;
                            int tfontSelect;
                            string  tfont_name = font_name;
                            tlim = LocalCache.Instance.DragonflySettings.PtzLimit;
                            // Cached booleans become 1 or 0. Here the third slot, rendTog, takes
                            // ToggleViewOnDoubleClick and the fourth slot, rendOp, takes
                            // ToggleViewOnZoom.
                            if (LocalCache.Instance.DragonflySettings.ToggleViewOnDoubleClick) trendTog = 1; else trendTog = 0;
                            if (LocalCache.Instance.DragonflySettings.ToggleViewOnZoom) trendOp = 1; else trendOp = 0;
                            tneZoom = LocalCache.Instance.DragonflySettings.ZoomInThreshold;
                            tneThresh = LocalCache.Instance.DragonflySettings.ZoomOutThreshold;
                            if (LocalCache.Instance.DragonflySettings.ShowNameOverlay) tshow_name = 1; else tshow_name = 0;
                            if (LocalCache.Instance.DragonflySettings.ShowDateOverlay) tshow_date = 1; else tshow_date = 0;
                            if (LocalCache.Instance.DragonflySettings.ShowTimeOverlay) tshow_time = 1; else tshow_time = 0;
                            if (LocalCache.Instance.DragonflySettings.ShowMilliseconds) tshow_ms = 1; else tshow_ms = 0;
                            tfontSelect = LocalCache.Instance.DragonflySettings.OverlayFontSelection;
                            tfont_size = LocalCache.Instance.DragonflySettings.OverlayFontSize;
                            // A null cached font name falls back to the player's own name, so
                            // nothing is sent in place of a name.
                            tfont_name = LocalCache.Instance.DragonflySettings.OverlayFontName ?? font_name;

                            // The font name is not compared, so a cache that differs only in font
                            // name does not cause a write. For example, a cached ToggleViewOnZoom
                            // of true gives trendOp 1; if the player reported 0 in that slot, Set
                            // is called.
                            if (tvType != vType || tlim != lim || trendTog != rendTog || trendOp != rendOp || tneZoom != neZoom||
                                tneThresh != neThresh || tweThresh != weThresh || tshow_name != show_name || tshow_date != show_date||
                                tshow_time != show_time || tshow_ms != show_ms || tfont_size != font_size || tfontSelect != fontSelect)
                            {
                                // The arguments follow the same slot order as the Get call above,
                                // so each value returns to the slot it was read from.
                                dfSettings.SetDragonflyCurrentSettings(num, tvType, tlim, trendTog, trendOp, tneZoom, tneThresh, tweThresh,
                                                                        tshow_name, tshow_date, tshow_time, tshow_ms,tfont_size, tfontSelect, tfont_name);
                            }
                        }
                        
                    }
                    catch (Exception)
                    {
                    }
                   return true;
                }
                return false;
            }
            catch
            {
                // Any failure while finding the context or checking the selection leaves the task
                // disabled.
                return false;
            }
        }

        /// <summary>
        /// Executes the task. Overrides <see cref="Task.OnExecute"/>.
        /// </summary>
        /// <param name="application">The <see cref="IntegralApplication"/> current application instance. Cannot be null.</param>
        protected override void OnExecute(IntegralApplication application)
        {
            // Sanity.
            if (application == null)
                return;
            
            // Get target context
            IContextManager mgr = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, null);
            // Without an output context there is nothing to act on, so the task ends quietly.
            if (mgr == null)
                return;
            Window wind = null;
            IOutputManager outputMgr = ApplicationTaskHelpers.GetOutputManager(application, null);
            OutputContentControl hostControl;
            // A missing output manager ends the task. A missing host control only leaves wind
            // null, and then the dialog is shown without an owner.
            if (outputMgr != null)
            {
                // The search walks up the logical tree from the selected output to its enclosing
                // OutputContentControl.
                hostControl = GetHostControl(outputMgr.SelectedOutput as DependencyObject);
                if (hostControl != null)
                {
                    // wind stays null when the docking host is not a Window.
                    wind = hostControl.DockingHost as Window;
                }
            }
            else
                return;

            IIntegralDragonflySettings dfSettings = null;
            int num = -1;
             // This repeats the helper lookup inline: exactly one item, with its first
             // StreamRenderInfo and player. With zero or several items selected, nothing happens.
             RenderPanelItem[] items = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, mgr, true);
            if (items.Length == 1)
            {
                RenderPanelItem item = items[0];
                var c = item.StreamRenderInfos;
                StreamRenderInfo info = c[0] as StreamRenderInfo;
                StreamPlayer currentPlayer = info.Player as StreamPlayer;
                if (currentPlayer != null)
                {
                    dfSettings = currentPlayer.GetDragonflySettingsInterface();
                    num = info.StreamNumber;
                }
                else
                    return;
                // The player may have no settings interface, and then no dialog is shown.
                if (dfSettings == null)
                    return;

                // The using block disposes the dialog, so every property read must happen inside
                // it.
                using (DragonflySettingsDialog dialog = new DragonflySettingsDialog())
                {
                    int vType = 0;
                    int lim = 0;
                    int rendTog = 0;
                    int rendOp = 0;
                    int neZoom = 0;
                    int weThresh = 0;
                    int zoomTog = 0;
                    int show_name = 0;
                    int show_date = 0;
                    int show_time = 0;
                    int show_ms = 0;
                    int font_size = 0;
                    int fontSelect = 0;
                    string font_name = null;
                    // The fourth and seventh out arguments here go to zoomTog and rendOp; the
                    // comparison and Set call below depend on this mapping.
                    dfSettings.GetDragonflyCurrentSettings(num, out vType, out lim, out rendTog, out zoomTog, out neZoom, out weThresh, out rendOp, out show_name, out show_date, out show_time, out show_ms, out font_size, out fontSelect, out font_name);
                    // A player value of 2 is shown as 0. The later comparison uses this changed
                    // rendOp, so if the user leaves it at 0, this field alone does not cause a
                    // write.
                    if (rendOp == 2)
                        rendOp = 0;
                    // Only ViewType and RenderingOptimization come from the player; the other
                    // fields are filled from the local cache.
                    dialog.ViewType = vType;
                    dialog.RenderingOptimization = rendOp;
                    dialog.PtzLimit = LocalCache.Instance.DragonflySettings.PtzLimit;
                    if (LocalCache.Instance.DragonflySettings.ToggleViewOnDoubleClick) dialog.ToggleViewOnDoubleClick = 1; else dialog.ToggleViewOnDoubleClick = 0;
                    if (LocalCache.Instance.DragonflySettings.ToggleViewOnZoom) dialog.ToggleViewOnZoom = 1; else dialog.ToggleViewOnZoom = 0;
                    dialog.ZoomInThreshold = LocalCache.Instance.DragonflySettings.ZoomInThreshold;
                    dialog.ZoomOutThreshold = LocalCache.Instance.DragonflySettings.ZoomOutThreshold;
                    if (LocalCache.Instance.DragonflySettings.ShowNameOverlay) dialog.ShowNameOverlay = 1; else dialog.ShowNameOverlay = 0;
                    if (LocalCache.Instance.DragonflySettings.ShowDateOverlay) dialog.ShowDateOverlay = 1; else dialog.ShowDateOverlay = 0;
                    if (LocalCache.Instance.DragonflySettings.ShowTimeOverlay) dialog.ShowTimeOverlay = 1; else dialog.ShowTimeOverlay = 0;
                    if (LocalCache.Instance.DragonflySettings.ShowMilliseconds) dialog.ShowMilliseconds = 1; else dialog.ShowMilliseconds = 0;
                    dialog.OverlayFontSelection = LocalCache.Instance.DragonflySettings.OverlayFontSelection;
                    dialog.OverlayFontSize = LocalCache.Instance.DragonflySettings.OverlayFontSize;
                    dialog.OverlayFontName = LocalCache.Instance.DragonflySettings.OverlayFontName ?? font_name;

                    if (wind != null)
                    {
                        // The owner loses Topmost while the modal dialog is open, so the dialog
                        // can come in front of it. Afterwards it is set to true whatever its value
                        // was before.
                        wind.Topmost = false;
                    }
                    string result = DialogCommands.Cancel.Name;
                    // The default Cancel name is replaced by the name of the command that closed
                    // the dialog.
                    result = dialog.ShowDialog(wind, System.Windows.WindowStartupLocation.CenterOwner);
                    if (wind != null)
                    {
                        wind.Topmost = true;
                    }
                    // Only OK applies changes; Cancel or closing the window leaves the player and
                    // cache untouched.
                    if (result == DialogCommands.Ok.Name)
                    {
                        // Dialog values are compared with what the player reported, not with the
                        // cache. The font name is not compared, so changing only the font name
                        // writes nothing.
                        if (dialog.ViewType != vType || dialog.PtzLimit != lim || dialog.ToggleViewOnDoubleClick != rendTog || dialog.ToggleViewOnZoom != zoomTog ||
                            dialog.ZoomInThreshold != neZoom || dialog.ZoomOutThreshold != weThresh || dialog.RenderingOptimization != rendOp || dialog.ShowNameOverlay!= show_name ||
                            dialog.ShowDateOverlay != show_date || dialog.ShowTimeOverlay != show_time || dialog.ShowMilliseconds != show_ms || dialog.OverlayFontSize != font_size || dialog.OverlayFontSelection != fontSelect )
                        {
                            // The fourth slot gets ToggleViewOnZoom and the seventh
                            // RenderingOptimization, which matches how the Get call above bound
                            // zoomTog and rendOp.
                            dfSettings.SetDragonflyCurrentSettings(num, dialog.ViewType, dialog.PtzLimit, dialog.ToggleViewOnDoubleClick, dialog.ToggleViewOnZoom,
                                                                            dialog.ZoomInThreshold, dialog.ZoomOutThreshold, dialog.RenderingOptimization, dialog.ShowNameOverlay,
                                                                            dialog.ShowDateOverlay, dialog.ShowTimeOverlay, dialog.ShowMilliseconds, dialog.OverlayFontSize, dialog.OverlayFontSelection, dialog.OverlayFontName);
                            // The cache is updated only after the player write, and the 0/1 flags
                            // become booleans by testing for 1.
                            LocalCache.Instance.DragonflySettings.ViewType = dialog.ViewType;
                            LocalCache.Instance.DragonflySettings.PtzLimit = dialog.PtzLimit;
                            LocalCache.Instance.DragonflySettings.ToggleViewOnDoubleClick = (dialog.ToggleViewOnDoubleClick == 1);
                            LocalCache.Instance.DragonflySettings.ToggleViewOnZoom = (dialog.ToggleViewOnZoom == 1);
                            LocalCache.Instance.DragonflySettings.ZoomInThreshold = dialog.ZoomInThreshold;
                            LocalCache.Instance.DragonflySettings.ZoomOutThreshold = dialog.ZoomOutThreshold;
                            LocalCache.Instance.DragonflySettings.RenderingOptimization = dialog.RenderingOptimization;
                            LocalCache.Instance.DragonflySettings.ShowNameOverlay = (dialog.ShowNameOverlay == 1);
                            LocalCache.Instance.DragonflySettings.ShowDateOverlay = (dialog.ShowDateOverlay == 1);
                            LocalCache.Instance.DragonflySettings.ShowTimeOverlay = (dialog.ShowTimeOverlay == 1);
                            LocalCache.Instance.DragonflySettings.ShowMilliseconds = (dialog.ShowMilliseconds == 1);
                            LocalCache.Instance.DragonflySettings.OverlayFontSelection = dialog.OverlayFontSelection;
                            LocalCache.Instance.DragonflySettings.OverlayFontSize = dialog.OverlayFontSize;
                            LocalCache.Instance.DragonflySettings.OverlayFontName = dialog.OverlayFontName;
                            // Save persists the updated cache, and CanExecute later pushes these
                            // values to the player.
                            LocalCache.Instance.Save();

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Uses the same non-empty filter as IsDragonflyStream: selected items that have at least
        /// one stream.
        /// </summary>
        private RenderPanelItem[] GetNonEmptySelectedRenderPanelItems(IContextManager mgr)
        {
            return ApplicationTaskHelpers.GetSelectedItems<RenderPanelItem>(mgr).Where((item) => item.Streams.Count > 0).ToArray();
        }

        private OutputContentControl GetHostControl(DependencyObject o)
        {
            // The walk goes through logical parents and returns the first OutputContentControl
            // found; it returns null when o is null or no ancestor matches.
            for (; o != null; o = System.Windows.LogicalTreeHelper.GetParent(o))
            {
                if (o is OutputContentControl)
                {
                    return o as OutputContentControl;
                }
            }
            return null;
        }


        #endregion

    }
}
