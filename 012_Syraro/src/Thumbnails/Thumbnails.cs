/*
 * Builds a row of small thumbnail images from recorded motion video of one network camera over a
 * time span. Assigning Camera opens a session through the RViewInvoke calls. Update then moves
 * short search windows across the span, and for each window that has frames, GetImage walks
 * forward to the first key frame it can decode, decodes it, shrinks it and tags it with the
 * frame's date. Image width and the container size decide how many thumbnails fit, and that count
 * feeds back into the spacing of later windows. A shared static id lets only the newest request
 * finish; older ones throw away their images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using Integral.Rview;
using static Integral.Rview.RViewInvoke;
using Integral.Time;
using ObraNia;
using ObraNia.Sources;
using Syraro.Properties;

namespace Syraro.Thumbnails
{
    /// <summary>
    /// Carries the images built by one Update run; Images is null when the request was not valid.
    /// </summary>
    internal class UpdateCompleteArgs : EventArgs
    {
        private List<Image> images;
        public List<Image> Images
        {
            get => images;
            set => images = value;
        }
    }


    /// <summary>
    /// Holds the search entries of the latest search, keyed by entry index, so that a running frame
    /// number can be mapped to one entry.
    /// </summary>
    internal class SearchResultInfo
    {
        private Dictionary<int, SEARCHRESULT> results;
        public Dictionary<int, SEARCHRESULT> Results
        {
            get => results;
            private set => results = value;
        }

        public SearchResultInfo()
        {
            Results = new System.Collections.Generic.Dictionary<int, Integral.Rview.RViewInvoke.SEARCHRESULT>();
        }

        /// <summary>
        /// Treats the entries keyed 0, 1, 2… as one run of frames and finds the entry that holds
        /// frameNumber. For example, with entries of 10 and 8 frames and frameNumber 13: 13 is more
        /// than 10, so 10 is subtracted to give 3, and 3 ≤ 8 selects entry 1 with relative frame 3.
        /// A frameNumber past the total returns a default result and leaves the remainder in
        /// relativeFrameNum.
        /// </summary>
        public SEARCHRESULT GetSearchResult(int frameNumber, out int relativeFrameNum)
        {
            var result = new SEARCHRESULT();
            relativeFrameNum = frameNumber;

            for (var i = 0; i < Results.Count; ++i)
            {
                if (relativeFrameNum <= Results[i].dwFrameCount)
                {
                    result = Results[i];
                    break;
                }
                else
                {
                    relativeFrameNum -= Results[i].dwFrameCount;
                }
            }

            return result;
        }
    }


    /// <summary>
    /// One thumbnail request for one camera and time span; two requests are equal when they have
    /// the same start, end and camera reference.
    /// </summary>
    class Thumbnails : EqualityComparer<Thumbnails>, IDisposable
    {
        #region Data members

        // The maximum number of cameras to send to RV.
        private const int MAX_CAMS = 128;
        /// <summary>
        /// Upper bound on search windows in a single Update run; the first window's spacing is also
        /// derived from it.
        /// </summary>
        private const int MAX_THUMB_COUNT = 20;

        /// <summary>
        /// Byte 0 holds the camera count and bytes 1..MAX_CAMS hold a selection flag for each
        /// camera, so the array has MAX_CAMS + 1 bytes.
        /// </summary>
        private byte[] _cameraFilter = new byte[MAX_CAMS + 1];
        /// <summary>
        /// Session handle returned by RV_CreateConnection; zero means not connected.
        /// </summary>
        private int _connection = 0;
        private ICamera _camera = null;
        private IntegralCodec _codec = new IntegralCodec();

        /// <summary>
        /// Bounds of the search window currently being queried; Update sets them and UpdateSearch
        /// reads them.
        /// </summary>
        private DateTime _tempStartTime = DateTime.MinValue;
        private DateTime _tempEndTime = DateTime.MinValue;

        private readonly object _updateLock = new object();
        private SearchResultInfo _searchResults = new SearchResultInfo();

        private DateTime _startTime;
        private DateTime _endTime;
        private int _thumbCount;
        private int _thumbId;
        private int _thumbContainerSize;

        #endregion

        #region Events

        public event EventHandler<UpdateCompleteArgs> UpdateComplete;

        #endregion

        #region Class Properties

        /// <summary>
        /// Shared by all instances: only the instance whose ThumbId matches this value keeps its
        /// images.
        /// </summary>
        public static int MeaningfulThumbId { get; set; }

        public DateTime StartTime
        {
            get => _startTime; 
            set => _startTime = value;
        }

        public DateTime EndTime
        {
            get => _endTime;
            set => _endTime = value;
        }

        public int ThumbCount
        {
            get => _thumbCount;
            private set => _thumbCount = value;
        }

        public int ThumbId
        {
            get => _thumbId;
            private set => _thumbId = value;
        }

        public int ThumbContainerSize
        {
            get => _thumbContainerSize;
            set => _thumbContainerSize = value;
        }

        #endregion

        public Thumbnails()
        {
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            Camera = null;
            ThumbCount = 5;
            // A random id, so that each new request can be told apart through MeaningfulThumbId.
            ThumbId = new Random().Next();
            ThumbContainerSize = 0;
        }

        public void Dispose()
        {
            // Closes the camera session before the codec is released.
            Disconnect();
            _codec.Dispose();
        }


        #region Equality Methods

        /// <summary>
        /// The comparer methods forward to the instance overrides below.
        /// </summary>
        public override bool Equals(Thumbnails x, Thumbnails y)
        {
            return x.Equals(y);
        }

        public override int GetHashCode(Thumbnails obj)
        {
            return obj.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Thumbnails)) return false;

            Thumbnails otherThumb = obj as Thumbnails;

            var matchingThumb = true;
            matchingThumb = matchingThumb && (otherThumb.StartTime == StartTime);
            matchingThumb = matchingThumb && (otherThumb.EndTime   == EndTime);
            matchingThumb = matchingThumb && (otherThumb.Camera    == Camera);

            return matchingThumb;
        }

        public override int GetHashCode()
        {
            return StartTime.GetHashCode() ^ EndTime.GetHashCode() ^ Camera.GetHashCode();
        }

        #endregion

        #region Camera Properties

        /// <summary>
        /// Setting a camera opens a new session and setting null closes it. Connect does nothing
        /// unless IsValid holds, so StartTime, EndTime and ThumbContainerSize must be set before
        /// Camera.
        /// </summary>
        public ICamera Camera
        {
            get
            {
                return _camera;
            }

            set
            {
                _camera = value;

                if (_camera != null)
                    Connect();
                else
                    Disconnect();
            }
        }

        /// <summary>
        /// All three RV operations and Update return early unless both times are set, a camera is
        /// present and the container width is positive.
        /// </summary>
        public bool IsValid
        {
            get
            {
                var result = true;
                result = result && (StartTime != DateTime.MinValue);
                result = result && (EndTime != DateTime.MinValue);
                result = result && (Camera != null);
                result = result && (ThumbContainerSize > 0);

                return result;
            }
        }

        /// <summary>
        /// Credentials and address come from the camera's source, read as an INetworkSource.
        /// </summary>
        private string User
        {
            get
            {
                if (Camera == null)
                    return string.Empty;

                var networkSrc = Camera.Source as INetworkSource;

                var retVal = networkSrc.Username;

                return retVal;
            }
        }

        private string IP
        {
            get
            {
                if (Camera == null)
                    return string.Empty;

                var networkSrc = Camera.Source as INetworkSource;

                var retVal = networkSrc.IPAddress;

                return retVal;
            }
        }

        private string Password
        {
            get
            {
                if (Camera == null)
                    return string.Empty;

                var networkSrc = Camera.Source as INetworkSource;

                var retVal = networkSrc.Password;

                return retVal;
            }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Fire the UpdateComplete event.
        /// </summary>
        private void FireUpdateComplete(UpdateCompleteArgs e)
        {
            if (UpdateComplete != null)
            UpdateComplete(this, e);
        }

        /// <summary>
        /// Begin the image update process in a new thread.
        /// </summary>
        public void UpdateAsync()
        {
            ThreadPool.QueueUserWorkItem(obj =>
                                         {
                                             var e = new UpdateCompleteArgs();
                                             e.Images = Update();
                                             FireUpdateComplete(e);
                                         });
        }

        /// <summary>
        /// Only one Update runs at a time for each instance because of _updateLock.
        /// </summary>
        public List<Image> Update()
        {
            lock (_updateLock)
            {
                if (!IsValid)
                    return null;

                var thumbs = new List<Image>();

                // Worked example with a 3600 s span: the first step is 3600/20 = 180 s, so the
                // first window runs from Start+180 to Start+185. If the first image then sets
                // ThumbCount to 4, the step becomes 900 s, the next window starts at Start+1080,
                // and the loop stops after i = 3.
                var searchLength = Convert.ToInt32((EndTime - StartTime).TotalSeconds / MAX_THUMB_COUNT);
                _tempStartTime = StartTime;
                // Each window is 5 seconds long and starts one step after the previous one, so
                // none starts at StartTime itself.
                _tempEndTime = StartTime.AddSeconds(5);

                for (var i = 0; i < MAX_THUMB_COUNT; ++i)
                {
                    _tempStartTime = _tempStartTime.AddSeconds(searchLength);
                    _tempEndTime = _tempEndTime.AddSeconds(searchLength);

                    var result = new SEARCHRESULT();
                    UpdateSearch(ref result);
                    if (result.dwFrameCount > 0)
                    {
                        var image = GetImage();
                        if (image != null)
                            thumbs.Add(image);
                    }

                    // When a newer request has taken over, the images built so far are disposed
                    // and an empty list is returned.
                    if (!IsCurrentRequest())
                    {
                        thumbs.ForEach(image => image.Dispose());
                        thumbs.Clear();
                        break;
                    }

                    // The spacing is recomputed after the first window because ResizeImage may
                    // have changed ThumbCount. If no image was made, ThumbCount stays at its
                    // default of 5.
                    if (i == 0)
                        searchLength = Convert.ToInt32((EndTime - StartTime).TotalSeconds / ThumbCount);

                    if (i == ThumbCount - 1)
                        break;
                }

                return thumbs;
            }
        }

        /// <summary>
        /// Check if this is the current thumbnail request.
        /// </summary>
        private bool IsCurrentRequest()
        {
            return ThumbId == MeaningfulThumbId;
        }

        /// <summary>
        /// Prepare the search filter.
        /// </summary>
        private void UpdateCameraFilter()
        {
            if (!IsValid)
                return;

            // For example, camera Number 3 sets byte 4 to 1 and clears every other flag byte.
            for (var i = 0; i < MAX_CAMS + 1; ++i)
            {
                if (i == 0)
                    _cameraFilter[i] = Convert.ToByte(MAX_CAMS);
                else
                    _cameraFilter[i] = (i == (Camera.Number + 1)) ? (byte)1 : (byte)0;
            }
        }

        #endregion

        #region RV Commands

        private RetValue Connect()
        {
            var retVal = RetValue.RET_ERROR;

            if (!IsValid)
                return retVal;

            // Any earlier session is closed first. Disconnect also clears _camera when a session
            // was open.
            Disconnect();

            uint maxCams = 0;
            uint maxIos = 0;
            uint featureFlags = 0;

            // Each call overwrites retVal, so only the login result is returned.
            retVal = RViewInvoke.RV_Init(1);
            retVal = RViewInvoke.RV_CreateConnection(ref _connection, IP, 0);
            retVal = RViewInvoke.RV_Login(_connection, User, System.Text.Encoding.UTF8.GetBytes(Password), ref maxCams, ref maxIos, ref featureFlags);

            return retVal;
        }

        private RetValue Disconnect()
        {
            var retVal = RetValue.RET_SUCCESS;

            if (_connection != 0)
            {
                retVal = RViewInvoke.RV_CloseConnection(_connection);
                retVal = RViewInvoke.RV_Cleanup();

                _connection = 0;
                _camera = null;
            }

            return retVal;
        }

        /// <summary>
        /// Replaces the previous search with a motion-video search over the current window and
        /// stores each entry that has frames. Frame counts and trigger flags are summed into
        /// accumResult; the entry at index 0 seeds it when it has frames. The result code of the
        /// last entry read is returned.
        /// </summary>
        private RetValue UpdateSearch(ref SEARCHRESULT accumResult)
        {
            var retVal = RetValue.RET_ERROR;

            if (!IsValid)
                return retVal;

            var st = SystemTime.FromDateTime(_tempStartTime);
            var et = SystemTime.FromDateTime(_tempEndTime);

            UpdateCameraFilter();
            _searchResults.Results.Clear();
            int numResults = 0;

            RViewInvoke.RV_CloseSearch(_connection);
            numResults = (int)RViewInvoke.RV_CreateSearch(_connection, RViewInvoke.SearchType.SEARCHTYPE_MOTIONVIDEO, ref st, ref et, _cameraFilter);

            var crSearch = new SEARCHRESULT();
            for (uint i = 0; i < numResults; ++i)
            {
                retVal = RViewInvoke.RV_GetSearchResults(_connection, i, ref crSearch);

                if (retVal == RetValue.RET_SUCCESS)
                {
                    if (crSearch.dwFrameCount > 0)
                    {
                        if (i == 0)
                            accumResult = crSearch;
                        else
                        {
                            accumResult.dwFrameCount += crSearch.dwFrameCount;
                            accumResult.dwTriggerFlags |= crSearch.dwTriggerFlags;
                        }

                        _searchResults.Results.Add(crSearch.dwEntryIndex, crSearch);
                    }
                }
            }

            return retVal;
        }

        #endregion

        private Image GetImage()
        {
            if (!IsValid)
                return null;

            var fi = new FRAMEINFO();
            var crSearch = new SEARCHRESULT();

            var bGotIFrame = false;
            var mSubtype = MediaSubType.UnknownSubType;
            var uiH264FrameOffset = 0;
            var uiH264FrameSize = 0;

            // searchType is the running frame number given to GetSearchResult, starting at frame 1
            // and moving one frame forward for each frame that is not a key frame.
            var searchType = 1;
            var entryIndex = -1;
            uint bufCapacity = 2000;
            byte[] fiBuf = new byte[bufCapacity];
            do
            {
                uint bufSize = bufCapacity;

                crSearch = _searchResults.GetSearchResult(searchType, out entryIndex);
                RetValue retVal = RViewInvoke.RV_GetFrameDynSize(_connection, (uint)crSearch.dwEntryIndex, (uint)entryIndex, 0, ref fi, fiBuf, null, ref bufSize);
                // If the buffer was too small, the native call reports the needed size. The buffer
                // is then enlarged and the same frame is fetched again.
                if (retVal == RetValue.RET_ERROR && bufSize > bufCapacity)
                {
                    bufCapacity = bufSize;
                    fiBuf = new byte[bufCapacity];
                }
                else
                {
                    if (retVal == RetValue.RET_ERROR)
                        return null;

                    GetFrameInfo(fi, fiBuf, out mSubtype, out uiH264FrameOffset, out uiH264FrameSize, out bGotIFrame);

                    // H.263 frames and unknown frame types never set the key-frame flag, so the
                    // loop keeps moving to later frames.
                    if (!bGotIFrame)
                        searchType++;

                    if (!IsCurrentRequest())
                        return null;
                }

            } while (!bGotIFrame);

            // Gets one timestamp per frame of the chosen entry; entryIndex, the frame's relative
            // number, then picks the one used for the tag.
            var frameStart = new SYSTEMTIME[crSearch.dwFrameCount];
            var size = (uint)(Marshal.SizeOf(typeof(SYSTEMTIME)) * frameStart.Length);
            var didGetDate = RViewInvoke.RV_GetSearchResultDetails(_connection, (uint)crSearch.dwEntryIndex, ref frameStart[0], size) >= RetValue.RET_SUCCESS;

            var image = _codec.DecodeFrame(fiBuf, uiH264FrameOffset, uiH264FrameSize, mSubtype, new Size(fi.wWidth, fi.wHeight), ImageFormat.RGB24);
            if (image == null)
                return null;

            Bitmap resizedImage = null;
            // A zero aspect numerator falls back to an aspect ratio of 1.
            if (fi.byAspectX != 0)
            {
                var aspect = (double)fi.byAspectX / fi.byAspectY;
                resizedImage = ResizeImage(image, aspect);
            }
            else resizedImage = ResizeImage(image, 1);

            if (didGetDate)
            {
                DateTime metatime = SystemTime.ToDateTime(ref frameStart[entryIndex]);
                // The tag holds the frame time in general short date/time format, or a resource
                // text when the details call failed.
                resizedImage.Tag = metatime.ToString("g");
            }
            else
            {
                resizedImage.Tag = Resources.NoSearchResults;
            }
 
            return resizedImage;
        }

        /// <summary>
        /// Fits the image in a 100-pixel box and disposes the input bitmap, so callers must use
        /// only the returned one. For example, at aspect 4/3 the box height is ceil(75) = 75. A
        /// landscape image becomes 125×100 (100 + 25 by 100), and a portrait image becomes 75×100.
        /// </summary>
        private Bitmap ResizeImage(Bitmap image, double aspectRatio)
        {
            int width = 0;
            int height = 0;
            var boxWidth = 100.0;

            var boxHeight = Convert.ToInt32(Math.Ceiling(boxWidth / aspectRatio));
            if (image.Width > image.Height)
            {
                var diff = boxWidth - boxHeight;
                width = Convert.ToInt32(boxWidth + diff);
                height = Convert.ToInt32(boxWidth);
            }
            else
            {
                height = Convert.ToInt32(boxWidth);
                width = boxHeight;
            }

            // Side effect: the number of thumbnails becomes however many of these widths fit in
            // the container, such as 600/125 = 4.
            ThumbCount = ThumbContainerSize / width;

            var original = image;
            var resized = new Bitmap(original, width, height);
            original.Dispose();

            return resized;
        }

        /// <summary>
        /// Finds where the encoded data lies in the buffer and whether the frame can be decoded
        /// alone. MJPEG uses the whole frame and always counts as a key frame. MPEG-4 and H.264
        /// data start at offset 16, the length is read from bytes 8–11, and the frame counts as a
        /// key frame only when the two 16-bit values at bytes 12 and 14 are both zero.
        /// </summary>
        private void GetFrameInfo(FRAMEINFO frameInfo, byte[] buffer,
                                  out MediaSubType subType, out int offset, out int length, out bool isIFrame)
        {
            subType = MediaSubType.UnknownSubType;
            offset = 0;
            length = 0;
            isIFrame = false;

            switch (frameInfo.dwFrameType)
            {
                case (uint)RVFrameTypes.FRAMETYPE_M_JPEG:
                    offset = 0;
                    length = (int)frameInfo.dwFrameSize;
                    subType = MediaSubType.MediaSubType_MJPG;
                    isIFrame = true;
                    break;

                case (uint)RVFrameTypes.FRAMETYPE_M_MPEG_4:
                    offset = 16;
                    length = BitConverter.ToInt32(buffer, 8);
                    subType = MediaSubType.MediaSubType_3IVX_MPEG4;
                    isIFrame = (BitConverter.ToUInt16(buffer, 12) == 0) && (BitConverter.ToUInt16(buffer, 14) == 0);
                    break;

                case (uint)RVFrameTypes.FRAMETYPE_M_H263:
                    subType = MediaSubType.MediaSubType_INTEGRAL_DECODER_H263;
                    break;

                case (uint)RVFrameTypes.FRAMETYPE_M_H264:
                    offset = 16;
                    length = BitConverter.ToInt32(buffer, 8);
                    subType = MediaSubType.MediaSubType_INTEGRAL_DECODER_H264;
                    isIFrame = (BitConverter.ToUInt16(buffer, 12) == 0) && (BitConverter.ToUInt16(buffer, 14) == 0);
                    break;
            }
        }
    }
}
