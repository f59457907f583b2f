/*
 * Lets the user take a still image from the selected video tile and preview it. CanExecute enables
 * the task only outside full screen and outside the modify-search wizard, and only when every
 * selected render panel item has a stream whose recorder grants the export right. OnExecute walks
 * the selected items again and captures a frame from non-local streams, through one of two
 * alternate camera interfaces or through the video overlay. It shows the first image it gets in a
 * modal preview. A failed capture and any other exception each end in a task dialog rather than
 * propagating.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;

using Integral.ErrorHandler;
using Integral.Common.Persistence;
using FileBurner;
using JpegExportAPI;

using Syraro.Properties;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using System.Windows.Forms;

namespace Syraro.Tasks
{
    class SnapshotTask : ApplicationTaskBase
    {
        public SnapshotTask()
        {
            Name = Resources.Snapshot_Start_Name;
            Category = Resources.Category_Tab;
            Description = Resources.Snapshot_Description;
            Image = App.CreateImageSource("ManualSnapshot_Image.PNG");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            // Canon mettre sur la video quand c'est en fullscreen ou wizard search examine
            IContextManager context = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);
            // Without an output context there is no video selection to capture from.
            if (context == null)
            {
                return false;
            }

            IOutputManager outMgr = ApplicationTaskHelpers.GetOutputManager(application, context);
            if (outMgr != null)
            {
                OutputContentControl outputControl = null;
                // The full-screen flag lives on the content control, so the control showing the
                // selected output is found by reference identity. Other IOutputManager
                // implementations skip this search and leave outputControl null.
                if (outMgr is OutputManager)
                {
                    foreach (OutputContentControl control in (outMgr as OutputManager).OutputControls)
                    {
                        if (object.ReferenceEquals(control.MainContent, outMgr.SelectedOutput))
                        {
                            outputControl = control;
                            break;
                        }
                    }
                }

                if (outputControl != null && outputControl.IsFullScreen)
                {
                    return false;
                }

                if (outMgr.SelectedDashboard is ModifySearchWizard)
                {
                    return false;
                }
            }

            IRenderPanel[] renderPanels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(null, context);
            RenderPanelItem[] renderPanelItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, context);
            // The task needs at least one non-empty selected render panel and at least one
            // selected item. If either array is null or empty, the task is disabled.
            if (renderPanels != null && renderPanels.Length > 0 && renderPanelItems != null && renderPanelItems.Length > 0)
            {
                foreach (RenderPanelItem item in renderPanelItems)
                {
                    IRecorder recorder = null;
                    if (item.Streams.Count <= 0)
                        return false;
                    // Only the first selected panel's render group decides the mode. When it is
                    // not seekable, the stream's own source is taken as the recorder. Otherwise
                    // the recorder is looked up on the stream's parent, and a null parent leaves
                    // recorder null.
                    if (!renderPanels[0].RenderGroup.IsSeekable && item.Streams.Count > 0)
                    {
                        recorder = item.Streams[0].Source as IRecorder;
                    }
                    else
                    {
                        if (item.Streams[0].Parent != null)
                            recorder = item.Streams[0].Parent.Source as IRecorder;
                    }

                    // Every item must pass. One item without a recorder, or without the export
                    // right, disables the whole task even if the other items would qualify.
                    if (recorder != null)
                    {
                        if (!recorder.DVRSystem.UserRights.HasRight("Export User"))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// GDI release for the bitmap handle returned by the alternate capture interfaces.
        /// FromHbitmap builds its own bitmap from the handle, so the handle itself is freed right
        /// afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteObject")] 
        static extern bool DeleteObject(IntPtr hObject);


        protected override void OnExecute(IntegralApplication application)
        {
            ICameraDetails camDetails = null;
            try
            {
                IContextManager context = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application);
                if (context == null)
                {
                    return;
                }

                RenderPanelItem[] renderPanelItems = ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, context);
                if (renderPanelItems != null && renderPanelItems.Length > 0)
                {
                    // Set after the first preview so that only one snapshot is shown per
                    // execution. Once the current item's streams are done, it also stops the outer
                    // loop.
                    bool saveIsDone = false;
                    foreach (RenderPanelItem item in renderPanelItems)
                    {
                        if (item.Streams.Count > 0)
                        {
                            foreach (var renderInfo in item.StreamRenderInfos)
                            {
                                // Streams of type Local are skipped, so they neither supply an
                                // image nor update camDetails.
                                if (renderInfo.Stream.Type == StreamType.Local)
                                    continue;
                                IStream myIStream = renderInfo.Stream;
                                if (myIStream != null && myIStream is ICameraDetails)
                                {
                                    // camDetails is declared outside both loops, so the preview
                                    // receives the details of the most recent stream that had
                                    // them, which may be an earlier stream.
                                    camDetails = (ICameraDetails) myIStream;
                                }

                                System.Drawing.Bitmap image = null;
                                // time only feeds the overlay capture below; the two alternate
                                // capture paths write their time into imageTime, which is never read.
                                double time = (double)GraceStampSettings.TimeStamp;
                                try
                                {
                                    // The alternate checks look at the context, not at this
                                    // stream. When one of them applies, every render info is
                                    // captured through the same interface and pin.
                                    if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(context))
                                    {
                                        int pin = 0;
                                        // The interface lookup fills pin by reference, and that
                                        // pin is then passed to the capture call.
                                        var geSettingsIface = GrandeyeTaskHelper.GetGrandeyeSettingsInterface(context, ref pin);
                                        if (geSettingsIface != null)
                                        {
                                            int hBitmap = 0;
                                            double imageTime = 0;
                                            int buffer = 0;
                                            // The bitmap handle comes back through a ref int and
                                            // is cast to IntPtr for the GDI calls.
                                            geSettingsIface.GetGrandeyeCurrentImage(pin, ref hBitmap, ref imageTime, buffer);
                                            image = System.Drawing.Image.FromHbitmap((IntPtr)hBitmap);
                                            if (hBitmap == 0)
                                                Console.WriteLine("Failed  FromHbitmap((IntPtr)hBitmap)  at geSettingsIface.GetGrandeyeCurrentImage()");
                                            // Releasing the handle here, after FromHbitmap has
                                            // built its copy, keeps each capture from holding on
                                            // to a GDI object.
                                            DeleteObject((IntPtr) hBitmap);
                                        }

                                    }
                                    else if (DragonflyTaskHelper.IsDragonflyStreamAlternate(context))
                                    {
                                        int pin = 0;
                                        // Follows the same sequence as the branch above, through
                                        // the Dragonfly interface.
                                        var geSettingsIface = DragonflyTaskHelper.GetDragonflySettingsInterface(context, ref pin);
                                        if (geSettingsIface != null)
                                        {
                                            int hBitmap = 0;
                                            double imageTime = 0;
                                            int buffer = 0;
                                            geSettingsIface.GetDragonflyCurrentImage(pin, ref hBitmap, ref imageTime, buffer);
                                            image = System.Drawing.Image.FromHbitmap((IntPtr)hBitmap);
                                            if (hBitmap == 0)
                                                Console.WriteLine("Failed  FromHbitmap((IntPtr)hBitmap)  at dragonflySettingsIface.GetDragonflyCurrentImage()");
                                            DeleteObject((IntPtr) hBitmap);
                                        }
                                    }
                                    else
                                    {
                                        // The overlay call fills image and time through out
                                        // arguments.
                                        renderInfo.VideoOverlay.GetCurrentImage(true, out image, out time);
                                    }
                                }
                                catch (Exception)
                                {
                                    // A failed capture shows an alert, and the break leaves this
                                    // item's remaining render infos. The outer loop then moves on
                                    // to the next item.
                                    string message = Resources.Snapshot_Unable_Take_Snapshot;
                                    string info = String.Empty;
                                    string caption = Resources.General_Alert;

                                    TaskDialog dialog = new TaskDialog();
                                    dialog.MainInstruction = message;
                                    dialog.Information = info;
                                    dialog.Commands.Add(DialogCommands.Ok);
                                    dialog.DefaultCommand = DialogCommands.Ok.Name;
                                    dialog.ShowInTaskbar = false;
                                    dialog.Width = 400;
                                    dialog.Title = caption;
                                    dialog.Icon = App.CreateImageSource("Exclamation_Image.png");

                                    dialog.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
                                    break;
                                }
                                
                                // Only the first non-null image reaches the preview, and later
                                // captures in the same item are not shown.
                                if (image != null && !saveIsDone)
                                {
                                    SnapshotPreview preview = new SnapshotPreview(image, renderInfo, camDetails);
                                    // The preview is modal and owned by the main page through the
                                    // wrapper, so execution waits here until the user closes it.
                                    preview.ShowDialog(new WindowWrapper(application.MainPage));
                                    preview.Close();
                                    image.Dispose();
                                    saveIsDone = true;
                                }
                            }
                        }
                        if (saveIsDone)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception the inner catch does not handle, such as one from the context
                // lookup or the preview, is reported with its message inserted into the resource
                // format string.
                string message = string.Format(Resources.Snapshot_Couldnt_Save, ex.Message);
                string info = String.Empty;
                string caption = Resources.GenericError_Name;

                TaskDialog dialog = new TaskDialog();
                dialog.MainInstruction = message;
                dialog.Information = info;
                dialog.Commands.Add(DialogCommands.Ok);
                dialog.DefaultCommand = DialogCommands.Ok.Name;
                dialog.ShowInTaskbar = false;
                dialog.Width = 400;
                dialog.Title = caption;
                dialog.Icon = App.CreateImageSource("Error_Image.png");

                dialog.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner); 
            }

        }
    }
}
