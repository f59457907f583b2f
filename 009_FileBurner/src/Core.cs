/*
 * Wraps the IMAPI2 COM disc-mastering objects so that files can be queued, media erased, and an
 * ISO9660/Joliet image burned on a background thread, with progress and results reported through
 * events. The constructor enumerates the recorders. A caller then adds files and calls FormatDisc
 * or BurnDisk with Options. Each of these runs a validation pass on the calling thread (option
 * check, DetectMedia, capacity estimate) and starts a worker thread only if _err is still
 * NO_ERROR. The _isBurning and _isFormatting flags let only one operation run at a time, and the
 * workers clear them in their finally blocks just before raising the completion event. Temporary
 * COM objects are released in finally blocks, while recorder wrappers live until
 * CloseDiscRecorders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using FileBurner.Interop;
using FileBurner.MediaItem;

namespace FileBurner
{
    /// <summary>
    /// Core.cs
    /// Implementation of all disc burning functionality.
    /// </summary>
    class Core
    {
        /// <summary>
        /// Passed as ClientName to both the erase object and the data writer before they touch the
        /// drive.
        /// </summary>
        private const string CLIENT_NAME = "FileBurner";

        #region Define events that can occur while reading or writing.

        /// <summary>
        /// Raised when an error occurs.
        /// </summary>
        public event ErrHandler ErrorOccurred;

        #region Define format events.

        /// <summary>
        /// Raised when the percentage of completion changes.
        /// </summary>
        public event ProgressChangedHandler FormatProgressChanged;

        /// <summary>
        /// Raised when formatting completes.
        /// </summary>
        public event EventHandler FormatComplete;

        #endregion

        #region Define burn events.

        /// <summary>
        /// Raised when the progress of a write action advances.
        /// </summary>
        public event ProgressChangedHandlerExt BurnProgressChanged;

        /// <summary>
        /// Raised when the write action completes.
        /// </summary>
        public event EventHandler BurnComplete;

        #endregion

        #endregion

        #region Define class fields and initialize on construction.

        /// <summary>
        /// Usable free space in bytes, computed as free blocks × 2048. Only DetectMedia sets it,
        /// and only when the media is supported and read without error; otherwise it keeps its last
        /// value. Zero makes UpdateCapacity skip the space check.
        /// </summary>
        private long _totalDiscSize;
        /// <summary>
        /// True from the start of BurnDisk until BurnWorkerDoWork's finally block, or until
        /// BurnDisk itself finds an error. Both entry points refuse to start while either this or
        /// _isFormatting is set.
        /// </summary>
        private bool _isBurning;
        private bool _isFormatting;
        /// <summary>
        /// Snapshot of the latest burn progress. BurnWorkerUpdate writes it and GetReadableInfo
        /// reads it to build the percentage and status text.
        /// </summary>
        private BurnData _burnData;
        /// <summary>
        /// Recorder wrappers built by AssembleDiscRecorders and held until CloseDiscRecorders
        /// releases them.
        /// </summary>
        private List<MsftDiscRecorder2> _discRecorders;
        /// <summary>
        /// Files queued for the next burn. AddFile and RemFile change it, UpdateCapacity sums its
        /// sizes, and CreateMediaFileSystem adds each entry to the image root.
        /// </summary>
        private List<FileItem> _fileList;
        /// <summary>
        /// A Thread object cannot be started twice, so InitValidFormatThread replaces this one once
        /// it has stopped.
        /// </summary>
        private Thread _formatWorker;
        private Thread _burnWorker;
        /// <summary>
        /// Last error recorded by any operation. Only the constructor and ClearError set it back to
        /// NO_ERROR. FormatDisc and BurnDisk start a worker only when it reads NO_ERROR after
        /// validation, so a leftover error also blocks later operations until it is cleared.
        /// </summary>
        private Err _err;

        /// <summary>
        /// Core.cs constructor.
        /// </summary>
        public Core()
        {
            _totalDiscSize = 0;
            _isBurning = false;
            _burnData = new BurnData();
            _discRecorders = new List<MsftDiscRecorder2>();
            _fileList = new List<FileItem>();
            _isFormatting = false;
            _err = Err.NO_ERROR;
            _burnWorker = null;
            _formatWorker = null;

            // Enumeration runs during construction, so ErrorOccurred has no subscribers yet; a
            // failure here shows up only through GetError.
            this.AssembleDiscRecorders();
        }

        #endregion

        #region Setup methods relevant for class.

        /// <summary>
        /// Gets the list of available disc recorders. this list will contain no more than one of each disc recorder object.
        /// The list is assembled in the constructor. AssembleDiscRecorders should be called in order to update this list.
        /// </summary>
        public List<MsftDiscRecorder2> GetDiscRecorders
        {
            // The new list holds the same recorder objects, so adding or removing entries does not
            // affect _discRecorders, but the COM wrappers themselves are shared.
            get
            {
                // We should return a copy to protect our fields
                List<MsftDiscRecorder2> list = new List<MsftDiscRecorder2>(_discRecorders);
                return list;
            }
        }

        /// <summary>
        /// Gets the list of available files and folders to write
        /// </summary>
        public List<FileItem> GetFiles
        {
            // Returns a separate list. RemFile depends on this so it can remove from _fileList
            // while looping over the copy.
            get
            {
                // We should return a copy to protect our fields
                return new List<FileItem>(_fileList);
            }
        }

        /// <summary>
        /// Removes the error that was set previously if any.
        /// </summary>
        public void ClearError()
        {
            _err = Err.NO_ERROR;
        }

        /// <summary>
        /// Retrieves the error that was set if any.
        /// </summary>
        public Err GetError()
        {
            return _err;
        }

        /// <summary>
        /// Queues a file for writing.
        /// </summary>
        /// <param name="filePath">File Path</param>
        public void AddFile(string filePath)
        {
            // Paths that do not name an existing file are dropped without any error. The same path
            // can be queued more than once, since nothing checks for duplicates.
            if (System.IO.File.Exists(filePath))
            {
                FileItem file = new FileItem(filePath);
                _fileList.Add(file);
            }
        }

        /// <summary>
        /// Removes a file from the queue to write.
        /// <param name="filePath">File Path</param>
        /// </summary>
        public void RemFile(string filePath)
        {
            // The loop runs over a copy, so removing from _fileList inside it does not disturb the
            // enumeration. Every entry whose Path matches exactly is removed, including
            // duplicates.
            List<FileItem> files = this.GetFiles;
            foreach (FileItem f in files)
            {
                if (f.Path == filePath)
                {
                    _fileList.Remove(f);
                }
            }
        }

        /// <summary>
        /// A friendly name to show the user for a given recorder.
        /// </summary>
        /// <param name="discRecorder">Disc Recorder</param>
        /// <returns>The friendly name as a string.</returns>
        public static string RecorderFriendlyName(IDiscRecorder2 discRecorder)
        {
            string str = string.Empty;

            string vols = string.Empty;

            // VolumePathNames comes back as an object array of mount paths. They are joined with
            // commas, with no comma before the first one.
            foreach (object vol in discRecorder.VolumePathNames)
            {
                string sVol = (string)vol;

                if (!string.IsNullOrEmpty(vols))
                {
                    vols += ",";
                }
                vols += sVol;
            }

            // With volumes "D:\" and "E:\" and product id "DRIVE", the result is "D:\,E:\
            // [DRIVE]". A recorder with no volumes gives " [DRIVE]".
            str = string.Format("{0} [{1}]", vols, discRecorder.ProductId);
            return str;
        }

        #endregion

        #region Burn/Format controls.

        /// <summary>
        /// Begins a format request.
        /// </summary>
        /// <param name="options">Options to apply to the format request.</param>
        public void FormatDisc(Options options)
        {
            // A call made while another operation is running or being prepared is ignored without
            // raising any event.
            if (!_isFormatting && !_isBurning)
            {
                _isFormatting = true; // We should not allow the calling method to know that we're prepping
                // Can set _err through the options check, media detection or the capacity
                // estimate. Any of these stops the worker from starting.
                PreFormatSetup(options);
                if (_err == Err.NO_ERROR)
                {
                    InitValidFormatThread();
                    // The Options object is passed as the thread parameter and read back in
                    // FormatWorkerDoWork.
                    _formatWorker.Start(options);
                }
                else
                {
                    _isFormatting = false; // The thread never starts, so it never gets flipped
                    // On a validation failure the completion event fires synchronously on the
                    // calling thread, after ErrorOccurred has already reported why.
                    if (FormatComplete != null)
                    {
                        FormatComplete(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Begins a burn request.
        /// </summary>
        /// <param name="options">Options to use while burning.</param>
        public void BurnDisk(Options options)
        {
            // Same guard as FormatDisc: burning and formatting exclude each other.
            if (!_isFormatting && !_isBurning)
            {
                _isBurning = true; // We should not allow the calling method to know we're prepping
                // Validation checks that options and a recorder are set, that the media is
                // supported, that at least one file is queued, and that the files fit within about
                // 99% of the free space.
                PreBurnSetup(options);
                if (_err == Err.NO_ERROR)
                {
                    // Records the recorder's unique id in _burnData before the worker starts.
                    _burnData.uniqueRecorderId = options.DiscRecorder.ActiveDiscRecorder;
                    InitValidBurnThread();
                    // BurnWorkerDoWork receives these Options as its object parameter.
                    _burnWorker.Start(options);
                }
                else
                {
                    _isBurning = false; // The thread never starts, so it never gets flipped
                    if (BurnComplete != null)
                    {
                        // As in FormatDisc, completion is reported at once on the caller's thread
                        // because no worker exists to report it.
                        BurnComplete(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Releases recorders from memory.
        /// </summary>
        /// Only really needs to be called on application exit.
        public void CloseDiscRecorders()
        {
            // The released wrappers stay in the list. AssembleDiscRecorders clears the list right
            // after calling this.
            foreach (MsftDiscRecorder2 recorder in _discRecorders)
            {
                if (recorder != null)
                {
                    ReleaseComObject(recorder);
                }
            }
        }

        #endregion

        #region These private methods prepare variables and/or check for user input errors before burning or formatting.

        private void InitValidBurnThread()
        {
            // A thread in any state other than Stopped (including unstarted) is reused; a stopped
            // one is replaced with a fresh Thread.
            if (_burnWorker == null || _burnWorker.ThreadState == ThreadState.Stopped)
            {
                _burnWorker = new Thread(BurnWorkerDoWork);
                _burnWorker.Name = "Burn Worker";
            }
        }

        private void InitValidFormatThread()
        {
            // Same replacement rule as InitValidBurnThread, applied to the format worker.
            if (_formatWorker == null || _formatWorker.ThreadState == ThreadState.Stopped)
            {
                _formatWorker = new Thread(FormatWorkerDoWork);
                _formatWorker.Name = "Format Worker";
            }
        }

        private void PreBurnSetup(Options options)
        {
            // Reports the error and sets _err without touching media or files; the caller then
            // checks _err.
            if (options == null || options.DiscRecorder == null)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, Err.OPTIONS_NOT_FULLY_SET, "Not all required options have been set in order to write");
                }
                _err = Err.OPTIONS_NOT_FULLY_SET;
            }
            else
            {
                // DetectMedia runs before the empty-queue check, so a media error and
                // NO_FILES_ADDED can both be reported. The later one is left in _err.
                DetectMedia(options.DiscRecorder);
                if (_fileList.Count <= 0)
                {
                    if (ErrorOccurred != null)
                    {
                        ErrorOccurred(this, Err.NO_FILES_ADDED, "No files have been added to the burn queue");
                    }
                    _err = Err.NO_FILES_ADDED;
                }
            }
        }

        /// <summary>
        /// Formatting needs only a recorder and supported media. The file queue and the capacity
        /// warning from DetectMedia still apply to it.
        /// </summary>
        private void PreFormatSetup(Options options)
        {
            if (options == null || options.DiscRecorder == null)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, Err.OPTIONS_NOT_FULLY_SET, "Not all required options have been set in order to format");
                }
                _err = Err.OPTIONS_NOT_FULLY_SET;
            }
            else
            {
                DetectMedia(options.DiscRecorder);
            }
        }

        /// <summary>
        /// Reassembles a list of available disc recorders and gets some useful information about them.
        /// </summary>
        private void AssembleDiscRecorders()
        {
            // Releases the old wrappers before dropping them from the list, so re-enumeration does
            // not leak COM references.
            CloseDiscRecorders();
            _discRecorders.Clear();
            MsftDiscMaster2 discMaster = null;
            try
            {
                // A COMException from this constructor leaves discMaster null. The catch below
                // uses that to tell a missing IMAPI2 installation apart from later failures.
                discMaster = new MsftDiscMaster2Class();

                // An unsupported environment leaves the recorder list empty without setting any
                // error.
                if (!discMaster.IsSupportedEnvironment)
                {
                    return;
                }

                MsftDiscRecorder2 discRecorder;
                // Enumerating the disc master yields each recorder's unique id string, which is
                // used to initialize its own recorder wrapper.
                foreach (string uniqueRecorderId in discMaster)
                {
                    try
                    {
                        discRecorder = new MsftDiscRecorder2Class();
                        discRecorder.InitializeDiscRecorder(uniqueRecorderId);
                        _discRecorders.Add(discRecorder);
                    }
                    catch (COMException) // Ignore devices that we can't initialize
                    {
                    }
                }
            }
            catch (COMException ex)
            {
                // Null here means the disc master itself could not be created, as opposed to a
                // failure during enumeration.
                if (discMaster == null)
                {
                    _err = Err.DEPS_NOT_INSTALLED;
                    if (ErrorOccurred != null)
                    {
                        ErrorOccurred(this, Err.DEPS_NOT_INSTALLED, "Dependencies were not met: IMAPI_XP_SRV2003_x86.exe - WindowsXP-KB932716-v2-x86-ENU.exe");
                    }
                }
                else
                {
                    _err = Err.COM_EXCEPTION;
                    if (ErrorOccurred != null)
                    {
                        ErrorOccurred(this, Err.COM_EXCEPTION, "Error assembling disc recorders: " + ex.Message);
                    }
                }
            }
            finally
            {
                // The disc master is needed only for enumeration. The recorder wrappers stay valid
                // on their own after it is released.
                if (discMaster != null)
                {
                    ReleaseComObject(discMaster);
                }
            }
        }

        /// <summary>
        /// Detects various information about the currently inserted disc
        /// </summary>
        /// <param name="discRecorder">Disc Recorder to use</param>
        private void DetectMedia(IDiscRecorder2 discRecorder)
        {
            // A null recorder skips detection and also skips UpdateCapacity.
            if (discRecorder == null)
            {
                return;
            }

            MsftFileSystemImage image = null;
            MsftDiscFormat2Data dataWriter = null;
            try
            {
                // The data writer is used here only to inspect the media. It is released in the
                // finally block below.
                dataWriter = new MsftDiscFormat2DataClass();

                if (!dataWriter.IsCurrentMediaSupported(discRecorder))
                {
                    if (ErrorOccurred != null)
                    {
                        ErrorOccurred(this, Err.INVALID_MEDIA, "Media is not supported");
                    }
                    _err = Err.INVALID_MEDIA;
                }
                else
                {
                    // Setting the recorder comes after the support check, because the media type
                    // and blank state are read through it.
                    dataWriter.Recorder = discRecorder;
                    IMAPI_MEDIA_PHYSICAL_TYPE mediaType = dataWriter.CurrentPhysicalMediaType;
                    image = new MsftFileSystemImageClass();
                    // The image defaults depend on the physical media type, so the free-block
                    // count below matches the inserted disc.
                    image.ChooseImageDefaultsForMediaType(mediaType);

                    // On media that already holds data, the existing sessions are imported so that
                    // FreeMediaBlocks counts only the space left after them.
                    if (!dataWriter.MediaHeuristicallyBlank)
                    {
                        image.MultisessionInterfaces = dataWriter.MultisessionInterfaces;
                        image.ImportFileSystem();
                    }
                    long freeMediaBlocks = image.FreeMediaBlocks;
                    // Each block counts as 2048 bytes; for example, 100 000 free blocks give 204
                    // 800 000 bytes.
                    _totalDiscSize = 2048 * freeMediaBlocks;
                }
            }
            catch (COMException ex)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, Err.COM_EXCEPTION, "Error detecting media: " + ex.Message);
                }
                _err = Err.COM_EXCEPTION;
            }
            catch (Exception ex)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, Err.DEFAULT_EXCEPTION, "Exception detecting media: " + ex.Message);
                }
                _err = Err.DEFAULT_EXCEPTION;
            }
            finally
            {
                if (dataWriter != null)
                {
                    ReleaseComObject(dataWriter);
                    dataWriter = null;
                }
                if (image != null)
                {
                    ReleaseComObject(image);
                    image = null;
                }
            }

            // Runs even after an error above, in which case it checks against the previous
            // _totalDiscSize.
            UpdateCapacity();
        }

        /// <summary>
        /// Gets the readable string representing the media type.
        /// </summary>
        /// <param name="mediaType">Media Type</param>
        /// <returns>String</returns>
        private String GetMediaTypeString(IMAPI_MEDIA_PHYSICAL_TYPE mediaType)
        {
            // Maps each IMAPI physical media type to display text. Any value not listed gives
            // "Unknown Media Type".
            switch (mediaType)
            {
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDROM:
                    return "CD-ROM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDR:
                    return "CD-R";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDRW:
                    return "CD-RW";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDROM:
                    return "DVD ROM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDRAM:
                    return "DVD-RAM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR:
                    return "DVD+R";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW:
                    return "DVD+RW";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR_DUALLAYER:
                    return "DVD+R Dual Layer";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR:
                    return "DVD-R";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHRW:
                    return "DVD-RW";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR_DUALLAYER:
                    return "DVD-R Dual Layer";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DISK:
                    return "random-access writes";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW_DUALLAYER:
                    return "DVD+RW DL";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDROM:
                    return "HD DVD-ROM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDR:
                    return "HD DVD-R";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDRAM:
                    return "HD DVD-RAM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDROM:
                    return "Blu-ray DVD (BD-ROM)";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDR:
                    return "Blu-ray media";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDRE:
                    return "Blu-ray Rewritable media";
                default:
                    return "Unknown Media Type";
            }
        }

        /// <summary>
        /// Gets the readable string representing the profile type.
        /// </summary>
        /// <param name="profileType">Profile Type</param>
        /// <returns>String</returns>
        private String GetProfileTypeString(IMAPI_PROFILE_TYPE profileType)
        {
            // Maps drive profile types to display text. Unlisted profiles give an empty string
            // rather than an "unknown" label.
            switch (profileType)
            {
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_CD_RECORDABLE:
                    return "CD-R";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_CD_REWRITABLE:
                    return "CD-RW";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVDROM:
                    return "DVD ROM";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_DASH_RECORDABLE:
                    return "DVD-R";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_RAM:
                    return "DVD-RAM";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_PLUS_R:
                    return "DVD+R";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_PLUS_RW:
                    return "DVD+RW";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_PLUS_R_DUAL:
                    return "DVD+R Dual Layer";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_DASH_REWRITABLE:
                    return "DVD-RW";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_DASH_RW_SEQUENTIAL:
                    return "DVD-RW Sequential";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_DASH_R_DUAL_SEQUENTIAL:
                    return "DVD-R DL Sequential";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_DASH_R_DUAL_LAYER_JUMP:
                    return "DVD-R Dual Layer";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_DVD_PLUS_RW_DUAL:
                    return "DVD+RW DL";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_HD_DVD_ROM:
                    return "HD DVD-ROM";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_HD_DVD_RECORDABLE:
                    return "HD DVD-R";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_HD_DVD_RAM:
                    return "HD DVD-RAM";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_BD_ROM:
                    return "Blu-ray DVD (BD-ROM)";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_BD_R_SEQUENTIAL:
                    return "Blu-ray media Sequential";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_BD_R_RANDOM_RECORDING:
                    return "Blu-ray media";
                case IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_BD_REWRITABLE:
                    return "Blu-ray Rewritable media";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Estimates the amount of data in bytes left for allocation.
        /// </summary>
        private void UpdateCapacity()
        {
            // Without a known disc size no percentage can be computed, so the check is skipped.
            if (_totalDiscSize == 0)
            {
                return;
            }
            long currentCapacity = 0;
            foreach (IMediaItem mediaItem in _fileList)
            {
                // Sums each queued item's SizeOnDisc through the IMediaItem interface.
                currentCapacity += mediaItem.SizeOnDisc;
            }

            if (currentCapacity != 0)
            {
                // Integer math truncates. For example, 198 000 000 bytes of files against 200 000
                // 000 free bytes gives 99, which is reported as NOT_ENOUGH_SPACE, while 197 999
                // 999 gives 98 and passes.
                int percentOfDisc = (int)(currentCapacity * 100 / _totalDiscSize);
                if (percentOfDisc >= 99)
                {
                    if (ErrorOccurred != null)
                    {
                        ErrorOccurred(this, Err.NOT_ENOUGH_SPACE, "Attempting to write " + percentOfDisc + "% of the disk");
                    }
                    _err = Err.NOT_ENOUGH_SPACE;
                }
            }
        }

        #endregion

        #region These private methods are threaded to allow formatting and burning without blocking main UI.

        /// <summary>
        /// Formats media at the queued disc recorder.
        /// </summary>
        /// <param name="param"></param>
        private void FormatWorkerDoWork(object param)
        {
            MsftDiscFormat2Erase erase = null;
            Options options = null;
            try
            {
                // The thread parameter is the Options object passed by FormatDisc.
                options = param as Options;

                erase = new MsftDiscFormat2EraseClass();
                erase.Recorder = options.DiscRecorder;
                erase.FullErase = options.FullErase;
                erase.ClientName = CLIENT_NAME;
                // The handler is attached before EraseMedia so that progress callbacks arrive
                // during the erase, and detached afterwards.
                erase.Update += new DiscFormat2Erase_EventHandler(FormatWorkerUpdate);

                try
                {
                    // This call blocks the worker thread until the erase ends. Its COMException is
                    // reported here, so execution continues on to detach the handler and eject.
                    erase.EraseMedia();
                }
                catch (COMException ex)
                {
                    if (ErrorOccurred != null)
                    {
                        ErrorOccurred(this, Err.COM_EXCEPTION, "Error formatting disc: " + ex.Message);
                    }
                    _err = Err.COM_EXCEPTION;
                }

                erase.Update -= new DiscFormat2Erase_EventHandler(FormatWorkerUpdate);

                // The eject is attempted after an erase error as well, because the inner catch has
                // already handled that error.
                if (options.EjectDisk)
                {
                    options.DiscRecorder.EjectMedia();
                }
            }
            catch (COMException ex)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, Err.COM_EXCEPTION, "Error formatting disc: " + ex.Message);
                }
                _err = Err.COM_EXCEPTION;
            }
            finally
            {
                if (erase != null)
                {
                    ReleaseComObject(erase);
                }
                // Cleared before FormatComplete fires so that a handler can start a new operation;
                // the completion event is raised on this worker thread.
                _isFormatting = false;
                if (FormatComplete != null)
                {
                    FormatComplete(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Updates the formatting UI to reflect the state of formatting.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="elapsedSeconds">Int</param>
        /// <param name="estimatedTotalSeconds">Int</param>
        private void FormatWorkerUpdate([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In] int elapsedSeconds, [In] int estimatedTotalSeconds)
        {
            IDiscFormat2Erase discFormatErase = (IDiscFormat2Erase)sender;

            // Integer percentage from the time estimate: 30 seconds elapsed of 120 estimated gives
            // 25. An estimate of zero or less reports 0 and avoids division by zero.
            int iProgress = estimatedTotalSeconds > 0 ? elapsedSeconds * 100 / estimatedTotalSeconds : 0;
            if (FormatProgressChanged != null)
            {
                FormatProgressChanged(this, iProgress);
            }
        }

        /// <summary>
        /// Writes a list of files to the inserted disc using a queued disc recorder.
        /// </summary>
        /// <param name="param">Options Object</param>
        private void BurnWorkerDoWork(object param)
        {
            MsftDiscFormat2Data dataWriter = null;
            Options options = null;
            try
            {
                // The thread parameter is the Options object passed by BurnDisk.
                options = param as Options;

                dataWriter = new MsftDiscFormat2DataClass();
                dataWriter.Recorder = options.DiscRecorder;
                dataWriter.ClientName = CLIENT_NAME;
                // CloseMedia controls whether the disc is finalized after this write or left open
                // for more sessions.
                dataWriter.ForceMediaToBeClosed = options.CloseMedia;

                // The data writer is cast to IBurnVerification to set the verification level on
                // that same COM object.
                IBurnVerification burnVerify = (IBurnVerification)dataWriter;
                burnVerify.BurnVerificationLevel = options.VerificationLevel;

                object[] multisessionInterfaces = null;
                // For non-blank media the existing session interfaces are passed on, so the new
                // image can be built on top of what is already on the disc.
                if (!dataWriter.MediaHeuristicallyBlank)
                {
                    multisessionInterfaces = dataWriter.MultisessionInterfaces;
                }
                System.Runtime.InteropServices.ComTypes.IStream dataStream = null;
                if (!this.CreateMediaFileSystem(options, multisessionInterfaces, out dataStream))
                {
                    // The return still runs the finally block, so _isBurning is cleared and
                    // BurnComplete fires; CreateMediaFileSystem has already reported the error.
                    return;
                }

                // The progress handler is attached only once the image stream exists, so every
                // callback belongs to the actual write.
                dataWriter.Update += new DiscFormat2Data_EventHandler(BurnWorkerUpdate);
                try
                {
                    // This call blocks until writing (and verifying, if enabled) ends, raising
                    // Update callbacks that flow through BurnWorkerUpdate.
                    dataWriter.Write(dataStream);
                }
                catch (COMException ex)
                {
                    if (ErrorOccurred != null)
                    {
                        ErrorOccurred(this, Err.COM_EXCEPTION, "Error writing to disc: " + ex.Message);
                    }
                    _err = Err.COM_EXCEPTION;
                }
                finally
                {
                    if (dataStream != null)
                    {
                        /* The COM objects are apartment threaded, so the stream obtained in this
                         * thread is released here rather than on another thread. */
                        FinalReleaseComObject(dataStream);
                    }
                }

                // Detached after the write so that no further callbacks reach this instance.
                dataWriter.Update -= new DiscFormat2Data_EventHandler(BurnWorkerUpdate);

                if (options.EjectDisk)
                {
                    try
                    {
                        options.DiscRecorder.EjectMedia();
                    }
                    catch (Exception)
                    {
                        // Ejecting is best effort.
                    }
                }
            }
            catch (COMException ex)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, Err.COM_EXCEPTION, "Error writing to disc: " + ex.Message);
                }
                // Reached for COM failures while configuring the writer, reading its multisession
                // state, or detaching the handler.
                _err = Err.COM_EXCEPTION;
            }
            finally
            {
                if (dataWriter != null)
                {
                    ReleaseComObject(dataWriter);
                }
                // Cleared just before BurnComplete, which is raised on this worker thread.
                _isBurning = false;
                if (BurnComplete != null)
                {
                    BurnComplete(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Updates the burn UI to reflect the state of burning.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="progress">Progress</param>
        private void BurnWorkerUpdate([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In, MarshalAs(UnmanagedType.IDispatch)] object progress)
        {
            // The progress object is cast to the data-writer event interface so the drive's
            // timing, LBA and buffer figures can be read.
            IDiscFormat2DataEventArgs eventArgs = (IDiscFormat2DataEventArgs)progress;
            // The task is set to writing on every callback, which sends GetReadableInfo into its
            // per-action branch.
            _burnData.task = BURN_MEDIA_TASK.BURN_MEDIA_TASK_WRITING;
            _burnData.elapsedTime = eventArgs.ElapsedTime;
            _burnData.remainingTime = eventArgs.RemainingTime;
            _burnData.totalTime = eventArgs.TotalTime;
            _burnData.currentAction = eventArgs.CurrentAction;
            _burnData.startLba = eventArgs.StartLba;
            _burnData.sectorCount = eventArgs.SectorCount;
            _burnData.lastReadLba = eventArgs.LastReadLba;
            _burnData.lastWrittenLba = eventArgs.LastWrittenLba;
            _burnData.totalSystemBuffer = eventArgs.TotalSystemBuffer;
            _burnData.usedSystemBuffer = eventArgs.UsedSystemBuffer;
            _burnData.freeSystemBuffer = eventArgs.FreeSystemBuffer;

            int outPercent;
            string outStatus;
            // Converts the snapshot just stored in _burnData into a percentage and status text for
            // BurnProgressChanged.
            this.GetReadableInfo(out outPercent, out outStatus);
            if (BurnProgressChanged != null)
            {
                BurnProgressChanged(this, outPercent, outStatus);
            }
        }

        /// <summary>
        /// Takes variables from the current state of burning and makes them readable.
        /// </summary>
        /// <param name="outPercent">The percentage of data that has been written thus far.</param>
        /// <param name="outStatus">To display to the user.</param>
        private void GetReadableInfo(out int outPercent, out string outStatus)
        {
            // These defaults are returned for any task or action not matched below, and while
            // writing has not yet passed startLba.
            outPercent = 0;
            outStatus = "Progress 0%";
            switch (_burnData.task)
            {
                case BURN_MEDIA_TASK.BURN_MEDIA_TASK_WRITING:
                    {
                        switch (_burnData.currentAction)
                        {
                            case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_VALIDATING_MEDIA:
                                {
                                    outStatus = "Validating current media...";
                                    break;
                                }
                            case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_FORMATTING_MEDIA:
                                {
                                    outStatus = "Formatting media...";
                                    break;
                                }
                            case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_INITIALIZING_HARDWARE:
                                {
                                    outStatus = "Initializing hardware...";
                                    break;
                                }
                            case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_CALIBRATING_POWER:
                                {
                                    outStatus = "Optimizing laser intensity...";
                                    break;
                                }
                            case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA:
                                {
                                    // Progress is measured relative to the session start. With
                                    // startLba 1000, lastWrittenLba 1500 and sectorCount 2000, the
                                    // result is 500 × 100 / 2000 = 25%.
                                    long lastWrittenLba = _burnData.lastWrittenLba - _burnData.startLba;
                                    if (lastWrittenLba > 0 && _burnData.sectorCount > 0)
                                    {
                                        int percentProgress = (int)(100 * lastWrittenLba / _burnData.sectorCount);
                                        outStatus = string.Format("Progress: {0}%", percentProgress);
                                        outPercent = percentProgress;
                                    }
                                    break;
                                }
                            case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_FINALIZATION:
                                {
                                    outStatus = "Finalizing writing...";
                                    // Finalization and verifying report fixed values of 98 and 99
                                    // so the bar moves past the write phase before reaching 100 on
                                    // completion.
                                    outPercent = 98;
                                    break;
                                }
                            case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_COMPLETED:
                                {
                                    outStatus = "Completed!";
                                    outPercent = 100;
                                    break;
                                }
                            case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_VERIFYING:
                                {
                                    outStatus = "Verifying";
                                    outPercent = 99;
                                    break;
                                }
                        }
                        break;
                    }
                case BURN_MEDIA_TASK.BURN_MEDIA_TASK_FORMATTING:
                    {
                        // This branch passes through whatever status message _burnData holds, and
                        // the percentage stays at 0.
                        outStatus = _burnData.statusMessage;
                        break;
                    }
            }
        }

        /// <summary>
        /// Creates a valid file system image to write.
        /// </summary>
        /// <param name="options">Options</param>
        /// <param name="multisessionInterfaces">Multisession Interfaces</param>
        /// <param name="dataStream">Data Stream</param>
        /// <returns>Boolean</returns>
        private bool CreateMediaFileSystem(Options options, object[] multisessionInterfaces, out System.Runtime.InteropServices.ComTypes.IStream dataStream)
        {
            MsftFileSystemImage fileSystem = null;
            bool bSuccess = false;
            try
            {
                fileSystem = new MsftFileSystemImageClass();
                // Starting from the recorder's defaults, the image is limited to ISO9660 plus
                // Joliet, which carries long file names.
                fileSystem.ChooseImageDefaults(options.DiscRecorder);
                fileSystem.FileSystemsToCreate = FsiFileSystems.FsiFileSystemISO9660 | FsiFileSystems.FsiFileSystemJoliet;
                fileSystem.VolumeName = options.VolumeLabel;

                // A non-null array means the disc already has sessions. Importing them makes the
                // new image contain the old files as well as the queued ones.
                if (multisessionInterfaces != null)
                {
                    fileSystem.MultisessionInterfaces = multisessionInterfaces;
                    fileSystem.ImportFileSystem();
                }

                IFsiDirectoryItem rootItem = fileSystem.Root;
                foreach (IMediaItem item in _fileList)
                {
                    // Each queued item places itself under the image root through its own
                    // AddToFileSystem.
                    item.AddToFileSystem(rootItem);
                }

                // The stream goes back to the caller, who must release it; only the file system
                // image object is released here.
                dataStream = fileSystem.CreateResultImage().ImageStream;
                bSuccess = true;
            }
            catch (COMException ex)
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, Err.COM_EXCEPTION, "Error writing to disc: " + ex.Message);
                }
                _err = Err.COM_EXCEPTION;
                // An out parameter must be assigned on every path. Null together with false tells
                // BurnWorkerDoWork to stop without writing.
                dataStream = null;
                bSuccess = false;
            }
            finally
            {
                if (fileSystem != null)
                {
                    ReleaseComObject(fileSystem);
                }
            }

            return bSuccess;
        }

        #endregion

        #region Release of IMAPI2 objects.

        /// <summary>
        /// Releases an IMAPI2 object's COM reference. An object that is no COM wrapper holds no
        /// reference, and is left alone.
        /// </summary>
        private static void ReleaseComObject(object o)
        {
            // Marshal.ReleaseComObject throws for objects that are not COM wrappers, so those are
            // skipped.
            if (Marshal.IsComObject(o))
            {
                Marshal.ReleaseComObject(o);
            }
        }

        /// <summary>
        /// Unlike ReleaseComObject, this sets the wrapper's reference count to zero in one call.
        /// BurnWorkerDoWork uses it for the image stream once the write is over.
        /// </summary>
        private static void FinalReleaseComObject(object o)
        {
            if (Marshal.IsComObject(o))
            {
                Marshal.FinalReleaseComObject(o);
            }
        }

        #endregion
    }
}
