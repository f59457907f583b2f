/*
 * Lets the user choose where an exported video is written and checks that choice before the export
 * wizard moves on. The constructor records the format and the convert-to-exe flag in static
 * properties of ExportVideoFormatSelectPage, then fills the file name box with a path whose
 * extension matches that format. The Browse button opens a WinForms save dialog filtered to the
 * same format, and leaving the text box picks up the typed folder; both update a static
 * CurrentDirectory that later instances start from. On Next the name and folder are validated, the
 * folder may be created after a prompt, and the path is saved to LocalCache. Some characters that
 * cannot appear in file names are blocked while typing, with a beep and a short popup.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Syraro.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.IO;
using System.Windows.Input;

namespace Syraro.Tasks
{
    public partial class ExportVideoSelectFilePage : TaskDialog
    {
        /// <summary>
        /// Base name used when the page is opened without a file name; BuildDefaultExportFileName
        /// puts it in CurrentDirectory and adds the format's extension.
        /// </summary>
        public readonly string mDefaultFileName = "test";
        
        /// <summary>
        /// Reads and writes the text box directly, so the path the user typed is the one validated
        /// and saved; there is no separate copy.
        /// </summary>
        public string ExportFileName
        {
            get
            {
                return textBoxFileName.Text;
            }
            set
            {
                textBoxFileName.Text = value;
            }
        }

        /// <summary>
        /// Static, so the folder is shared by every instance of this page for the life of the
        /// process: a later export starts in the folder used by the previous one. It begins as the
        /// user's Pictures folder.
        /// </summary>
        static string _currentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        /// <summary>
        /// Only this class changes it, from the Browse dialog result and when the text box loses
        /// focus.
        /// </summary>
        public static string CurrentDirectory
        {
            get
            {
                return _currentDirectory;
            }
            private set
            {
                _currentDirectory = value;
            }
        }

        public ExportVideoSelectFilePage(ExportVideoFormat format, bool ConvertFileToExe, string aExportFileName)
        {
            InitializeComponent();
            this.Title = Properties.Resources.Export_Name;
            Information = Properties.Resources.Export_ChooseFileLocation;
            this.DefaultCommand = DialogCommands.Next.Name;
            this.Commands.Add(DialogCommands.Next);
            this.Commands.Add(DialogCommands.Back);
            this.Commands.Add(DialogCommands.Cancel);
            // These two statics must be set before BuildDefaultExportFileName runs, because it and
            // FilterString read the format and the exe flag from them rather than from the
            // constructor arguments.
            ExportVideoFormatSelectPage.ExportVideoType = format;
            ExportVideoFormatSelectPage.ConvertToExe = ConvertFileToExe;
            ExportFileName = BuildDefaultExportFileName(aExportFileName);
            
        }

        void onButtonBrowseClick(object sender, RoutedEventArgs e)
        {
           ExportVideo();
        }

        protected override void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            #region conditionally stop navigation
            // Only Next is validated; Back, Cancel and any other command are passed straight to
            // the base handler.
            if(ReferenceEquals(e.Command, DialogCommands.Next))
            {
                try
                {
                    //validate both file name and file path
                    if (!ValidateFileName(ExportFileName) || !ValidatePath(ExportFileName))
                        e.Handled = true;
                    else
                    {
                        // Both checks passed, so the path is stored in the persistent cache and
                        // written out before the wizard moves on.
                        LocalCache.Instance.ExportInfo.ExportPath = ExportFileName;
                        LocalCache.Instance.Save();
                    }

                    // Called on both outcomes; when validation failed, e.Handled is already true
                    // by the time the base handler sees the command.
                    base.OnCommandExecuted(sender, e);
                }
                catch (Exception ex)
                {
                    // Any exception from the checks, the folder creation or the cache save lands
                    // here, for example Directory.CreateDirectory rejecting a path; the command is
                    // marked handled and the message is shown in an error dialog owned by the main
                    // page.
                    e.Handled = true;
                    new TaskDialog()
                    {
                        Icon = App.CreateImageSource("Unrender_Image.png"),
                        Title = Properties.Resources.GenericError_Name,
                        MainInstruction = Properties.Resources.GenericError_Name + ": " + ex.Message,
                        ShowInTaskbar = false,
                        Width = 400,
                        Commands = { DialogCommands.Ok }
                    }.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner); 
                }
            }
            else
                base.OnCommandExecuted(sender, e);
            #endregion
        }

        /// <summary>
        /// Keeps CurrentDirectory in step with a typed path so the Browse dialog opens there.
        /// DirectoryInfo is built from the whole path, so for D:\out\clip.avi the parent is D:\out.
        /// Paths DirectoryInfo cannot parse throw and are swallowed, leaving the folder unchanged,
        /// as does a root such as D:\ whose Parent is null.
        /// </summary>
        void onLostFocus(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ExportFileName))
            {
                DirectoryInfo dir = null;
                try
                {
                    dir = new DirectoryInfo(ExportFileName);
                }
                catch
                {
                    dir = null;
                }
                finally
                {
                    // The finally block also runs after the catch, which is why dir is checked for
                    // null here.
                    if(dir != null && dir.Parent != null)
                        CurrentDirectory = dir.Parent.FullName;
                }
            }
        }

        /// <summary>
        /// Rejects a path whose name part is empty, as with D:\out\ or .avi, where
        /// GetFileNameWithoutExtension returns an empty string; an error dialog is shown and false
        /// is returned so Next does not proceed.
        /// </summary>
        bool ValidateFileName(string fullPath)
        {
            string FileName = Path.GetFileNameWithoutExtension(fullPath);
            if (FileName == string.Empty)
            {
                new TaskDialog()
                {
                    Icon = App.CreateImageSource("Unrender_Image.png"),
                    Title = Properties.Resources.GenericError_Name,
                    MainInstruction = Properties.Resources.FileNamingError_MainInstruction,
                    ShowInTaskbar = false,
                    Width = 400,
                    Commands = { DialogCommands.Ok }
                }.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner); 

                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Accepts the path when its folder exists; otherwise asks whether to create it. Yes
        /// creates the folder, including missing parent folders, and returns true; No returns
        /// false. For a bare name such as clip.avi, GetDirectoryName gives an empty string,
        /// Directory.Exists is false, and after a Yes CreateDirectory throws, which
        /// OnCommandExecuted catches and reports.
        /// </summary>
        bool ValidatePath(string fullPath)
        {
            if (!Directory.Exists(Path.GetDirectoryName(fullPath)))
            {
                // The dialog result is compared with the Name of the Yes command.
                if (new TaskDialog()
                {
                    Icon = App.CreateImageSource("Question_Image.png"),
                    Title = Properties.Resources.ConfirmFolderCreate_Title,
                    MainInstruction = Properties.Resources.ConfirmFolderCreate_MainInstruction,
                    ShowInTaskbar = false,
                    Width = 400,
                    Commands = { DialogCommands.Yes, DialogCommands.No }
                }.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner) == DialogCommands.Yes.Name)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                }
                else
                    return false;

            }
            return true;
        }

        /// <summary>
        /// Opens the WinForms save dialog in CurrentDirectory with a filter for the current format;
        /// on OK the chosen path replaces the text box contents and its folder becomes the new
        /// CurrentDirectory. Cancel leaves both unchanged.
        /// </summary>
        void ExportVideo()
        {    
            System.Windows.Forms.DialogResult dlgResult = System.Windows.Forms.DialogResult.None;
            
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();

            if (dlg != null)
            {
                dlg.Filter = FilterString(ExportVideoFormatSelectPage.ExportVideoType);
                // RestoreDirectory puts the process working directory back after the dialog
                // closes, and OverwritePrompt makes the dialog ask before an existing file is
                // accepted.
                dlg.RestoreDirectory = true;
                dlg.InitialDirectory = CurrentDirectory;
                dlg.OverwritePrompt = true;
                // The WPF window hosting this page is wrapped and passed as the owner, so the
                // WinForms dialog is modal to it.
                WindowWrapper winHandle = new WindowWrapper(Window.GetWindow(this));
                dlgResult = dlg.ShowDialog(winHandle);
                
                if (dlgResult == System.Windows.Forms.DialogResult.OK)
                {
                    ExportFileName = dlg.FileName;
                    CurrentDirectory = Directory.GetParent(dlg.FileName).FullName;
                }
            }      
        }

        /// <summary>
        /// Builds the save dialog filter in the WinForms "description|pattern" form. XPA becomes an
        /// exe filter when conversion to exe is on, PLAYBACK_XPA shares the AVI filter, and formats
        /// without a case here, among them JPEG, Exe and WINDOWS_MEDIA_VIDEO, get an empty filter.
        /// </summary>
        string FilterString(ExportVideoFormat format)
        {
            string Filter = string.Empty;
            switch (format)
            { 
                case ExportVideoFormat.XPA:
                    if (ExportVideoFormatSelectPage.ConvertToExe)
                    {
                        Filter = "EXE Files (*.exe)|*.exe";
                    }
                    else
                    {
                        Filter = "XPA Files (*.xpa)|*.xpa";
                    }
                    break;

                case ExportVideoFormat.AVI:
                    Filter = "AVI Files (*.avi)|*.avi";
                    break;

                case ExportVideoFormat.PLAYBACK_XPA:
                    Filter = "AVI Files (*.avi)|*.avi";
                    break;

                case ExportVideoFormat.MPEG4:
                    Filter = "MPEG 4 Files (*.m4v)|*.m4v";
                    break;

                case ExportVideoFormat.MPEG2:
                    Filter = "MPEG 2 Files (*.mp2)|*.mp2";
                    break;

                case ExportVideoFormat.MPEG1:
                    Filter = "MPEG 1 Files (*.mpeg)|*.mpeg";
                    break;

                case ExportVideoFormat.MJPEG:
                    Filter = "MJPEG Files (*.mjpg)|*.mjpg";
                    break;

                case ExportVideoFormat.H264:
                    Filter = "H264 Files (*.h264)|*.h264";
                    break;
            }
            return Filter;
        }

        /// <summary>
        /// Returns the path with the extension the format requires. An empty argument becomes
        /// CurrentDirectory\test. For the media formats a missing extension is appended and a
        /// different one replaced, so D:\out\clip.mp4 with AVI gives D:\out\clip.avi and
        /// D:\out\clip with MPEG4 gives D:\out\clip.m4v. JPEG and WINDOWS_MEDIA_VIDEO keep the path
        /// as it is, and Exe changes it only when ConvertToExe is set.
        /// </summary>
        private string BuildDefaultExportFileName(string aFileName)
        {
            string ExportFilePath = aFileName;
            if (ExportFilePath == string.Empty)
            {
                ExportFilePath += CurrentDirectory;
                ExportFilePath += "\\";
                ExportFilePath += mDefaultFileName;
            }
            // The extension is read from the argument, not from ExportFilePath, after characters
            // invalid in file names are stripped from both ends, such as a trailing quote; for the
            // default path built above it is empty, so the format's extension is appended. The
            // comparisons below are case-sensitive, so .AVI is replaced by .avi.
            string FileExt = System.IO.Path.GetExtension(aFileName.Trim(System.IO.Path.GetInvalidFileNameChars()));
            switch (ExportVideoFormatSelectPage.ExportVideoType)
            {
                case ExportVideoFormat.JPEG:
                    break;
                case ExportVideoFormat.Exe:

                    // This case reads the extension of ExportFilePath itself rather than FileExt,
                    // and forces .exe only when conversion is on.
                    if (ExportVideoFormatSelectPage.ConvertToExe)
                    {
                        if (System.IO.Path.GetExtension(ExportFilePath) == string.Empty)
                        {
                            ExportFilePath += ".exe";
                        }
                        else
                        {
                            ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".exe");
                        }
                    }
                    break;
                case ExportVideoFormat.H264:
                    if (FileExt == string.Empty)
                    {
                        ExportFilePath += ".h264";
                    }
                    else
                    {
                        if (FileExt != ".h264")
                        {
                            ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".h264");
                        }

                    }
                    break;
                case ExportVideoFormat.AVI:
                    if (FileExt == string.Empty)
                    {
                         ExportFilePath += ".avi";
                    }
                    else
                    {
                        if (FileExt != ".avi")
                        {
                            ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".avi");
                        }
                        
                    }
                    break;
                case ExportVideoFormat.MJPEG:
                    if (FileExt == string.Empty)
                    {
                        ExportFilePath += ".mjpg";
                    }
                    else
                    {
                        if (FileExt != ".mjpg")
                        {
                            ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".mjpg");
                        }

                    }
                    break;
                case ExportVideoFormat.MPEG1:
                    if (FileExt == string.Empty)
                    {
                        ExportFilePath += ".mpeg";
                    }
                    else
                    {
                        if (FileExt != ".mpeg")
                        {
                            ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".mpeg");
                        }

                    }
                    break;
                case ExportVideoFormat.MPEG2:
                    if (FileExt == string.Empty)
                    {
                        ExportFilePath += ".mp2";
                    }
                    else
                    {
                        if (FileExt != ".mp2")
                        {
                            ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".mp2");
                        }

                    }
                    break;
                case ExportVideoFormat.WINDOWS_MEDIA_VIDEO:
                    break;
                case ExportVideoFormat.MPEG4:
                    if (FileExt == string.Empty)
                    {
                        ExportFilePath += ".m4v";
                    }
                    else
                    {
                        if (FileExt != ".m4v")
                        {
                            ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".m4v");
                        }

                    }
                    break;
                // PLAYBACK_XPA exports are named .avi, matching the AVI filter FilterString uses
                // for this format.
                case ExportVideoFormat.PLAYBACK_XPA:
                    if (FileExt == string.Empty)
                    {
                        ExportFilePath += ".avi";
                    }
                    else
                    {
                        if (FileExt != ".avi")
                        {
                            ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".avi");
                        }

                    }
                    break;
                // XPA takes .exe or .xpa depending on ConvertToExe, the same choice FilterString
                // makes.
                case ExportVideoFormat.XPA:
                    if (ExportVideoFormatSelectPage.ConvertToExe)
                    {
                        if (FileExt == string.Empty)
                        {
                            ExportFilePath += ".exe";
                        }
                        else
                        {
                            if (FileExt != ".exe")
                            {
                                ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".exe");
                            }

                        }
                    }
                    else
                    {
                        if (FileExt == string.Empty)
                        {
                            ExportFilePath += ".xpa";
                        }
                        else
                        {
                            if (FileExt != ".xpa")
                            {
                                ExportFilePath = System.IO.Path.ChangeExtension(ExportFilePath, ".xpa");
                            }

                        }
                    }
                    break;
            }
            return ExportFilePath;
        }

        /// <summary>
        /// Shows a yellow note above the file name box, shifted right by 60% of the box width,
        /// saying the character is not allowed. It is opened only when closed, and a one-shot
        /// two-second DispatcherTimer then closes it; presses while it is open start no new timer
        /// and do not extend the time shown.
        /// </summary>
        private void ShowPopup()
        {
            this.InformationPopupTextBlock.Visibility = Visibility.Visible;
            this.InformationPopupTextBlock.Text = Properties.Resources.InvalidFileCharacters_Description;
            this.InformationPopup.PlacementTarget = this.textBoxFileName;
            this.InformationPopup.Placement = PlacementMode.Top;
            this.InformationPopup.VerticalOffset = -5;
            this.InformationPopup.HorizontalOffset = this.textBoxFileName.Width * 0.6;
            this.InformationPopupArea.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF99"));
            if (!this.InformationPopup.IsOpen)
            {
                this.InformationPopup.IsOpen = true;
                System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

                timer.Interval = TimeSpan.FromSeconds(2);

                timer.Tick += (senderTemp, eTemp) =>
                {
                    timer.Stop();
                    if (this.InformationPopup.IsOpen) this.InformationPopup.IsOpen = false;
                };
                timer.Start();
            }
        }

        /// <summary>
        /// Blocks, with a beep and the popup, the Shift combinations that on a US keyboard layout
        /// give * " &lt; &gt; : | and ?, characters not allowed in Windows file names. Keys pressed
        /// without Shift are not checked.
        /// </summary>
        private void textBoxFileName_KeyDown(object sender, KeyEventArgs e)
        {
            Key _k;

            _k = e.Key;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                if (_k == Key.D8 || _k == Key.Oem7 || _k == Key.OemComma || _k == Key.OemPeriod
                 || _k == Key.Oem1 || _k == Key.Oem5 || _k == Key.Oem2)
                {
                    // Marking the key handled keeps the character from being typed into the box.
                    e.Handled = true;
                    System.Media.SystemSounds.Beep.Play();
                    ShowPopup();
                }
            }
        }
    }       
}
