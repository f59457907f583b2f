/*
 * Offers the selected output render panel a pop-up menu of grid layouts and applies the one the
 * user clicks. The constructor loads the shared resource dictionary and optional templates once.
 * CanExecute enables the task only when a render panel is selected, has a render group and its
 * seekable source is not exporting; it also resets the task icon to that panel's current layout.
 * OnExecute finds the same panel and ShowContextMenu builds the menu. Each menu item carries its
 * format, the panel and the menu in its Tag, which LayoutButton_Click unpacks to change the
 * layout, close the menu and refresh the task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    /// <summary>
    /// Represents the application task that is used to perform the layout
    /// change to the selected context manager.
    /// </summary>
    public class LayoutTask : ApplicationTaskBase
    {       
        /// <summary>
        /// Loaded from AppResources.xaml in the constructor and merged into every menu
        /// ShowContextMenu creates.
        /// </summary>
        ResourceDictionary _resources;
        /// <summary>
        /// Null when the resource key is missing or the entry is not a ControlTemplate;
        /// GenerateMenuItem then leaves the default item template.
        /// </summary>
        ControlTemplate _menuItemTemplate;
        /// <summary>
        /// Null under the same conditions as the item template; ShowContextMenu then keeps the
        /// menu's default items panel.
        /// </summary>
        ItemsPanelTemplate _menuPanelTemplate;

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutTask"/>.
        /// </summary>
        public LayoutTask()
        {
            _resources = new ResourceDictionary();
            // Setting Source loads the XAML, so the Contains lookups below only work after this
            // line.
            this._resources.Source = Syraro.App.GenerateResourceUri("AppResources.xaml");

            // Contains is checked first because the indexer would throw on a missing key; the
            // as-cast yields null for an entry of another type.
            if(this._resources.Contains("LayoutTask_MenuItemsPanel"))
            {
                this._menuPanelTemplate     = this._resources["LayoutTask_MenuItemsPanel"] as ItemsPanelTemplate;
            }

            if (this._resources.Contains("LayoutTask_MenuItemTemplate"))
            {
                this._menuItemTemplate      = this._resources["LayoutTask_MenuItemTemplate"] as ControlTemplate;
            }

            this.Name                       = Syraro.Properties.Resources.Layout_Name;
            this.Description                = Syraro.Properties.Resources.Layout_Description;
            // Starts as the 1x1 icon until CanExecute sees a selected panel and swaps in that
            // panel's layout icon.
            this.Image                      = GenerateImage(LayoutFormat._1x1);
            this.Category                   = Syraro.Properties.Resources.Category_Tab;
        }

        /// <summary>
        /// Disabled outright when remote mode is on, cameras are not restricted and only one camera
        /// is allowed, since no grid larger than one view applies then. Otherwise the result
        /// depends on the panel selected in the output context.
        /// </summary>
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            //DMGW-38
            if (LocalCache.Instance.Configurations.BWRemoteMode && (LocalCache.Instance.Configurations.BWRestrictCameras == false) && (LocalCache.Instance.Configurations.BWAllow1Camera == true))
                return false;

            // If the selected context item is not a RenderPanel, then disable it.
            IContextManager mgr         = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            // Null when the manager is null or nothing selected in it is an IRenderPanel, which
            // falls through to the final false.
            IRenderPanel panel          = GetSelectedRenderPanel(mgr);

            if (panel != null)
            {
                // Side effect of the availability check: the task icon follows the panel's current
                // layout, so a layout changed elsewhere shows here on the next evaluation.
                this.Image              = GenerateImage(panel.LayoutFormat);
                RenderGroup rg          = panel.RenderGroup;

                if (rg != null)
                {
                    // A render group with no seekable source counts as enabled; only an existing
                    // source that is exporting disables the task.
                    ISeekableSource seekableSource  = rg.GetSeekableSource();

                    if (seekableSource != null && seekableSource.IsExporting)
                    {
                        // Layout changes are blocked while the group's source is exporting.
                        return false;
                    }

                    // Reached with a render group present and either no seekable source or one
                    // that is not exporting.
                    return true;
                }
            }

            // No selected panel, or a panel without a render group.
            return false;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            // Uses the overload without the specific context, so the panel comes from the
            // application's current output context manager.
            IContextManager mgr     = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application);
            IRenderPanel panel      = GetSelectedRenderPanel(mgr);
            // The panel is not checked here; ShowContextMenu only stores it in each item's Tag for
            // the click handler.
            ShowContextMenu(panel);
        }

        /// <summary>
        /// Builds and opens the menu. Every item's Tag is an object array of format, panel, menu in
        /// that order, because LayoutButton_Click reads index 0 as the format, 1 as the panel and 2
        /// as the menu. Items appear in the order they are added.
        /// </summary>
        private void ShowContextMenu(IRenderPanel panel)
        {
            // Generate the menu.
            ContextMenu menu    = new ContextMenu();

            // Merge the existing context menu from the ApplicationTask
            menu.Resources.MergedDictionaries.Add(this._resources);

            // Merge the overriden styles.
            if(this._menuPanelTemplate != null)
            {
                // Replaces the menu's items panel with the template from AppResources.xaml so the
                // layout icons can be arranged by that template.
                menu.ItemsPanel = this._menuPanelTemplate;
            }
            MenuItem item;
            Separator separator;

            //DMGW-38
            if ((LocalCache.Instance.Configurations.BWRemoteMode) && (LocalCache.Instance.Configurations.BWRestrictCameras == false))
            {
                // BWAllow4Cameras is tested first, so with both it and BWAllow9Cameras set only
                // 1x1 and 2x2 are offered; with neither set the menu opens with no items.
                if (LocalCache.Instance.Configurations.BWAllow4Cameras)
                {
                    item = GenerateMenuItem(LayoutFormat._1x1);
                    item.Tag = new object[] { LayoutFormat._1x1, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._2x2);
                    item.Tag = new object[] { LayoutFormat._2x2, panel, menu };
                    menu.Items.Add(item);
                }
                else if (LocalCache.Instance.Configurations.BWAllow9Cameras)
                {
                    // Nine-camera remote limit: 1x1, 2x2 and 3x3, in that order.
                    item = GenerateMenuItem(LayoutFormat._1x1);
                    item.Tag = new object[] { LayoutFormat._1x1, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._2x2);
                    item.Tag = new object[] { LayoutFormat._2x2, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._3x3);
                    item.Tag = new object[] { LayoutFormat._3x3, panel, menu };
                    menu.Items.Add(item);
                }
            }
            else
            {
                // Normal Layouts.
                item = GenerateMenuItem(LayoutFormat._1x1);
                // Outside the restricted remote case the four square grids up to 4x4 are always
                // offered.
                item.Tag = new object[] { LayoutFormat._1x1, panel, menu };
                menu.Items.Add(item);

                item = GenerateMenuItem(LayoutFormat._2x2);
                item.Tag = new object[] { LayoutFormat._2x2, panel, menu };
                menu.Items.Add(item);

                item = GenerateMenuItem(LayoutFormat._3x3);
                item.Tag = new object[] { LayoutFormat._3x3, panel, menu };
                menu.Items.Add(item);

                item = GenerateMenuItem(LayoutFormat._4x4);
                item.Tag = new object[] { LayoutFormat._4x4, panel, menu };
                menu.Items.Add(item);

                // Don't show 5x5 and 6x6 in analog
                if (!(App.IntegralApplication.OutputManager.SelectedOutput is AnalogOutputContent) && !(App.IntegralApplication.OutputManager.SelectedOutput is SystemListOutputContent))
                {
                    // From here on, items are added only when the selected output is neither
                    // analog nor a system list, so an analog output sees just 1x1 to 4x4, which
                    // are the formats NormalizeLayout maps.
                    item = GenerateMenuItem(LayoutFormat._5x5);
                    item.Tag = new object[] { LayoutFormat._5x5, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._6x6);
                    item.Tag = new object[] { LayoutFormat._6x6, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._2x2QuadUL);
                    item.Tag = new object[] { LayoutFormat._2x2QuadUL, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._3x3Big4);
                    item.Tag = new object[] { LayoutFormat._3x3Big4, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._4x4Big4);
                    item.Tag = new object[] { LayoutFormat._4x4Big4, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._4x4Fisheye);
                    item.Tag = new object[] { LayoutFormat._4x4Fisheye, panel, menu };
                    menu.Items.Add(item);

                    // Two transparent separators add blank space between the square and big-view
                    // layouts and the wide group that follows.
                    separator = new Separator();
                    separator.Background = new SolidColorBrush(Colors.Transparent);
                    menu.Items.Add(separator);

                    separator = new Separator();
                    separator.Background = new SolidColorBrush(Colors.Transparent);
                    menu.Items.Add(separator);

                    // Wide layouts are unvailable to analogs.
                    item = GenerateMenuItem(LayoutFormat._3x2Wide);
                    // Wide layouts, then the repeater layouts with data panes, then the wide
                    // repeater layouts.
                    item.Tag = new object[] { LayoutFormat._3x2Wide, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._4x3Wide);
                    item.Tag = new object[] { LayoutFormat._4x3Wide, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._5x4Wide);
                    item.Tag = new object[] { LayoutFormat._5x4Wide, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._6x5Wide);
                    item.Tag = new object[] { LayoutFormat._6x5Wide, panel, menu };
                    menu.Items.Add(item);

                    // Repeater Layouts
                    item = GenerateMenuItem(LayoutFormat._1x2Plus1Data);
                    item.Tag = new object[] { LayoutFormat._1x2Plus1Data, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._2x2Plus1Data);
                    item.Tag = new object[] { LayoutFormat._2x2Plus1Data, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._2x3Plus1Data);
                    item.Tag = new object[] { LayoutFormat._2x3Plus1Data, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._3x4Plus1Data);
                    item.Tag = new object[] { LayoutFormat._3x4Plus1Data, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._3x4Plus2Data);
                    item.Tag = new object[] { LayoutFormat._3x4Plus2Data, panel, menu };
                    menu.Items.Add(item);

                    // Wide Repeater Layouts
                    item = GenerateMenuItem(LayoutFormat._2x1Plus1Data);
                    item.Tag = new object[] { LayoutFormat._2x1Plus1Data, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._3x2Plus1Data);
                    item.Tag = new object[] { LayoutFormat._3x2Plus1Data, panel, menu };
                    menu.Items.Add(item);

                    item = GenerateMenuItem(LayoutFormat._4x3Plus1Data);
                    item.Tag = new object[] { LayoutFormat._4x3Plus1Data, panel, menu };
                    menu.Items.Add(item);
                }
            }

            // StaysOpen keeps the menu from closing on its own; LayoutButton_Click closes it by
            // clearing IsOpen on the menu stored in the item Tag.
            menu.StaysOpen  = true;
            // Positions the menu at the mouse pointer, since it is not attached to any control.
            menu.Placement  = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            // Opening the menu is what shows it; the method returns at once and the work continues
            // in the click handler.
            menu.IsOpen     = true;
        }

        /// <summary>
        /// Creates one menu item whose header is the layout icon; the caller sets the Tag. Each
        /// item gets its own Click subscription to the same handler.
        /// </summary>
        private MenuItem GenerateMenuItem(LayoutFormat format)
        {
            MenuItem item   = new MenuItem();

            // Merge the overriden styles.
            if (this._menuItemTemplate != null)
            {
                // Applied only when the template was found in the resource dictionary.
                item.Template = this._menuItemTemplate;
            }

            item.Click      += LayoutButton_Click;
            item.Header     = GenerateImage(format);

            return item;
        }

        /// <summary>
        /// Applies the layout stored in the clicked item's Tag. Nothing happens unless the sender
        /// is a MenuItem whose Tag is an object array. The layout is applied only when the array
        /// has at least two entries, and the menu is closed only with a third. Any exception while
        /// applying is caught and discarded, after which the menu is still closed and the task
        /// refreshed.
        /// </summary>
        private void LayoutButton_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                object[] parameters = item.Tag as object[];
                if (parameters != null)
                {
                    if (parameters.Length >= 2)
                    {
                        try
                        {
                            // Pause the search so the search will resume when the
                            //  dialog closes.
                            ISearch search = null;
                            // When there is no application instance the search stays null and is
                            // passed to SearchResumer as null.
                            IntegralApplication app = Syraro.App.IntegralApplication;
                            if (app != null)
                                search = ApplicationTaskHelpers.GetCurrentSearch(app);
                            // The using block covers the whole layout change, including setting
                            // LayoutFormat and the icon, so the resumer is disposed only after
                            // both.
                            using (SearchResumer resume = new SearchResumer(search))
                            {
                                // A Tag entry that is not a LayoutFormat throws here and lands in
                                // the empty catch.
                                LayoutFormat chosenLayout = (LayoutFormat)parameters[0];
                                IRenderPanel panel = parameters[1] as IRenderPanel;

                                // Handle analog output differently from other renderers
                                if (App.IntegralApplication.OutputManager.SelectedOutput is AnalogOutputContent)
                                {
                                    // Analog path: gathers the first stream number of each panel
                                    // item in panel order into at most 15 slots, defaulting to -1.
                                    // Example: four items where the third has no stream give 5, 7,
                                    // -1, 9, then -1 in the rest.
                                    int i = 0;  // Current render panel item, plus one (index + 1)
                                    short[] analogCameraNumbers = new short[15];
                                    short outputNumber = 1;                      // Guessing the output is 1, no way to tell when streams are drag/dropped (unknown)
                                    // Analog device layout code from NormalizeLayout, e.g. 3x3
                                    // gives 2.
                                    short newLayoutNumber = NormalizeLayout(chosenLayout);
                                    IAnalog currentAnalogCamera = null;

                                    for (int p = 0; p < analogCameraNumbers.Length; p++)
                                        analogCameraNumbers[p] = -1;    // Coerce all analog cameras to be -1 (their default), assign slightly later

                                    // Pull out all analog cameras
                                    foreach (RenderPanelItem panelItem in panel.Items)
                                    {
                                        // Items past the 15th are ignored.
                                        if (i >= analogCameraNumbers.Length)
                                            break;    // Error condition, max number of cams per layout is 15
                                        if (panelItem.Streams.Count > 0)
                                        {
                                            // Overwritten on each item with a stream, so the
                                            // device addressed is the last such item's source; it
                                            // is null when that source is not an IAnalog.
                                            currentAnalogCamera = panelItem.Streams[0].Source as IAnalog;
                                            analogCameraNumbers[i] = (short)panelItem.Streams[0].Number;
                                        }
                                        i++;
                                    }

                                    // Update the layout
                                    if (currentAnalogCamera != null)   // Cameras found for this output
                                    {
                                        // Code 0 means 1x1, which sends only the first slot's
                                        // camera; any other code sends the whole 15-slot array.
                                        if (newLayoutNumber == 0)   // 1x1
                                            currentAnalogCamera.SetOutput1x1(outputNumber, 1, analogCameraNumbers[0]);
                                        else // 4, 9, or 16 cameras
                                            currentAnalogCamera.SetMultiLayout(outputNumber, newLayoutNumber, analogCameraNumbers);
                                    }
                                }
                                else
                                {
                                    // Non-analog path: for a 1x1 choice with something selected,
                                    // the first selected item that has a stream is swapped into
                                    // position 0, so it is the one left visible. Items without
                                    // streams are skipped, and if all are empty nothing moves.
                                    IList<RenderPanelItem> items = panel.SelectedItems;

                                    if (chosenLayout == LayoutFormat._1x1 && items.Count >= 1)
                                    {
                                        // Make sure that the item selected isn't empty. Pre-redesign was checking the renderer for null.
                                        foreach (RenderPanelItem renderPanelItem in items)
                                        {
                                            if (renderPanelItem.Streams.Count == 0)
                                            {
                                                continue;
                                            }

                                            // The swap needs the concrete RenderPanel; other
                                            // IRenderPanel types keep their order.
                                            if (panel is RenderPanel)
                                                (panel as RenderPanel).SwapRenderPanelItems(renderPanelItem, panel.Items[0]);
                                            // Stops after the first non-empty selected item, so
                                            // only one swap happens.
                                            break;
                                        }
                                    }
                                }

                                // Both the analog and the non-analog path end by setting the
                                // panel's layout and matching the task icon to it.
                                panel.LayoutFormat = chosenLayout;
                                this.Image = GenerateImage(chosenLayout);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Check for a parameter at index 2 that would be the menu. Close
                    //  the menu.
                    if (parameters.Length >= 3)
                    {
                        // Closes the menu stored in the Tag; StaysOpen was set, so it would
                        // otherwise remain open.
                        ContextMenu menu = parameters[2] as ContextMenu;
                        if (menu != null)
                        {
                            menu.IsOpen = false;
                        }
                    }

                    // Runs for any object-array Tag, even when too short for a layout change.
                    this.RefreshNow();
                }
            }
        }

        
        /// <summary>
        /// Maps a format to the analog layout code: 1x1 to 0, 2x2 to 1, 3x3 to 2, 4x4 to 3, and any
        /// other format to 1, the 2x2 code.
        /// </summary>
        private short NormalizeLayout(LayoutFormat format)
        {
            switch (format)
            {
                case LayoutFormat._1x1:
                    return 0;
                case LayoutFormat._2x2:
                    return 1;
                case LayoutFormat._3x3:
                    return 2;
                case LayoutFormat._4x4:
                    return 3;
                default:    // Default 2x2
                    return 1;
            }
        }

        /// <summary>
        /// Returns the first selected item of the manager that is an IRenderPanel, or null when the
        /// manager is null or none is selected.
        /// </summary>
        private IRenderPanel GetSelectedRenderPanel(IContextManager mgr)
        {
            if (mgr == null)
            {
                return null;
            }

            // Pull the IRenderPanel from the SelectedItems collection.
            return ApplicationTaskHelpers.GetSelectedItems<IRenderPanel>(mgr).FirstOrDefault();
        }

        /// <summary>
        /// Turns a format into an image by building its pack URI and loading it through the
        /// application's image helper.
        /// </summary>
        private ImageSource GenerateImage(LayoutFormat format)
        {
            string key = GenerateResourceKey(format);
            return Syraro.App.CreateImageSource(key);
        }

        /// <summary>
        /// Maps each layout format to an icon file name; any format not listed falls back to the
        /// 1x1 icon. Example: _3x3Big4 gives _3x3z.png and _4x4Fisheye gives fisheye.png.
        /// </summary>
        private string GenerateResourceKey(LayoutFormat format)
        {
            string fileName = null;

            switch (format)
            {
                case LayoutFormat._1x1:
                    fileName = "_1x1.png";
                    break;

                case LayoutFormat._2x2:
                    fileName = "_2x2.png";
                    break;

                case LayoutFormat._3x3:
                    fileName = "_3x3.png";
                    break;

                case LayoutFormat._4x4:
                    fileName = "_4x4.png";
                    break;

                case LayoutFormat._5x5:
                    fileName = "_5x5.png";
                    break;

                case LayoutFormat._6x6:
                    fileName = "_6x6.png";
                    break;

                case LayoutFormat._2x2QuadUL:
                    fileName = "_2x2q.png";
                    break;

                case LayoutFormat._3x3Big4:
                    fileName = "_3x3z.png";
                    break;

                case LayoutFormat._4x4Big4:
                    fileName = "_4x4z.png";
                    break;

                case LayoutFormat._4x4Fisheye:
                    fileName = "fisheye.png";
                    break;

                case LayoutFormat._3x2Wide:
                    fileName = "_3x2Wide.png";
                    break;

                case LayoutFormat._4x3Wide:
                    fileName = "_4x3Wide.png";
                    break;

                case LayoutFormat._5x4Wide:
                    fileName = "_5x4Wide.png";
                    break;

                case LayoutFormat._6x5Wide:
                    fileName = "_6x5Wide.png";
                    break;

                case LayoutFormat._1x2Plus1Data:
                    fileName = "_1x2Plus1Data.png";
                    break;

                case LayoutFormat._2x2Plus1Data:
                    fileName = "_2x2Plus1Data.png";
                    break;

                case LayoutFormat._2x3Plus1Data:
                    fileName = "_2x3Plus1Data.png";
                    break;

                case LayoutFormat._3x4Plus1Data:
                    fileName = "_3x4Plus1Data.png";
                    break;

                case LayoutFormat._3x4Plus2Data:
                    fileName = "_3x4Plus2Data.png";
                    break;

                case LayoutFormat._2x1Plus1Data:
                    fileName = "_2x1Plus1Data.png";
                    break;

                case LayoutFormat._3x2Plus1Data:
                    fileName = "_3x2Plus1Data.png";
                    break;

                case LayoutFormat._4x3Plus1Data:
                    fileName = "_4x3Plus1Data.png";
                    break;

                default:
                    fileName = "_1x1.png";
                    break;
            }

            // Returns the absolute pack URI of the icon in the Resources/Layouts folder of the
            // ObraNia.Sources.UI assembly, not a bare key.
            return string.Format("pack://application:,,,/ObraNia.Sources.UI;component/Resources/Layouts/{0}", fileName);
        }
    }
}
