using System;
using Integral;
using Integral.Common;
using System.IO;
using System.Collections.Generic;
using IntegralBaseSampleProvider;
using DSGraphSupport;
using Dranetia.Endura.Stream;
using Dranetia.Endura;
using IGMStreamParams = Dranetia.Endura.Stream.DranetiaEnduraStreamParameters;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    /// <summary>
    /// Implements an integral sample provider.
    /// </summary>
    /// <remarks>
    /// This sample provider plays back the recorded video segments of a camera on the recorder.
    /// </remarks>
    internal sealed class DranetiaEnduraSearchVideoProvider :
        IIntegralSampleProvider2,
        IIntegralSampleProviderVideoExtension,
        ISimpleTransport,
        IDisposable
    {
        #region Constants ===============================================================================================
        /// <summary>Limits the number of pictures retrieved over the network to this sized buffer.</summary>
        private const Int32 CLIP_PROVIDER_SAMPLE_LIST_SIZE = 300;

        /// <summary>Starting RTP receive port number.</summary>
        private const Int32 RTP_RECV_PORT_BASE = 30000;
        #endregion ======================================================================================================

        #region Members =================================================================================================
        /// <summary>Encapsulates all RTSP/MPEG4 translation.</summary>
        private IntegralRTSPProviders.CRTSPMPEG4LiveVideoProvider _rtspProvider;

        /// <summary>Encapsulates RTSP connectivity to the recorder.</summary>
        private DranetiaEnduraRecorderConnection _recoderConnection;

        /// <summary>The active camera.</summary>
        private DranetiaEnduraSeekableCamera _camera;

        /// <summary>The provider of what is currently being retrieved based on the seek position.</summary>
        private DranetiaEnduraClipProvider _currentProvider;

        /// <summary>Dranetia stream configuration.</summary>
        private IGMStreamParams[] _streamParams;

        /// <summary>List of clip providers, ordered from earliest to latest time.</summary>
        private List<DranetiaEnduraClipProvider> _clipProviders;
        #endregion =======================================================================================================

        #region Properties ==============================================================================================

        /// <summary>
        /// Gets the Sample Provider used to interface with the Dranetia recorder.
        /// </summary>
        /// <value>
        /// The Sample Provider instance.
        /// </value>
        private IIntegralSampleProvider2 SampleProvider
        {
            // This is null unless an object implementing the interface has been assigned.
            get { return _rtspProvider as IIntegralSampleProvider2; }
        }

        /// <summary>Handles the connection to the Dranetia recorder.</summary>
        private DranetiaEnduraRecorderConnection RecoderConnection
        {
            get { return _recoderConnection; }
            set { _recoderConnection = value; }
        }

        /// <summary>Represents the active camera.</summary>
        private DranetiaEnduraSeekableCamera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }

        /// <summary>Active clip knob providing video.</summary>
        private DranetiaEnduraClipProvider CurrentClipProvider
        {
            get { return _currentProvider; }
            set { _currentProvider = value; }
        }

        /// <summary>Clip knobs that provide video, sorted from earliest to latest video segment.</summary>
        private List<DranetiaEnduraClipProvider> ClipProviders
        {
            get { return _clipProviders; }
            set { _clipProviders = value; }
        }

        /// <summary>Camera stream configuration, sorted by time.</summary>
        private IGMStreamParams[] StreamParams
        {
            get { return _streamParams; }
            set { _streamParams = value; }
        }
        #endregion ======================================================================================================

        #region Ctors ===================================================================================================
        /// <summary>Initializes a new instance of the DranetiaEnduraSearchVideoProvider class.</summary>
        /// <param name="recorder">The source recorder.</param>
        /// <param name="camera">The source camera.</param>
        public DranetiaEnduraSearchVideoProvider(
            DranetiaEnduraRecorderConnection recorder,
            DranetiaEnduraSeekableCamera camera)
        {
            // The camera is read before anything else, so a null camera throws here. At least one
            // stream is required because the pruning step reads element 0 and the clip list is
            // indexed at 0 further down.
            if (camera.StreamParameters.Length == 0)
            {
                throw new ArgumentException("Camera must have at least 1 stream.");
            }

            // Store references to the recorder and camera that will be wrangled by this provider.
            this.RecoderConnection = recorder;
            // The recorder connection creates one video connection per pruned segment in the loop
            // below, so it must be set before that loop.
            this.Camera = camera;

            // Setup the list of ordered providers.
            this.ClipProviders = new List<DranetiaEnduraClipProvider>();

            // Sort the streams in order from earliest to latest start time.
            this.StreamParams = this._SortStreamParams(camera.StreamParameters);

            // Strip out segments that are completely enclosed or overlapped that don't have the longest duration
            IGMStreamParams[] prunedParams = this._PruneStreamParameters(this.StreamParams);

            // Setup a list of clip knob providers for each time segment.
            DranetiaEnduraVideoConnection videoConnection = null;
            DranetiaEnduraClipProvider clipProvider = null;
            // Each segment gets its own receive port so that segments do not collide. Ports
            // advance by two, keeping them even with the next odd port free, as RTP conventionally
            // pairs with RTCP. For example, three segments get 30000, 30002 and 30004.
            Int32 rtpRecvPort = RTP_RECV_PORT_BASE;
            // Every pruned segment gets a provider up front, but only one is started. The others
            // stay idle until a seek selects them.
            foreach (IGMStreamParams streamParam in prunedParams)
            {
                // Create a video connection for the current time.
                videoConnection = this.RecoderConnection.CreateVideoConnection(streamParam);

                // Create a clip provider which wraps the connection.
                clipProvider = new DranetiaEnduraClipProvider(
                    videoConnection,
                    CLIP_PROVIDER_SAMPLE_LIST_SIZE);

                // Setup a clip provider.
                clipProvider.SetStreamInfo(
                    streamParam,
                    Integral.Common.Net.NetworkUtility.MyIPAddress,
                    rtpRecvPort,
                    this.Camera.Name);

                // The step must stay 2. A step of 1 would hand a segment the odd port next to its
                // neighbour's even one.
                rtpRecvPort += 2;

                // Add the provider to the list.
                this.ClipProviders.Add(clipProvider);
            }

            // Assign the current clip provider.
            this.CurrentClipProvider = this.ClipProviders[0];

            // Start the clip provider.
            this.CurrentClipProvider.StartProvider();
        }
        #endregion ======================================================================================================

        #region ISampleProvider =========================================================================================
        #region ISampleProvider2 Implementation
        /// <summary>
        /// Retrieves an individual sample and writes the sample to a buffer created by the Integral SDK.
        /// </summary>
        /// <param name="SampleNumber">The zero based index of the sample to retrieve.</param>
        /// <param name="PtrSampleBuffer">The pointer to the Integral SDK allocated buffer where the sample should be copied.</param>
        /// <param name="SampleBufferSize">The maximum size of the sample buffer in bytes.</param>
        /// <param name="pBytesWrittenToSampleBuffer">The size of the sample in bytes that was copied into the sample buffer.</param>
        /// <param name="pExtraDataOffset">The offset of the sample extra data.</param>
        /// <param name="pMediaTypeChanged">[in,out] True if the media type (format) of the sample provider has changed.</param>
        /// <param name="pSampleTime">[in] The time, in milliseconds, of this sample relative to the beginning of all samples delivered by the sample provider.</param>
        /// <returns>
        /// Returns the a value indicating successful or unsuccessful retrieval of the specified sample.
        /// </returns>
        DSGSReturnCodes IIntegralSampleProvider2.GetSample(
            Int32 SampleNumber,
            Int32 PtrSampleBuffer,
            Int32 SampleBufferSize,
            out Int32 pBytesWrittenToSampleBuffer,
            out Int32 pExtraDataOffset,
            out Int32 pMediaTypeChanged,
            ref Int64 pSampleTime)
        {
            // Every sample call goes to whichever provider is current. After SetPosition swaps
            // providers, the same call answers from the new segment.
            return this.CurrentClipProvider.GetSample(
                SampleNumber,
                PtrSampleBuffer,
                SampleBufferSize,
                out pBytesWrittenToSampleBuffer,
                out pExtraDataOffset,
                out pMediaTypeChanged,
                ref pSampleTime);
        }

        /// <summary>
        /// Returns the total number of samples available.
        /// </summary>
        /// <returns>The total number of samples available.</returns>
        Int32 IIntegralSampleProvider2.GetSampleCount()
        {
            return this.CurrentClipProvider.GetSampleCount();
        }

        /// <summary>
        /// Retrieving the sample times and record flags of all samples is not supported by this provider.
        /// </summary>
        /// <param name="saSampleTimes">[out] The sample times.</param>
        /// <param name="saSampleRecordFlags">[out] The sample record flags.</param>
        /// <returns>Never returns.</returns>
        DSGSReturnCodes IIntegralSampleProvider2.GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
        {
            // Callers must not rely on per-sample detail arrays from this provider. The call
            // always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets media type, media format block and sample extra data portions of a sample. The media type and media format block provide the details of the sample.
        /// </summary>
        /// <param name="SampleNumber">[in] The zero based sample number.</param>
        /// <param name="saAmMediaType">[out] A pointer to an one-dimension, zero based safe array of type VT_UI1. If safe array is not empty, this method discards any data in the array and overwrites the array with new data.<br /><br />Upon return, this safe array will contain an binary representation of the media type used to describe the sample. <br /><br />This data type of this variant is VT_ARRAY | VT_UI1 giving rise to the duplicate array type specifiers.</param>
        /// <param name="saMediaFormatBlock">[out] A pointer to an one-dimension, zero based safe array of type VT_UI1. If safe array is not empty, this method discards any data in the array and overwrites the array with new data.<br /><br />Upon return, this safe array will contain an binary representation of the format block that contains details of the sample. <br /><br />This data type of this variant is VT_ARRAY | VT_UI1 giving rise to the duplicate array type specifiers.</param>
        /// <param name="saSampleExtraData">[out] A pointer to an one-dimension, zero based safe array of type VT_UI1. If safe array is not empty, this method discards any data in the array and overwrites the array with new data.<br /><br />Upon return, this safe array will contain an binary representation of the sample extra data. <br /><br />This data type of this variant is VT_ARRAY | VT_UI1 giving rise to the duplicate array type specifiers.</param>
        /// <returns>
        /// Returns an integer indicating successful or unsuccessful retrieval of the sample media information.
        /// </returns>
        DSGSReturnCodes IIntegralSampleProvider2.GetSampleMediaInfo(Int32 SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
        {
            return this.CurrentClipProvider.GetSampleMediaInfo(
                SampleNumber, out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData);
        }

        /// <summary>
        /// Gets the sample provider capabilities.
        /// </summary>
        /// <param name="pCapabilities">[out] A pointer that receives samples capabilities of the sample provider.</param>
        void IIntegralSampleProvider2.GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
        {
            this.CurrentClipProvider.GetSampleProviderCapabilities(out pCapabilities);
        }

        /// <summary>
        /// Gets the name of the output pin.  
        /// </summary>
        /// <returns>A string containing the name of the output pin.</returns>
        string IIntegralSampleProvider2.GetStreamName()
        {
            return this.Camera.Name;
        }

        /// <summary>
        /// Returns the SampleTypes of the sample provider.
        /// </summary>
        /// <returns>The SampleTypes of the sample provider.</returns>
        StreamTypes IIntegralSampleProvider2.GetStreamType()
        {
            return this.CurrentClipProvider.GetStreamType();
        }
        #endregion ISampleProvider2 Implementation

        #region IIntegralSampleProviderVideoExtension Implementation
        /// <summary>
        /// Returns the current sample aspect ratio of the sample provider.
        /// </summary>
        /// <param name="SampleNumber">[in] The number of the sample.</param>
        /// <param name="pAspectRatio">[out, retval] The zero based sample number.</param>
        /// <returns>The sample's pixel aspect ratio.</returns>
        public DSGSReturnCodes GetSampleAspectRatio(Int32 SampleNumber, out Double pAspectRatio)
        {
            Int32 sampleWidth, sampleHeight, visibleWidth, visibleHeight;
            // The receiver is the playing clip's own; each clip makes one in SetStreamInfo.
            this.CurrentClipProvider.RtspProvider.GetSampleInfo(out sampleWidth, out sampleHeight, out visibleWidth, out visibleHeight);
            // This is width divided by height. For example, 704 by 480 gives about 1.467. A zero
            // height yields infinity or NaN rather than an exception, because the division is on
            // doubles.
            pAspectRatio = (Double)sampleWidth / (Double)sampleHeight;
            return DSGSReturnCodes.DSGSNoError;
        }

        /// <summary>
        /// Returns true or false is the sample is required to deinterlace the video samples after decompression.
        /// </summary>
        /// <param name="SampleNumber">[in] The number of the sample.</param>
        /// <param name="DeinterlaceRequired">[out, retval] True or false describing whether the sample is required to deinterlace the video samples after decompression.</param>
        /// <returns>True or false is the sample is required to deinterlace the video samples after decompression.</returns>
        public DSGSReturnCodes GetSampleDeinterlaceRequired(Int32 SampleNumber, out Int32 DeinterlaceRequired)
        {
            // This always reports that no deinterlacing is needed, for every sample number.
            DeinterlaceRequired = 0;
            return DSGSReturnCodes.DSGSNoError;
        }

        /// <summary>
        /// Returns the current sample video standard of the sample provider.
        /// </summary>
        /// <param name="SampleNumber">[in] The number of the sample.</param>
        /// <param name="pVideoStandard">[out, retval] A pointer of the current sample video standard of the sample provider.</param>
        /// <returns>The sample's video standard description.</returns>
        public DSGSReturnCodes GetSampleVideoStandard(Int32 SampleNumber, out Int32 pVideoStandard)
        {
            // This always reports video standard 0, for every sample number.
            pVideoStandard = 0;
            return DSGSReturnCodes.DSGSNoError;
        }
        #endregion IIntegralSampleProviderVideoExtension Implementation

        #region ISimpleTransport Implementation
        DSGSReturnCodes ISimpleTransport.Pause()
        {
            return this.CurrentClipProvider.Pause();
        }

        DSGSReturnCodes ISimpleTransport.Play(Double dRate)
        {
            return this.CurrentClipProvider.Play(dRate);
        }

        /// <summary>
        /// A Final value of 1 commits a seek and may switch segments. Any other value only freezes
        /// the current frame, as during scrubbing, and always returns success.
        /// </summary>
        DSGSReturnCodes ISimpleTransport.SetPosition(Int64 Position, Int32 Final)
        {
            DSGSReturnCodes retVal = DSGSReturnCodes.DSGSNoError;

            // Send the command to the clip provider.
            if (1 == Final)
            {
                // The lock serialises provider swaps, so two committed seeks cannot stop and start
                // providers at the same time.
                lock (this)
                {
                    // Look for the provider that has the correct segment.
                    DranetiaEnduraClipProvider providerForAssignment = this._FindClipProvider(
                        SampleTypes.All,
                        Position);

                    // See if the provider has changed.
                    if (providerForAssignment != null
                        && providerForAssignment != this.CurrentClipProvider)
                    {
                        // Stop the existing provider.
                        retVal = this.CurrentClipProvider.StopProvider();
                        // If the old provider fails to stop, the current provider is left
                        // unchanged and the new one is never started. The caller gets the stop
                        // error.
                        if (retVal != DSGSReturnCodes.DSGSNoError)
                        {
                            return retVal;
                        }

                        // Assign it as the current provider.
                        this.CurrentClipProvider = providerForAssignment;

                        // Start the new provider.
                        retVal = providerForAssignment.StartProvider();
                    }

                    // Assuming the start succeeded (or no start occurred) inform the provider of the position change.
                    if (retVal == DSGSReturnCodes.DSGSNoError)
                    {
                        // The position is forwarded even when no switch happened, so a seek within
                        // the same segment still moves playback.
                        retVal = this.CurrentClipProvider.SetPosition(Position, Final);
                    }
                }
                // Frame holding is released only after a committed seek, whether or not the seek
                // succeeded.
                this.CurrentClipProvider.HoldCurrentFrame = false;
            }
            else
            {
                this.CurrentClipProvider.HoldCurrentFrame = true;
            }

            return retVal;
        }
        #endregion ISimpleTransport Implementation

        #region IDisposable Implementation

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The running provider is stopped first, then every provider, including the current
            // one, is disposed.
            if (this.CurrentClipProvider != null)
            {
                this.CurrentClipProvider.StopProvider();
            }

            if (this.ClipProviders != null)
            {
                foreach (var provider in this.ClipProviders)
                {
                    provider.Dispose();
                }
                // Clearing the list leaves no disposed providers reachable through ClipProviders.
                this.ClipProviders.Clear();
            }
        }
        #endregion ==================================================================================================
        #endregion ======================================================================================================

        #region Private Methods =========================================================================================

        #region Stream Param Helpers
        /// <summary>Strips the captured list of recorded video down to the segments with the longest duration.</summary>
        private IGMStreamParams[] _PruneStreamParameters(IGMStreamParams[] sortedParams)
        {
            // We need the earliest stream as a starting point.
            Int32 index = 0;
            List<IGMStreamParams> prunedStreams = new List<IGMStreamParams>();
            // This consumes every segment sharing the first start time, leaving index at the first
            // later-starting segment.
            IGMStreamParams streamCurrent = this._GetEarliestStream(sortedParams, ref index);
            prunedStreams.Add(streamCurrent);
            IGMStreamParams candidate = null;
            List<IGMStreamParams> candidates = new List<IGMStreamParams>();

            // Begin a linear scan of streams.
            for (; index < sortedParams.Length; index++)
            {
                candidate = sortedParams[index];

                // Find the next concurrent available video segment.
                while (candidate != null && candidate.StartTime > streamCurrent.EndTime)
                {
                    // Select the best segment from the list of candidates.
                    streamCurrent = this._GetBestCandidateStream(candidates.ToArray());

                    // Verify that a good candidate was found.
                    if (streamCurrent == null)
                    {
                        // No overlapping segment reached past the end, so there is a gap. The
                        // chain restarts at the longest segment starting at this index.
                        streamCurrent = this._GetEarliestStream(sortedParams, ref index);
                        // The segment at this index has already been consumed as the new start, so
                        // it must not also be tested as a candidate.
                        candidate = null;
                        // This undoes the loop's increment, because _GetEarliestStream already
                        // moved index past the consumed group.
                        index--;
                    }

                    // Add the candidate.
                    prunedStreams.Add(streamCurrent);

                    // Clear the candidate list.
                    candidates.Clear();
                }

                // Determine if the current candidate is overlapped by the current video segment.
                if (candidate != null
                    && candidate.StartTime <= streamCurrent.EndTime
                    && candidate.EndTime > streamCurrent.EndTime)
                {
                    // Add the candidate to the list.
                    candidates.Add(candidate);
                }
            }

            // Determine if there are outstanding candidates to scan.
            streamCurrent = this._GetBestCandidateStream(candidates.ToArray());
            if (streamCurrent != null)
            {
                prunedStreams.Add(streamCurrent);
                candidates.Clear();
            }

            return prunedStreams.ToArray();
        }

        /// <summary>Sorts the provided stream parameters in order from earliest to latest.</summary>
        /// <param name="inputParams">The stream parameters to be sorted.</param>
        private IGMStreamParams[] _SortStreamParams(IGMStreamParams[] inputParams)
        {
            // Instantiate a list for sorting the stream params (simply to make the algorithm easier)
            List<IGMStreamParams> orderedParams = new List<IGMStreamParams>();

            // Scan the provided stream parameters, placing the data in order.
            for (Int32 i = 0; i < inputParams.Length; i++)
            {
                Int32 j = 0;
                for (; j < orderedParams.Count; j++)
                {
                    if (inputParams[i].StartTime < orderedParams[j].StartTime)
                    {
                        break;
                    }
                }
                orderedParams.Insert(j, inputParams[i]);
            }

            return orderedParams.ToArray();
        }

        /// <summary>Gets the earliest stream based on start time and duration.</summary>
        /// <param name="streamParams">The parameters to perform the comparison upon.</param>
        /// <param name="index">The current loop iteration.</param>
        private IGMStreamParams _GetEarliestStream(IGMStreamParams[] streamParams, ref Int32 index)
        {
            // Precondition: index < streamParams.Length. On return, index points past all segments
            // sharing this start time.
            IGMStreamParams streamCurrent = streamParams[index++];

            // Find all streams with the same start time and find the longest one.
            while (index < streamParams.Length && streamParams[index].StartTime == streamCurrent.StartTime)
            {
                // Among equal start times the latest end wins. On a tie, the first one in order is
                // kept.
                if (streamParams[index].EndTime > streamCurrent.EndTime)
                {
                    streamCurrent = streamParams[index];
                }
                index++;
            }

            return streamCurrent;
        }

        /// <summary>Gets the best candidate from the list.</summary>
        /// <param name="candidateList">The list of candidates.</param>
        private IGMStreamParams _GetBestCandidateStream(IGMStreamParams[] candidateList)
        {
            IGMStreamParams streamCurrent = null;
            if (candidateList.Length > 0)
            {
                // Find the candidate that extends longest
                List<IGMStreamParams> finalCandidates = new List<IGMStreamParams>();
                foreach (var candidate in candidateList)
                {
                    if (finalCandidates.Count == 0
                        || candidate.EndTime > finalCandidates[0].EndTime)
                    {
                        finalCandidates.Clear();
                        finalCandidates.Add(candidate);
                    }
                    else if (candidate.EndTime == finalCandidates[0].EndTime)
                    {
                        finalCandidates.Add(candidate);
                    }
                }
                foreach (var candidate in finalCandidates)
                {
                    if (streamCurrent == null
                        || candidate.Duration > streamCurrent.Duration)
                    {
                        streamCurrent = candidate;
                    }
                }
            }
            return streamCurrent;
        }
        #endregion

        /// <summary>Gets the clip knob that is active for the specified position in time.</summary>
        /// <param name="Type">The type of sample to retrieve.</param>
        /// <param name="Position">The position in time.</param>
        /// <returns>The clip provider, or null if none was found.</returns>
        private DranetiaEnduraClipProvider _FindClipProvider(SampleTypes Type, Int64 Position)
        {
            // Create a time object from the position, then simply forward that object to each provider
            // determining if it is in its range.
            DranetiaEnduraTime currentTime = new DranetiaEnduraTime(Position);
            
            // Check the current first, no sense repeatedly seeking to the same provider.
            if (this.CurrentClipProvider.StreamParams.Contains(currentTime))
            {
                return this.CurrentClipProvider;
            }

            // Providers are in earliest-first order, so the earliest segment containing the time
            // wins.
            foreach (DranetiaEnduraClipProvider provider in this.ClipProviders)
            {
                if (provider.StreamParams.Contains(currentTime))
                {
                    return provider;
                }
            }

            return null;
        }
        #endregion ======================================================================================================
    }
}
