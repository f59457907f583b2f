/*
 * Captures one still image from every camera of a connected system and then lets the user save
 * them as a browsable HTML report. TakeSnapshot starts DoWork on a background thread. DoWork
 * renders each camera into its own panel on a separate STA thread, at most ten at a time, and
 * writes either the first usable frame or, after the render delay, a labelled black placeholder to
 * a temporary PNG listed in _imagePaths. Once every camera thread has joined, WorkCompleted shows
 * Save or Try Again. SaveSystemSnapshot stitches the images eight to a sheet, writes index.html
 * linking the sheets, moves the sheets into an images folder and deletes the per-camera
 * temporaries.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DSGraphSupport;
using ObraNia.Sources;
using Integral.Common.Persistence;
using Integral.Common.Utility;

namespace Syraro.Tasks.SystemSnapshot
{
    public class SystemSnapshotForm : Form
    {
        #region Private Fields            
        private TableLayoutPanel tableLayoutPanelMain;
        private ProgressBar progressBarMain;
        private Button buttonSave;
        private Button buttonCancel;
        private FlowLayoutPanel flowLayoutPanelButtons;
        private Label labelInfo;
        private FlowLayoutPanel flowLayoutPanelPanels;
        /// <summary>
        /// How long each camera thread waits for a frame before a placeholder is written. The same
        /// value is printed in the placeholder text by VerifyImage.
        /// </summary>
        private readonly TimeSpan RENDER_DELAY = TimeSpan.FromSeconds(30.0);
        private Label label1;
        private Button buttonTryAgain;
        /// <summary>
        /// Set by TakeSnapshot and cleared last in WorkCompleted. While it is true, further
        /// TakeSnapshot calls, including Try Again, return without starting a run.
        /// </summary>
        private volatile bool _isRunning = false;
        /// <summary>
        /// Incremented once per camera by whichever of the sample callback or the timer handles it.
        /// Together with _numCameras it gives the progress percentage. WorkCompleted resets both to
        /// zero.
        /// </summary>
        private volatile int _camerasFound = 0;
        private volatile int _numCameras = 0;
        /// <summary>
        /// Polled by every camera thread's wait loop and by DoWork. WorkCompleted reads it to
        /// choose between Cancelled and Success, then clears it.
        /// </summary>
        private volatile bool _abortWork = false;
        /// <summary>
        /// Non-null only between TakeSnapshot and WorkCompleted. AttemptStopWorking sets the abort
        /// flag only while a run is in progress.
        /// </summary>
        private Thread _workThread = null;
        private IIntegralSystem _currentSystem = null;
        /// <summary>
        /// Temporary image files from the current run. Camera threads add to it under a lock.
        /// RemoveImagePaths deletes the files and empties it, and StitchImages reads it in sorted
        /// order.
        /// </summary>
        private List<string> _imagePaths = new List<string>();
        private FolderBrowserDialog folderBrowserDialogMain;
        #endregion
        //=================================================================================================
        #region Public Methods            
        public SystemSnapshotForm()
        {
            InitializeComponent();
            // The folder dialog must exist before SelectedPath is set, so this line has to follow
            // InitializeComponent.
            folderBrowserDialogMain.SelectedPath = DesktopDir;
        }
        //=================================================================================================
        [System.Runtime.InteropServices.DllImport( "gdi32.dll" )]
        private static extern bool DeleteObject( IntPtr hObject );
        /// <summary>
        /// Used only as the folder dialog's starting location.
        /// </summary>
        private string DesktopDir
        {
            get { return Environment.GetFolderPath( Environment.SpecialFolder.Desktop ); }
        }
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Closing the form asks the run to stop and deletes the temporary images that have already
        /// been written.
        /// </summary>
        private void SystemSnapshotForm_FormClosing( object sender, FormClosingEventArgs e )
        {
            AttemptStopWorking();
            RemoveImagePaths();
        }
        /// <summary>
        /// Disabling the button blocks repeated clicks. The run ends once every camera thread has
        /// seen the flag, and WorkCompleted then offers Try Again.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            buttonCancel.Enabled = false;
            AttemptStopWorking();
        }
        /// <summary>
        /// The bar is set to 100 even when SaveSystemSnapshot returned early because of a bad path,
        /// a stitch error or a declined overwrite.
        /// </summary>
        private void buttonSave_Click( object sender, EventArgs e )
        {
            SaveSystemSnapshot();
            UpdateProgress( 100 );
        }
        private void buttonTryAgain_Click( object sender, EventArgs e )
        {
            // Reuses the system from the last TakeSnapshot call, so the same connection and
            // not-running checks apply.
            TakeSnapshot( _currentSystem );
        }
        /// <summary>
        /// Runs on the background thread started by TakeSnapshot. It starts one thread per camera,
        /// waits for all of them, releases their renders and hands back to the UI thread through
        /// WorkCompleted.
        /// </summary>
        private void DoWork()
        {
            List<IStreamRenderInfo> streamRenderInfos = new List<IStreamRenderInfo>();
            // Counts every camera of every recorder into _numCameras, which is the progress
            // denominator. With seven cameras the extra increment below makes it 8, so seven
            // finished cameras show ceil(87.5) = 88 percent until WorkCompleted sets 100.
            _currentSystem.DvrSystem.Recorders.ForEach( recorder => recorder.Cameras.ForEach( camera => _numCameras++ ) );
            _numCameras++; //  external camera will have an ID of 0

            try
            {                
                var threadTasks = new List<Thread>();
                ParameterizedThreadStart camera_doWork = null;
                // With an initial count of zero, every camera thread blocks in WaitOne until the
                // Release(10) after the loop. No capture starts until all threads are created, and
                // each finishing thread frees one slot for the next.
                Semaphore sem = new Semaphore(0, 10); //  make sure we run no more than 10 threads at a time
                int threadNumber = 1;

                foreach ( IRecorder recorder in _currentSystem.DvrSystem.Recorders )
                {
                    if (_abortWork) break;                    

                    foreach (ICamera camera in recorder.Cameras)
                    {
                        // One delegate is built and shared by all threads. The camera arrives as
                        // the Start argument, and the render info, timer, flags and sample
                        // counters are locals, so each thread gets its own.
                        if ( camera_doWork == null )
                        {
                            camera_doWork = new ParameterizedThreadStart( ( object camObj ) =>
                            {                            
                                sem.WaitOne();
                                // Cleared by either the sample callback or the timer. The polling
                                // loop below keeps this thread alive until then.
                                bool wait = true;
                                ICamera cam = camObj as ICamera;

                                IStreamRenderInfo sri = null;
                                System.Threading.Timer timer = null;
                                NewSampleDelegate newSampleCB = null;
                                int dragonflySampleCount = 0;
                                int dragonflyMinSamples = 0;
                                try
                                {
                                    // Created synchronously on the UI thread, so the panel already
                                    // belongs to the form when Render draws into it.
                                    Panel panelVideo = GetVideoPanel();                                
                                    sri = cam.Render( panelVideo );                                
                                    // A stitched camera is only captured after enough samples have
                                    // arrived: one per multi-stream ID, or 2 otherwise. With three
                                    // IDs, the first two samples are skipped and the third is
                                    // captured.
                                    ObraNia.Sources.Stream dragonflyStream = sri.IsDragonflyCamera ? cam as ObraNia.Sources.Stream : null;
                                    if ( dragonflyStream != null )
                                        dragonflyMinSamples = dragonflyStream.IsMultiStream ? dragonflyStream.MultiStreamIds.Length : 2;

                                    // Returning here still runs the finally block, which unrenders
                                    // the stream and releases the semaphore slot.
                                    if ( _abortWork )
                                        return;

                                    // Shared by the timer callback and the sample callback.
                                    // Whichever of them handles the camera first sets it, and the
                                    // other then ignores the camera.
                                    bool handled = false;

                                    //  only wait 30 seconds per image.
                                    TimerCallback timerCB = ( object state ) =>
                                    {
                                        if ( !handled )
                                        {
                                            string tempPath = string.Empty;
                                            try
                                            {
                                                // A black 320 by 240 image is blank by
                                                // IsImageBlank's test, so VerifyImage always writes
                                                // the not-responded text and camera details onto it.
                                                Bitmap tempImage = new Bitmap(320, 240);
                                                using ( Graphics graphics = Graphics.FromImage( tempImage ) )
                                                {
                                                    graphics.FillRectangle( Brushes.Black, new Rectangle( 0, 0, 320, 240 ) );
                                                }

                                                VerifyImage( tempImage, sri.Stream as ICamera );
                                                tempPath = Path.GetTempFileName();
                                                // The path is listed before the save, so
                                                // RemoveImagePaths still finds it if the save
                                                // throws.
                                                lock ( _imagePaths )
                                                    _imagePaths.Add( tempPath );
                                                tempImage.Save( tempPath, System.Drawing.Imaging.ImageFormat.Png );
                                                tempImage.Dispose();
                                            }
                                            catch ( Exception ex )
                                            {
                                                System.Diagnostics.Trace.WriteLine( "exception caught in SystemSnapshotForm.DoWork() foreach camera @ timerCallback:, " +
                                                    " for cam ID = [" + cam.CameraID +
                                                    "] @@@@@@ :  "
                                                    + ex.ToString() );
                                            }

                                            // The camera counts as found even if the placeholder
                                            // failed, so progress still advances.
                                            _camerasFound += 1;
                                            double progressPercentage = Convert.ToDouble( _camerasFound ) / Convert.ToDouble( _numCameras ) * 100.0;
                                            int progress = Convert.ToInt32( Math.Ceiling( progressPercentage ) );
                                            UpdateProgress( progress );
                                        }

                                        handled = true;
                                        // Clearing wait releases this camera thread's polling loop
                                        // whether or not a placeholder was written.
                                        wait = false;
                                    };

                                    // Called for each sample the render produces. Only the first
                                    // usable one is captured; later calls return at once.
                                    newSampleCB = ( Int32 type,
                                                    Int32 number,
                                                    Int32 size,
                                                    decimal time,
                                                    System.Object data ) =>
                                        {
                                            if ( !wait || handled )
                                                return;
                                            try
                                            {
                                                Bitmap frame = null;
                                                double aspectRatio = 0.0;
                                                // These camera types are captured through a GDI
                                                // bitmap handle filled by their settings interface,
                                                // not through the video overlay.
                                                if ( sri.IsGrandeyeCamera || sri.IsDragonflyCamera )
                                                {
                                                    //  Grandeye and Dragonfly are fisheye cameras and require special attention
                                                    //  to capture the current image.
                                                    int hBitmap = 0;
                                                    int mode = 0;
                                                    if ( sri.IsGrandeyeCamera )
                                                    {
                                                        IIntegralGrandeyeSettings settingsInterface = GrandeyeTaskHelper.GetGrandeyeSettingsInterface( sri as StreamRenderInfo );
                                                        if ( settingsInterface != null )
                                                            settingsInterface.GetGrandeyeCurrentImage( sri.StreamNumber, ref hBitmap, ref aspectRatio, mode );
                                                    }
                                                    else if ( sri.IsDragonflyCamera )
                                                    {
                                                        //  wait for enough samples before we grab a snapshot of the stitched image
                                                        dragonflySampleCount++;
                                                        if ( dragonflySampleCount < dragonflyMinSamples )
                                                            return;
                                                        IIntegralDragonflySettings settingsInterface = DragonflyTaskHelper.GetDragonflySettingsInterface( sri as StreamRenderInfo );
                                                        if ( settingsInterface != null )
                                                            settingsInterface.GetDragonflyCurrentImage( sri.StreamNumber, ref hBitmap, ref aspectRatio, mode );
                                                    }

                                                    // FromHbitmap copies the GDI bitmap into a managed
                                                    // Bitmap. The handle is then freed with DeleteObject
                                                    // so it is not leaked once per capture.
                                                    frame = Image.FromHbitmap( (IntPtr)hBitmap );
                                                    if ( hBitmap == 0 )
                                                        System.Diagnostics.Trace.WriteLine( "Failed FromHbitmap((IntPtr)hBitmap) as settingsInterface.GetGrandeye/DragonflyCurrentImage()" );
                                                    DeleteObject( (IntPtr)hBitmap );
                                                }
                                                else
                                                {
                                                    // Other cameras take the current frame straight from
                                                    // the overlay, which also supplies the aspect ratio
                                                    // used for resizing.
                                                    sri.VideoOverlay.GetCurrentImage( true, out frame, out aspectRatio );
                                                }

                                                // Scales the frame so its long side is 480 pixels.
                                                // The original bitmap is disposed inside
                                                // ResizeImage.
                                                frame = ResizeImage( frame, aspectRatio );
                                                VerifyImage( frame, sri.Stream as ICamera );

                                                string tempPath = Path.GetTempFileName();
                                                // Renames the temporary file to the thread's number
                                                // padded to three digits. Thread 7 gives 007, so the
                                                // later string sort of _imagePaths follows camera
                                                // enumeration order for up to 999 cameras.
                                                tempPath = tempPath.Replace( Path.GetFileNameWithoutExtension( tempPath ), string.Format( "{0:000}", int.Parse( Thread.CurrentThread.Name ) ) );
                                                lock ( _imagePaths )
                                                    _imagePaths.Add( tempPath );
                                                frame.Save( tempPath, System.Drawing.Imaging.ImageFormat.Png );
                                                frame.Dispose();
                                                // Set only when a frame was saved. That stops a
                                                // later timer firing from adding a placeholder for
                                                // the same camera.
                                                handled = true;
                                            }
                                            catch ( Exception ex )
                                            {
                                                System.Diagnostics.Trace.WriteLine( "exception caught in SystemSnapshotForm.DoWork() @NewSampleReceived CB for cam ID = [" + cam.CameraID +
                                                    "]  : " + ex.ToString() );
                                            }
                                            // A capture that throws still counts toward progress
                                            // and clears wait. This thread's loop then ends and
                                            // its finally block disposes the timer.
                                            _camerasFound += 1;
                                            double progressPercentage = Convert.ToDouble( _camerasFound ) / Convert.ToDouble( _numCameras ) * 100.0;
                                            int progress = Convert.ToInt32( Math.Ceiling( progressPercentage ) );

                                            UpdateProgress( progress );

                                            wait = false;
                                        };

                                    // The handler is subscribed only after both callbacks exist.
                                    // The finally block removes it again.
                                    sri.NewSampleReceived += newSampleCB;

                                    // A period of -1 ms means the timer fires once, after
                                    // RENDER_DELAY, and never repeats.
                                    timer = new System.Threading.Timer( timerCB,
                                        null,
                                        RENDER_DELAY,
                                        TimeSpan.FromMilliseconds( -1 ) );
                    
                                    sri.VideoOverlay.EnabledItems = VideoOverlayItems.EventGlow | 
                                                                    VideoOverlayItems.DateTime |
                                                                    VideoOverlayItems.MotionBlocks |
                                                                    VideoOverlayItems.ImageQuality |
                                                                    VideoOverlayItems.Pan |
                                                                    VideoOverlayItems.Tilt;
                                    // Several camera threads add here at once, hence the lock.
                                    // DoWork unrenders every entry after the joins.
                                    lock ( streamRenderInfos )
                                        streamRenderInfos.Add( sri );

                                    // Keeps this STA thread pumping window messages, checking
                                    // every 20 ms, until a sample or the timer clears wait or the
                                    // run is aborted.
                                    while ( wait && !_abortWork )
                                    {
                                        Application.DoEvents();
                                        Thread.Sleep( 20 );
                                    }

                                }
                                catch ( Exception ex )
                                {
                                    System.Diagnostics.Trace.WriteLine( "exception caught in SystemSnapshotForm.DoWork() foreach camera for cam ID = [" + cam.CameraID +
                                        "]  :  " + ex.ToString() );
                                }
                                finally
                                {
                                    //  OK, we're done here.  Unregister the event handler and release memory.
                                    //  VERY BAD things happen in Garbage Collector if
                                    //  this event handler is not removed here.
                                    if ( sri != null )
                                    {
                                        if ( newSampleCB != null )
                                            sri.NewSampleReceived -= newSampleCB;
                                        sri.Unrender();
                                        sri = null;
                                        if (timer != null)
                                            timer.Dispose();
                                    }

                                    // Released in finally so that every exit path frees a slot for
                                    // the next waiting camera thread, including the early abort
                                    // return and exceptions.
                                    sem.Release();
                                }
                            } );
                        }

                        var thread = new Thread( camera_doWork );
                        thread.SetApartmentState( ApartmentState.STA );
                        // Threads are named 1, 2, 3 and so on in enumeration order. The sample
                        // callback parses this name to build the image file name.
                        thread.Name = ( threadNumber++ ).ToString();
                        thread.Start( camera );
                        threadTasks.Add( thread );
                    }
                }

                // Opens all ten slots at once, now that every camera thread exists and is blocked
                // in WaitOne.
                sem.Release( 10 );

                // Waits for every camera thread, so all image paths are listed before the sort and
                // before WorkCompleted runs.
                foreach ( var thread in threadTasks )
                {
                    thread.Join();
                }

                streamRenderInfos.ForEach( sri => { if ( sri != null ) sri.Unrender(); } );
                streamRenderInfos.Clear();


                // Sorts by path string, which places the numbered frame files in thread order
                // ahead of the stitching done later.
                _imagePaths.Sort();
                UpdateInformation( Properties.Resources.SystemSnapshot_Processing );

                string status = _abortWork ? Properties.Resources.SystemSnapshot_Aborting : Properties.Resources.SystemSnapshot_Finalizing;
                UpdateInformation( status );

                // Marshals to the UI thread, where the buttons, counters and running flag are
                // reset.
                WorkCompleted();
            }
            catch ( Exception ex )
            {
                System.Diagnostics.Trace.WriteLine( ex.ToString() );
            }
        }
        /// <summary>
        /// Entry point for a run. It does nothing for a null system, a system that is not
        /// connected, or while a run is already in progress.
        /// </summary>
        public void TakeSnapshot( IIntegralSystem system )
        {
            if ( system == null ||
                 system.ConnectionState != ObraNia.Sources.ConnectionState.Connected ||
                 _isRunning )
                return;

            _isRunning = true;
            _currentSystem = system;

            // Deletes any images left from an earlier run so they are not stitched into this one.
            RemoveImagePaths();

            _workThread = new Thread( DoWork );
            _workThread.SetApartmentState( ApartmentState.STA );
            _workThread.Start();

            // Runs after the thread has started. If called off the UI thread, it re-posts itself
            // there.
            WorkStarted ();
        }
        #endregion
        //=================================================================================================
        #region Private Methods        
        private bool IsInvokeRequired( System.Action del )
        {
            // Returns true after queuing del on the UI thread with BeginInvoke, so the caller must
            // return at once. Returns false on the UI thread, where the caller carries on itself.
            bool isInvokeRequired = false;
            if ( this.InvokeRequired )
            {
                this.BeginInvoke( del );
                isInvokeRequired = true;
            }
            return isInvokeRequired;
        }
        /// <summary>
        /// Same as the parameterless helper, but passes obj as the single argument of the queued
        /// call.
        /// </summary>
        private bool IsInvokeRequired<T>( Action<T> del, T obj )
        {
            bool isInvokeRequired = false;
            if ( this.InvokeRequired )
            {
                this.BeginInvoke( del, new object[] { obj } );
                isInvokeRequired = true;
            }
            return isInvokeRequired;
        }
        /// <summary>
        /// Runs on the UI thread because it shows a modal folder dialog. Each early return leaves
        /// the per-camera temporary images in place so the user can try again.
        /// </summary>
        private void SaveSystemSnapshot()
        {
            if ( IsInvokeRequired( SaveSystemSnapshot ) )
                return;

            // Moves the bar back from 100 so the staged values below show the save's progress.
            UpdateProgress( 2 );
            DialogResult result = folderBrowserDialogMain.ShowDialog();

            if ( result != DialogResult.OK || string.IsNullOrEmpty( folderBrowserDialogMain.SelectedPath ) )
            {
                UpdateInformation( Properties.Resources.SystemSnapshot_IncorrectPath );
                return;
            }

            // Picks a folder that does not exist yet. For a system named Site, it tries Site, then
            // Site_1, then Site_2, and so on.
            string rootDir = Path.Combine( folderBrowserDialogMain.SelectedPath, _currentSystem.Name );
            string originalDir = rootDir;
            int index = 1;
            while ( Directory.Exists( rootDir ) )
            {
                rootDir = string.Format( "{0}_{1}", originalDir, index );
                index++;
            }

            string imagesDir = Path.Combine( rootDir, @"images" );
            // Creating the images folder also creates the root folder that index.html is written
            // to.
            Directory.CreateDirectory( imagesDir );
            UpdateProgress( 30 );

            //  Stitch images together.
            string[] stitchedImages = StitchImages();
            // An empty result means no sheets were made, which happens when no images were listed.
            bool proceed = stitchedImages.Length > 0;
            UpdateProgress( 50 );

            if ( !proceed )
            {
                UpdateInformation( Properties.Resources.SystemSnapshot_StitchError );
                return;
            }

            //  Create index.html file.
            UpdateProgress( 70 );
            // Returns false only when index.html already exists and the user declines to overwrite
            // it.
            proceed = CreateHtmlFile( rootDir, stitchedImages );

            if ( !proceed )
            {
                UpdateInformation( Properties.Resources.SystemSnapshot_Cancelled );
                return;
            }

            //  Now move the files to the images directory.
            UpdateProgress( 90 );

            foreach ( string srcPath in stitchedImages )
            {
                string name = Path.GetFileName( srcPath );
                // The sheets are saved as temporary .tmp files, so each is renamed to .png here.
                // HtmlBuilder builds the same names for its img tags.
                name = Path.ChangeExtension( name, @".png" );
                string destPath = Path.Combine( imagesDir, name );
                System.IO.File.Move( srcPath, destPath );
            }

            // Deletes the individual camera images. The stitched sheets have already been moved
            // and are not in _imagePaths.
            RemoveImagePaths();
            buttonSave.Visible = false;

            UpdateInformation( Properties.Resources.SystemSnapshot_SaveComplete );
            // Closes the form one second after the completion message, using a pool thread so the
            // UI thread is not blocked while it waits.
            ThreadPool.QueueUserWorkItem( ( object o ) =>
            {
                Thread.Sleep( 1000 );
                this.BeginInvoke( new Action( Close ) );
            } );
        }
        /// <summary>
        /// Only sets the flag. Camera threads see it in their wait loop, and DoWork finishes
        /// through WorkCompleted.
        /// </summary>
        private void AttemptStopWorking()
        {
            if ( _workThread != null )
                _abortWork = true;
        }
        /// <summary>
        /// Resets the buttons for a running state: only Cancel is shown and enabled.
        /// </summary>
        private void WorkStarted()
        {
            if ( IsInvokeRequired( WorkStarted ) )
                return;

            buttonSave.Visible = false;
            buttonTryAgain.Visible = false;
            buttonCancel.Enabled = true;
            buttonCancel.Visible = true;

            UpdateInformation( Properties.Resources.SystemSnapshot_PleaseWait );
            UpdateProgress( 2 );
        }
        /// <summary>
        /// Called from DoWork's background thread and re-posted to the UI thread. It must run there
        /// because it changes controls and the shared run state.
        /// </summary>
        private void WorkCompleted()
        {
            if ( IsInvokeRequired( WorkCompleted ) )
                return;

            UpdateProgress( 100 );
            string status = _abortWork ? Properties.Resources.SystemSnapshot_Cancelled : Properties.Resources.SystemSnapshot_Success;
            UpdateInformation( status );
            buttonCancel.Visible = false;

            _numCameras = 0;
            _camerasFound = 0;
            _workThread = null;

            // An aborted run discards its images and offers Try Again. A completed run offers Save
            // instead.
            if ( _abortWork )
            {
                buttonTryAgain.Visible = true;
                RemoveImagePaths();
            }
            else
                buttonSave.Visible = true;
            _abortWork = false;
   
            // Cleared last, so a new TakeSnapshot can start only after the buttons and counters
            // have been reset.
            _isRunning = false;
        }
        private void RemoveImagePaths()
        {
            // Skips paths whose files are already gone and then empties the list, so calling it
            // twice is harmless.
            _imagePaths.ForEach( path => { if ( System.IO.File.Exists( path ) ) System.IO.File.Delete( path ); } );
            _imagePaths.Clear();
        }
        /// <summary>
        /// Runs on the UI thread. A call from another thread is re-posted there with the value.
        /// </summary>
        private void UpdateProgress(int progress)
        {
            if ( this.IsInvokeRequired( UpdateProgress, progress ) )
                return;
            progressBarMain.Value = progress;
        }
        private Panel GetVideoPanel()
        {
            Panel panel = null;
            // The panel has to be created on the UI thread so it can be added to
            // flowLayoutPanelPanels.
            Action getPanel = () =>
            {
                panel = new Panel();
                flowLayoutPanelPanels.Controls.Add( panel );
            };

            // Invoke, unlike BeginInvoke, waits for the action to finish, so panel is set by the
            // time it is returned.
            if ( InvokeRequired )
                this.Invoke( getPanel );
            else
            {
                panel = new Panel();
                flowLayoutPanelPanels.Controls.Add( panel );
            }

            return panel;
        }
        /// <summary>
        /// Leaves any image with a non-black sampled pixel untouched. A blank image gets white text
        /// on it: the wait in seconds, the camera name and number, and for IP cameras the address.
        /// </summary>
        private void VerifyImage(Bitmap image, ICamera camera)
        {
            if ( !IsImageBlank( image ) ) // there is nothing wrong with this image, so just bail out.
                return;

            using ( Graphics graphics = Graphics.FromImage( image ) )
            {
                Font font = new Font( "Tahoma", 12 );
                graphics.DrawString( string.Format( Properties.Resources.SystemSnapshot_HasntResponded, RENDER_DELAY.TotalSeconds ), font, Brushes.White, new PointF( 0, 0 ) );
                graphics.DrawString( string.Format( Properties.Resources.SystemSnapshot_CameraName, camera.Name ), font, Brushes.White, new PointF( 0, 20 ) );
                graphics.DrawString( string.Format( Properties.Resources.SystemSnapshot_CameraNumber, camera.Number ), font, Brushes.White, new PointF( 0, 40 ) );
                // Non-IP cameras stop after three lines, at y 0, 20 and 40. IP cameras get a
                // fourth line at y 60.
                if( !camera.IsIpCamera )
                    return;

                INetworkSource source = camera.Source as INetworkSource;
                graphics.DrawString( string.Format( Properties.Resources.SystemSnapshot_CameraIp, source.IPAddress ), font, Brushes.White, new PointF( 0, 60 ) );
            
            }
        }
        /// <summary>
        /// Samples every fifth pixel from (1, 1) and treats the image as blank only if all sampled
        /// pixels have zero red, green and blue. Alpha is ignored. A 320 by 240 image is tested at
        /// 64 columns by 48 rows, or 3072 pixels.
        /// </summary>
        private static bool IsImageBlank( Bitmap image )
        {
            const int stride = 5;
            for ( int height = 1; height < image.Height; height += stride )
            {
                for ( int width = 1; width < image.Width; width += stride )
                {
                    Color pixel = image.GetPixel( width, height );
                    if ( pixel.R != 0 || pixel.G != 0 || pixel.B != 0 )
                        return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Scales the long side to 480 and the short side to 480 divided by the aspect ratio,
        /// rounded up. A landscape frame with ratio 2.0 becomes 480 by 240, and a portrait one
        /// becomes 240 by 480. A ratio of 0 makes the division infinite, Convert.ToInt32 throws,
        /// and the caller's catch logs it.
        /// </summary>
        private Bitmap ResizeImage(Bitmap image, double aspectRatio)
        {
            int width;
            int height;
            double imageWidth = 480.0;
            int imageHeight = Convert.ToInt32( Math.Ceiling( imageWidth / aspectRatio ) );

            if ( image.Width > image.Height )
            {
                width = Convert.ToInt32( imageWidth );
                height = imageHeight;
            }
            else
            {
                height = Convert.ToInt32( imageWidth );
                width = imageHeight;
            }

            Bitmap ret = new Bitmap( image, width, height );
            // The source bitmap is disposed here, so callers must use only the returned bitmap.
            image.Dispose();
            return ret;
        }
        /// <summary>
        /// Runs on the UI thread. An empty or null string hides the label instead of showing blank
        /// text.
        /// </summary>
        private void UpdateInformation(string info)
        {
            if ( this.IsInvokeRequired( UpdateInformation, info ) ) 
                return;

            if ( string.IsNullOrEmpty( info ) )
            {
                labelInfo.Visible = false;
                labelInfo.Text = string.Empty;
            }
            else
            {
                labelInfo.Text = info;
                labelInfo.Visible = true;
            }

        }
        /// <summary>
        /// Splits the sorted images into groups of eight, by index divided by 8, and stitches each
        /// group into one sheet. Nineteen images give three sheets holding 8, 8 and 3 images.
        /// </summary>
        private string[] StitchImages()
        {
            int index = 0;
            // The counter runs as the grouping query reads the images, so the sequence is
            // enumerated only once.
            var images = GetImages().Select( image => new { Index = index++, Image = image } );
            var stitchGroups = from image in images
                               group image by ( image.Index / 8 ) into group1
                               select group1;

            var stitchedPaths = new List<string>();

            foreach ( var stitchGroup in stitchGroups )
            {
                Bitmap[] prestitchedImages = stitchGroup.Select( image => image.Image ).ToArray();
                stitchedPaths.Add( StitchImages( prestitchedImages ) );
            }

            return stitchedPaths.ToArray();
        }
        /// <summary>
        /// Draws the images in pairs on a two-column grid: columns 480 wide with a 2 pixel gap, and
        /// each row as tall as its taller image. Five images 240 tall give 3 rows and a 962 by 724
        /// sheet, since 720 plus two gaps of 2 is 724. Returns the path of the temporary PNG.
        /// </summary>
        private string StitchImages(Bitmap[] images)
        {
            const int offset = 2;
            const int width = 480;
            int numImages = images.Length;
            int height = CalculateTotalHeight( images );

            // (n + 1) / 2 is the row count, and the rows are separated by one fewer gap than there
            // are rows.
            using ( Bitmap ret = new Bitmap( width * 2 + offset, height + offset * ( ( ( numImages + 1 ) / 2 ) - 1 ) ) )
            {
                using ( Graphics graphics = Graphics.FromImage( ret ) )
                {
                    int y = 0;
                    for ( int i = 0; i < images.Length; i += 2 )
                    {
                        Bitmap left = images[i];
                        graphics.DrawImage( left, new Rectangle( 0, y, left.Width, left.Height ));
                        // With an odd count, the last image sits alone in the left column.
                        if ( i + 1 == images.Length )
                        {
                            y += left.Height + offset;
                        }
                        else
                        {
                            Bitmap right = images[i + 1];
                            graphics.DrawImage( right, new Rectangle( width + offset, y, right.Width, right.Height ) );
                            y += Math.Max( right.Height, left.Height ) + offset;
                            right.Dispose();
                        }
                        // Each source bitmap is disposed once drawn, which releases the file that
                        // GetImages opened.
                        left.Dispose();
                    }
                }

                string tempFilePath = Path.GetTempFileName();
                ret.Save( tempFilePath, System.Drawing.Imaging.ImageFormat.Png );

                return tempFilePath;
            }
        }
        /// <summary>
        /// Loads every listed image in sorted order. The bitmaps stay open until the stitch step
        /// disposes them.
        /// </summary>
        private Bitmap[] GetImages()
        {
            return _imagePaths.Select( path => new Bitmap( path ) ).ToArray();
        }
        /// <summary>
        /// Adds up the height of each row of two: the taller image of a pair, or the single image
        /// of an odd last row.
        /// </summary>
        private static int CalculateTotalHeight(Bitmap[] images)
        {
            int ret = 0;
            for ( int i = 0; i < images.Length; i += 2 )
            {
                if ( i + 1 == images.Length )
                    ret += images[i].Height;
                else
                    ret += Math.Max( images[i].Height, images[i + 1].Height );
            }
            return ret;
        }
        /// <summary>
        /// Writes index.html into rootDir. If the file exists, the user is asked before
        /// overwriting, and a refusal makes this return false without writing.
        /// </summary>
        private bool CreateHtmlFile(string rootDir, string[] stitchedImagePaths)
        {
            bool ret = true;
            string path = Path.Combine( rootDir, @"index.html" );
            if ( System.IO.File.Exists( path ) )
            {
                bool confirmOverwrite = ApplicationTaskHelpers.ConfirmOverwrite( App.IntegralApplication, "index.html", string.Empty );
                if ( confirmOverwrite )
                    System.IO.File.Delete( path );
                else
                    ret = false;
            }

            if ( ret )
            {
                string html = HtmlBuilder( stitchedImagePaths );
                System.IO.File.WriteAllText( path, html );
            }

            return ret;
        }
        /// <summary>
        /// Yields one section per sheet, with ids Section0, Section1 and so on, in sheet order.
        /// </summary>
        private IEnumerable<SnapshotSection> GetSnapshotSections( string[] stitchedImagePaths )
        {
            SnapshotSection section;
            for ( int i = 0; i < stitchedImagePaths.Length; i++ )
            {
                int startNum = i * 8;
                // Each label spans eight numbers, so sheet 2 is labelled Cameras 9-16 and a
                // three-image third sheet is still labelled Cameras 17-24.
                string name = string.Format( "Cameras {0}-{1}", startNum + 1, startNum + 8 );
                section = new SnapshotSection();
                section.Id = "Section" + i;
                section.ImagePath = stitchedImagePaths[i];
                section.Name = name;

                yield return section;
            }
        }
        /// <summary>
        /// Builds the report page: a sidebar with one link per section plus Show All, followed by
        /// one div per sheet that points at images/ and the .png name the save step gives the file.
        /// </summary>
        private string HtmlBuilder(string[] stitchedImagePaths)
        {
            string ret = String.Empty;
            StringBuilder sb = new StringBuilder();
            SnapshotSection[] sections = GetSnapshotSections( stitchedImagePaths ).ToArray();

            sb.AppendLine( @"<!DOCTYPE html>" );
            sb.AppendLine( @"<html>" );
            sb.AppendLine( @"<head>" );
            sb.AppendLine( @"<title>System Snapshot</title>" );
            AddStyles( sb );
            AddJavascript( sb );
            sb.AppendLine( @"</head>" );

            sb.AppendLine( @"<body>" );
            sb.AppendLine( @"<h2>DS System Snapshot</h2>" );
            // The run's timestamp is written in the current culture's format.
            sb.AppendLine( DateTime.Now.ToString( System.Globalization.CultureInfo.CurrentCulture ) );
            sb.AppendLine( @"<br /><br />" );
            sb.AppendLine( @"<div id=""page-container"">" );
            sb.AppendLine( @"<div id=""side-container"">" );
            foreach ( SnapshotSection section in sections )
            {
                sb.AppendLine( string.Format( "<a href=\"javascript:void(0)\" onClick=\"Show('{0}');\">{1}</a><br /><br />", section.Id, section.Name ) );
            }
            sb.AppendLine( @"<a href=""javascript:void(0)"" onClick=""ShowAll();"">Show All</a>" );
            sb.AppendLine( @"</div>" );

            foreach ( SnapshotSection section in sections )
            {
                // Must match the rename in SaveSystemSnapshot, which is the file name of the sheet
                // with its extension changed to .png, or the img links will not resolve.
                string imageName = Path.ChangeExtension( Path.GetFileName( section.ImagePath ), @".png" );
                sb.AppendLine( string.Format( "<div id='{0}' class='section'>", section.Id ) );
                sb.AppendLine( string.Format( "<img src=\"images/{0}\" />", imageName ) );
                sb.AppendLine( @"</div>" );
            }

            sb.AppendLine( @"</div>" );
            sb.AppendLine( @"<script language=""javascript"" type=""text/javascript"">" );
            // Sections are hidden by the stylesheet, so this call is what shows them all when the
            // page loads.
            sb.AppendLine( @"ShowAll();" );
            sb.AppendLine( @"</script>" );
            sb.AppendLine( @"</body>" );
            sb.AppendLine( @"</html>" );
            

            ret = sb.ToString();

            return ret;
        }
        private static void AddStyles(StringBuilder sb)
        {
            sb.AppendLine( @"<style>" );
            sb.AppendLine( @"html { font-family: Tahoma }" );
            // Sections start hidden. Show and ShowAll in the script switch them to block.
            sb.AppendLine( @".section {float: left; display: none;}" );
            sb.AppendLine( @"#page-container {width: 1100px;}" );
            sb.AppendLine( @"#side-container {float: left; margin-right: 20px;}" );
            sb.AppendLine( @"</style>" );
        }
        /// <summary>
        /// Show hides every div of class section and then shows the one with the given id. ShowAll
        /// shows every section.
        /// </summary>
        private static void AddJavascript(StringBuilder sb)
        {
            sb.AppendLine( @"<script language=""javascript"" type=""text/javascript"">" );
            sb.AppendLine( @"function Show(id) {" );
            sb.AppendLine( @"	var elements = document.getElementsByTagName('div');" );
            sb.AppendLine( @"	for(var i = 0; i < elements.length; i++) {" );
            sb.AppendLine( @"		if (elements[i].className == 'section') {" );
            sb.AppendLine( @"		  elements[i].style.display = 'none';" );
            sb.AppendLine( @"		}" );
            sb.AppendLine( @"	}" );
            sb.AppendLine( @"	document.getElementById(id).style.display = 'block';" );
            sb.AppendLine( @"}" );
            sb.AppendLine( @"function ShowAll() {" );
            sb.AppendLine( @"	var elements = document.getElementsByTagName('div');" );
            sb.AppendLine( @"	for(var i = 0; i < elements.length; i++) {" );
            sb.AppendLine( @"		if (elements[i].className == 'section') {" );
            sb.AppendLine( @"		  elements[i].style.display = 'block';" );
            sb.AppendLine( @"		}" );
            sb.AppendLine( @"	}" );
            sb.AppendLine( @"}" );
            sb.AppendLine( @"</script>" );
        }
        #endregion
        //=================================================================================================
        #region Windows Form Designer generated code

        protected override void Dispose( bool disposing )
        {
            // Disposes the component container when the form is disposed, along with the base
            // form.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Creates the progress bar, info label, video panel area, three buttons and folder dialog,
        /// applies their resources, and wires the click and closing handlers. The constructor must
        /// call it before it uses any of them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemSnapshotForm));
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.progressBarMain = new System.Windows.Forms.ProgressBar();
            this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonTryAgain = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.flowLayoutPanelPanels = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.folderBrowserDialogMain = new System.Windows.Forms.FolderBrowserDialog();
            this.tableLayoutPanelMain.SuspendLayout();
            this.flowLayoutPanelButtons.SuspendLayout();
            this.flowLayoutPanelPanels.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.progressBarMain, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.flowLayoutPanelButtons, 1, 2);
            this.tableLayoutPanelMain.Controls.Add(this.labelInfo, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.flowLayoutPanelPanels, 0, 2);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // progressBarMain
            // 
            resources.ApplyResources(this.progressBarMain, "progressBarMain");
            this.tableLayoutPanelMain.SetColumnSpan(this.progressBarMain, 2);
            this.progressBarMain.Name = "progressBarMain";
            this.progressBarMain.Value = 2;
            // 
            // flowLayoutPanelButtons
            // 
            resources.ApplyResources(this.flowLayoutPanelButtons, "flowLayoutPanelButtons");
            this.flowLayoutPanelButtons.Controls.Add(this.buttonCancel);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonSave);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonTryAgain);
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.MinimumSize = new System.Drawing.Size(50, 0);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.MinimumSize = new System.Drawing.Size(50, 0);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonTryAgain
            // 
            resources.ApplyResources(this.buttonTryAgain, "buttonTryAgain");
            this.buttonTryAgain.MinimumSize = new System.Drawing.Size(50, 0);
            this.buttonTryAgain.Name = "buttonTryAgain";
            this.buttonTryAgain.UseVisualStyleBackColor = true;
            this.buttonTryAgain.Click += new System.EventHandler(this.buttonTryAgain_Click);
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.tableLayoutPanelMain.SetColumnSpan(this.labelInfo, 2);
            this.labelInfo.Name = "labelInfo";
            // 
            // flowLayoutPanelPanels
            // 
            resources.ApplyResources(this.flowLayoutPanelPanels, "flowLayoutPanelPanels");
            this.flowLayoutPanelPanels.Controls.Add(this.label1);
            this.flowLayoutPanelPanels.Name = "flowLayoutPanelPanels";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // folderBrowserDialogMain
            // 
            resources.ApplyResources(this.folderBrowserDialogMain, "folderBrowserDialogMain");
            // 
            // SystemSnapshotForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SystemSnapshotForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SystemSnapshotForm_FormClosing);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.flowLayoutPanelButtons.PerformLayout();
            this.flowLayoutPanelPanels.ResumeLayout(false);
            this.flowLayoutPanelPanels.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        //=================================================================================================
    }
}
