/*
 * Shows a copy of a captured bitmap in a top-most dialog and lets the user choose a folder, base
 * file name and image format, optionally add a text note below the image, and write it to disk.
 * The constructor pauses a running tour and FormClosing resumes it, so the tour stays paused for
 * as long as the dialog is open. Refresh replaces the preview with a fresh frame from a Grandeye
 * source, a Dragonfly source or the stream's video overlay. Save builds a file name that does not
 * collide with an existing file, picks the image size from the source type and camera details, and
 * then stores the dialog's settings in LocalCache.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Web;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using System.Drawing;
using System.Drawing.Imaging;

namespace Syraro.Tasks
{
    public partial class SnapshotPreview : Form
    {
        /// <summary>
        /// Releases the GDI bitmap handle returned by the camera settings interfaces once
        /// Image.FromHbitmap has copied it into a managed Bitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Source for Refresh; when it is null the Refresh button does nothing.
        /// </summary>
        private ObraNia.Sources.IStreamRenderInfo sri;
        /// <summary>
        /// When null, Save uses the preview image's own size; otherwise the saved image is resized
        /// to the camera's Width and Height.
        /// </summary>
        private readonly ICameraDetails _cameraDetails;
        /// <summary>
        /// Set by tbFileName_KeyDown and read by tbFileName_KeyPress, which relies on KeyDown
        /// firing before KeyPress for the same key.
        /// </summary>
        private bool validKeyEntered=false;

        /// <summary>
        /// Display provided snapshot in an edit window, enabling the final save step.
        /// </summary>
        /// <param name="image">Image picture check-out.</param>
        /// <param name="s">Stream Render Info Interface.</param>
        public SnapshotPreview(Bitmap image, IStreamRenderInfo s, ICameraDetails cameraDetails)
        {
            // Must run first, because the steps below resize pbPreview and assign its image.
            InitializeComponent();

            // Paired with ResumeTourIfStopped in SnapshotPreview_FormClosing.
            PauseTourIfRunning();

            _cameraDetails = cameraDetails;

            sri = s;

            // if the width and height ratio of the image (taken from the pano stream) 
            // is greater than that for the preview picture box (6:10),
            // or a 2nd stream photo (2 panos)
            // decrease the size of the box to prevent image stretching
            if ((double)image.Size.Height / (double)image.Size.Width > 0.6 ||
                (double)image.Size.Height * 2 < (double)image.Size.Width)
            {
                // Only the width and X position change and the height is kept. For example,
                // 800x600 gives 0.75 > 0.6 and 1600x400 gives 800 < 1600, so both narrow the box,
                // while 1000x500 gives 0.5 and 1000 is not below 1000, so it keeps the designer
                // size.
                pbPreview.Size = new Size(257, pbPreview.Size.Height);
                pbPreview.Location = new Point(54, pbPreview.Location.Y);
            }

            // Copies the bitmap so the form owns its preview image and can dispose it in Refresh
            // and FormClosing; the caller's bitmap is not disposed here.
            pbPreview.Image = new Bitmap(image);
        }

        /// <summary>
        /// Runs the pause task only when it reports that it can run in the output context.
        /// </summary>
        private void PauseTourIfRunning()
        {
            IApplicationTask pauseTourTask = App.IntegralApplication.GetTask<PauseTourTask>();
            IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", App.IntegralApplication);
            if (pauseTourTask.CanExecute(contextManager))
            {
                pauseTourTask.Execute(App.IntegralApplication);
            }
        }

        /// <summary>
        /// Always writes PNG, whatever format was chosen, by forcing the extension: for example,
        /// "C:\Snaps\shot.JPEG" becomes "C:\Snaps\shot.PNG", and a path with no extension gets
        /// ".PNG" appended.
        /// </summary>
        private void CreateNoteImage(string pathToSave, Image image, string note)
        {
            if (Path.HasExtension(pathToSave)) pathToSave = pathToSave.Replace(Path.GetExtension(pathToSave), ".PNG");
            else pathToSave = pathToSave + ".PNG";

            // A temporary Graphics from the form is used only to measure the note wrapped to the
            // image width, and is disposed straight after.
            Graphics g = this.CreateGraphics();
            Font sysFont = new Font(FontFamily.GenericSansSerif, 16);
            SizeF noteSize = g.MeasureString(note, sysFont, image.Width);
            g.Dispose();

            // Rounds the measured height up so the last line is not clipped; for example, 47.3
            // becomes 48 pixels.
            int targetNoteImageHeight = Convert.ToInt32(Math.Ceiling(noteSize.Height));

            // The new canvas is as tall as the image plus the note strip. The image is drawn
            // unscaled at the top and the note is wrapped in black inside the strip below it.
            using (Bitmap tmpImage = new Bitmap(image.Width, image.Height + targetNoteImageHeight))
            {
                Graphics gr = Graphics.FromImage(tmpImage);
                gr.DrawImageUnscaled(image, 0, 0);
                gr.DrawString(note, sysFont, Brushes.Black, new Rectangle(0, image.Height, image.Width, targetNoteImageHeight));
                tmpImage.Save(pathToSave, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>
        /// Mirrors PauseTourIfRunning and is called from FormClosing.
        /// </summary>
        private void ResumeTourIfStopped()
        {
            IApplicationTask resumeTourTask = App.IntegralApplication.GetTask<ResumeTourTask>();
            IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", App.IntegralApplication);
            if (resumeTourTask.CanExecute(contextManager))
            {
                resumeTourTask.Execute(App.IntegralApplication);
            }
        }

        /// <summary>
        /// Maps the combo text to a GDI+ format; any text other than these five, including an empty
        /// one, falls back to PNG. The same text is also used as the file extension in
        /// btnSave_Click.
        /// </summary>
        private System.Drawing.Imaging.ImageFormat GetSelectedImageFormat()
        {
            switch (cbFileType.Text)
            {
                case "PNG":
                    return System.Drawing.Imaging.ImageFormat.Png;
                case "JPEG":
                    return System.Drawing.Imaging.ImageFormat.Jpeg;
                case "TIFF":
                    return System.Drawing.Imaging.ImageFormat.Tiff;
                case "BMP":
                    return System.Drawing.Imaging.ImageFormat.Bmp;
                case "GIF":
                    return System.Drawing.Imaging.ImageFormat.Gif;
            }
            return System.Drawing.Imaging.ImageFormat.Png;
        }

        /// <summary>
        /// Restores the last used settings from LocalCache, treating an empty string as unset: the
        /// folder falls back to the desktop, the name to the resource default, and the type to PNG.
        /// </summary>
        private void SnapshotPreview_Load(object sender, EventArgs e)
        {
            tbSavePath.Text = LocalCache.Instance.Snapshot.SavePath == string.Empty ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : LocalCache.Instance.Snapshot.SavePath;
            tbFileName.Text = LocalCache.Instance.Snapshot.DefaultName == string.Empty ? Properties.Resources.Snapshot_DefaultName : LocalCache.Instance.Snapshot.DefaultName;
            cbFileType.SelectedItem = LocalCache.Instance.Snapshot.ExportType == string.Empty ? "PNG" : LocalCache.Instance.Snapshot.ExportType;
            chkKeepOpen.Checked = LocalCache.Instance.Snapshot.KeepOpen;
        }

        /// <summary>
        /// Also the form's CancelButton, so Escape closes the form too; FormClosing then disposes
        /// the preview and resumes the tour.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // These early returns happen before the try block, so declining or failing to create
            // the folder leaves the dialog open and does not store any settings.
            if (!Directory.Exists(tbSavePath.Text))
            {
                DialogResult result = MessageBox.Show(Properties.Resources.ConfirmFolderCreate_MainInstruction, Properties.Resources.ConfirmFolderCreate_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        Directory.CreateDirectory(tbSavePath.Text);
                    }
                    catch (Exception)
                    {
                        string message = Properties.Resources.Snapshot_FolderError;
                        string information = string.Empty;
                        string title = Properties.Resources.Snapshot_GeneralError;

                        TaskDialog td; 
                        
                        td = new TaskDialog();
                        td.MainInstruction = message;
                        td.Information = information;

                        td.Commands.Add(DialogCommands.Ok);
                        td.DefaultCommand = DialogCommands.Ok.Name;

                        td.ShowInTaskbar = false;
                        td.Width = 400;
                        td.Title = title;
                        td.Icon = App.CreateImageSource("Error_Image.png");
                        td.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // Chosen once here and used for every non-note save below.
            System.Drawing.Imaging.ImageFormat imageFormatToSave = GetSelectedImageFormat();

            try
            {
                // With folder "C:\Snaps", name "shot" and type "PNG", this gives
                // "C:\Snaps\shot.PNG". If that file exists, the loop tries shot_1.PNG, shot_2.PNG
                // and so on until it reaches the first free name.
                string path = "{0}\\{1}.{2}";
                path = string.Format(path, tbSavePath.Text, tbFileName.Text, cbFileType.Text);

                int fileCounter = 1;
                while (System.IO.File.Exists(path))
                {
                    path = "{0}\\{1}_{2}.{3}";
                    path = string.Format(path, tbSavePath.Text, tbFileName.Text, fileCounter, cbFileType.Text);
                    fileCounter++;
                }

                // If this is null, the Dragonfly test is skipped and saving falls through to the
                // camera-details branches.
                IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", App.IntegralApplication);

                if (contextManager != null && DragonflyTaskHelper.IsDragonflyStreamAlternate(contextManager))
                {
                    // Dragonfly frames are saved at the preview's size with no resizing.
                    if (checkBoxAddNote.Checked) CreateNoteImage(path, pbPreview.Image, richTextBoxAddNote.Text);
                    else pbPreview.Image.Save(path, imageFormatToSave);
                }
                else
                {
                    // Without camera details, an image more than twice as wide as it is tall is
                    // stretched to double height, so 1600x700 is saved as 1600x1400; any other
                    // image keeps its size.
                    if (_cameraDetails == null)
                    {
                        // if the snapshot is taken from a panorama 2X stream photo, save it as double tall
                        if (pbPreview.Image.Size.Width > 2 * pbPreview.Image.Size.Height)
                        {
                            Bitmap doubleImage = new Bitmap(pbPreview.Image, new Size(pbPreview.Image.Size.Width, pbPreview.Image.Size.Height * 2));
                            if (checkBoxAddNote.Checked) CreateNoteImage(path, doubleImage, richTextBoxAddNote.Text);
                            else doubleImage.Save(path, imageFormatToSave);
                            doubleImage.Dispose();
                        }
                        else
                        {
                            if (checkBoxAddNote.Checked) CreateNoteImage(path, pbPreview.Image, richTextBoxAddNote.Text);
                            else pbPreview.Image.Save(path, imageFormatToSave);
                        }
                    }
                    else
                    {
                        // Here the camera's dimensions decide, not the preview's: a 2048x768
                        // camera is saved as 2048x1536, and a 1280x720 camera is saved at exactly
                        // 1280x720.
                        if (_cameraDetails.Width > 2 * _cameraDetails.Height)
                        {
                            Bitmap doubleImage = new Bitmap(pbPreview.Image, new Size(_cameraDetails.Width, _cameraDetails.Height * 2));
                            if (checkBoxAddNote.Checked) CreateNoteImage(path, doubleImage, richTextBoxAddNote.Text);
                            else doubleImage.Save(path, imageFormatToSave);
                            doubleImage.Dispose();
                        }
                        else
                        {
                            Bitmap resizedImage = new Bitmap(pbPreview.Image, new Size(_cameraDetails.Width, _cameraDetails.Height));
                            if (checkBoxAddNote.Checked) CreateNoteImage(path, resizedImage, richTextBoxAddNote.Text);
                            else resizedImage.Save(path, imageFormatToSave);
                            resizedImage.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the path or writing the file ends here, with the
                // exception message added to the resource text.
                string message = Properties.Resources.Snapshot_SaveFail + ex.Message;
                string information = string.Empty;
                string title = Properties.Resources.Snapshot_GeneralError;

                TaskDialog td; 
                td = new TaskDialog();
                td.MainInstruction = message;
                td.Information = information;

                td.Commands.Add(DialogCommands.Ok);
                td.DefaultCommand = DialogCommands.Ok.Name;

                td.ShowInTaskbar = false;
                td.Width = 400;
                td.Title = Properties.Resources.Snapshot_GeneralError;
                td.Icon = App.CreateImageSource("Error_Image.png");

                // The form is made non-top-most while the error dialog is open so the dialog can
                // appear above it, then restored.
                TopMost = false; // had to allow messagebox do be on top or not TopMost
                td.ShowDialog(App.IntegralApplication.MainPage, System.Windows.WindowStartupLocation.CenterOwner);
                TopMost = true;
            }
            finally 
            {
                // Runs after both a successful and a failed save, storing the current field values
                // so the next dialog opens with them.
                LocalCache.Instance.Snapshot.SavePath = tbSavePath.Text;
                LocalCache.Instance.Snapshot.DefaultName = tbFileName.Text;
                LocalCache.Instance.Snapshot.ExportType = cbFileType.Text;
                LocalCache.Instance.Snapshot.KeepOpen = chkKeepOpen.Checked;
                LocalCache.Instance.Save();

                // With keep-open checked the dialog stays up for further saves, and the counter
                // suffix keeps each save from overwriting the previous one.
                if (!chkKeepOpen.Checked)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// tbSavePath is read-only, so apart from Load this is the only way to change the folder;
        /// it changes only when the user confirms with OK.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog snapshotSaveBrowser = new FolderBrowserDialog();
            if (snapshotSaveBrowser.ShowDialog() == DialogResult.OK)
            {
                tbSavePath.Text = snapshotSaveBrowser.SelectedPath;
            }
        }

        /// <summary>
        /// Does nothing when there is no stream render info or no output context manager.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (sri != null)
            {
                Bitmap tempBitmap = null;
                double aspectRatio = 13;

                IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", App.IntegralApplication);

                if (contextManager == null)
                {
                    return;
                }

                // The panel is hidden while the frame is fetched. A zero handle is logged and
                // leaves tempBitmap null; DeleteObject is called on the handle either way.
                if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(contextManager))
                {
                    int graphNumber = 0;
                    DSGraphSupport.IIntegralGrandeyeSettings geSettingsIface = GrandeyeTaskHelper.GetGrandeyeSettingsInterface(contextManager, ref graphNumber);
                    if (geSettingsIface != null)
                    {
                        flowLayoutPanelMain.Hide();

                        int hBitmap = 0;
                        double tstamp = 0;
                        int hBitmapFormat = 0;
                        geSettingsIface.GetGrandeyeCurrentImage(graphNumber,ref hBitmap,ref tstamp, hBitmapFormat);

                        if (hBitmap == 0) System.Console.WriteLine("Failed  FromHbitmap((IntPtr)hBitmap)  at geSettingsIface.GetGrandeyeCurrentImage()");
                        else tempBitmap = System.Drawing.Image.FromHbitmap(new IntPtr(hBitmap));

                        DeleteObject(new IntPtr(hBitmap));  // this fixed some memory leaks

                        flowLayoutPanelMain.Show();
                    }
                }
                else if (DragonflyTaskHelper.IsDragonflyStreamAlternate(contextManager))
                {
                    // Same sequence as the Grandeye branch, using the Dragonfly settings
                    // interface.
                    int graphNumber = 0;
                    DSGraphSupport.IIntegralDragonflySettings dragonflySettingsIface = DragonflyTaskHelper.GetDragonflySettingsInterface(contextManager, ref graphNumber);
                    if (dragonflySettingsIface != null)
                    {
                        flowLayoutPanelMain.Hide();

                        int hBitmap = 0;
                        double tstamp = 0;
                        int hBitmapFormat = 0;
                        dragonflySettingsIface.GetDragonflyCurrentImage(graphNumber, ref hBitmap, ref tstamp, hBitmapFormat);

                        if (hBitmap == 0) System.Console.WriteLine("Failed  FromHbitmap((IntPtr)hBitmap)  at dragonflySettingsIface.GetDragonflyCurrentImage()");
                        else tempBitmap = System.Drawing.Image.FromHbitmap(new IntPtr(hBitmap));

                        DeleteObject(new IntPtr(hBitmap));  // this fixed some memory leaks

                        flowLayoutPanelMain.Show();
                    }
                }
                else
                {
                    // For other streams the overlay supplies the frame; with no overlay,
                    // tempBitmap stays null and the preview is unchanged.
                    if (sri.VideoOverlay != null) sri.VideoOverlay.GetCurrentImage(true, out tempBitmap, out aspectRatio);
                }

                // The old preview is disposed before the copy replaces it, and the fetched frame
                // is disposed after it is copied, so only the form's own copy survives.
                if (tempBitmap != null)
                {
                    pbPreview.Image.Dispose();
                    pbPreview.Image = new Bitmap(tempBitmap);
                    tempBitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// Showing the note panel locks the type to PNG because CreateNoteImage always writes PNG;
        /// clearing the check unlocks the combo but leaves PNG selected.
        /// </summary>
        private void checkBoxAddNote_Click(object sender, EventArgs e)
        {
            panelAddNote.Visible = (sender as CheckBox).Checked;
            if (panelAddNote.Visible)
            {
                richTextBoxAddNote.Focus();
                cbFileType.Enabled = false;
                cbFileType.SelectedItem = "PNG";
            }
            else cbFileType.Enabled = true;
         }

        /// <summary>
        /// Runs on every close path, including Cancel, Escape, the title bar and after a save, so
        /// the preview is always released and the tour is resumed.
        /// </summary>
        private void SnapshotPreview_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (pbPreview.Image != null)
            {
                pbPreview.Image.Dispose();
                pbPreview.Image = null;
            }
            ResumeTourIfStopped();
        }

        /// <summary>
        /// Marks keys that, on a US layout, type characters Windows does not allow in file names: *
        /// " &lt; &gt; : with Shift, and \ | / ? on their own; every other key is allowed.
        /// </summary>
        private void tbFileName_KeyDown(object sender, KeyEventArgs e)
        {
            validKeyEntered = true;
            var keyCode = e.KeyCode;
            if ((e.Shift && (keyCode == Keys.D8 || keyCode == Keys.OemQuotes || 
                keyCode == Keys.Oemcomma || keyCode == Keys.OemPeriod ||
                keyCode == Keys.OemSemicolon)) || keyCode == Keys.OemPipe ||
                keyCode == Keys.OemQuestion)
            {
                validKeyEntered = false;
            }
        }

        /// <summary>
        /// Suppresses the character marked by the preceding KeyDown and beeps instead.
        /// </summary>
        private void tbFileName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!validKeyEntered)
            {
                System.Media.SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }
    }
}
