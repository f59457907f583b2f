/*
 * Presents several child sample providers, one per stream, as one sample provider that callers can
 * search. Initialize creates one TProvider per stream and wraps each in a SearchSampleProvider. A
 * shared SearchSampleSync is built on those wrappers and loads lazily: on first use it reads every
 * child's sample times and flags, removes near-duplicate times, keeps only times present in every
 * stream, and checks that all streams then match. Stream-level calls take a 1-based stream number,
 * while a negative stream number selects an interleaved merged numbering, merged = totalStreams *
 * sampleIndex + streamIndex. Sample authentication is run by a MultiStreamAuthenticator, which
 * checks the children one after another on a thread-pool thread; corrupt sample numbers are then
 * mapped into merged numbering.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObraNia.Sources;
using DSGraphSupport;
using IntegralBaseSampleProvider;
using IntegralRVProviders;

namespace ObraNia.Sources.Integration.MultiStream
{
	// until Integral's SDK's provide the proper partial search interface implementations
	// we must utilize an alternate search method
	// I've tried to keep it as close to the proper interface as possible.

	internal abstract class MultiStreamSearchSampleProvider<TProvider> : MultiStreamSampleProviderBase,
		IIntegralSampleProviderSmartSearch,
		IIntegralSampleProviderSampleAuthentication
		where TProvider: class, new()
	{
		// Logical Stream 1 is primary, streams are 0-based by convention and legacy code, so
		// "stream 1" is providers[0], stream 2 providers[1], etc
		private int _streamNumber = 1;

		private SearchSampleSync _searchSampleSync;
		private MultiStreamAuthenticator _authenticator;
		private bool _disposed;

		protected MultiStreamSearchSampleProvider(int totalStreams)
		{
			// The stream count sets how many children Initialize creates and where the round-robin
			// in the parameterless GetSample wraps back to stream 1.
			TotalStreams = totalStreams;
		}

		// called from the ctor
		protected override void Initialize()
		{
			// Holds one wrapper per stream in stream order, so list position i is stream i + 1;
			// SearchSampleSync turns 1-based stream numbers back into positions in this list.
			var searchProviders = new List<SearchSampleProvider>();

			// Stream ids run 1 through TotalStreams inclusive; with 3 streams the loop passes 1, 2
			// and 3, and each wrapper stores its id as its StreamNumber.
			for (int i = 1; i <= TotalStreams; i++)
			{
				// Children are appended in stream order, and the authentication code later walks
				// _providers in this same order to tell which stream a child belongs to.
				_providers.Add(new TProvider());
				var provider = GetProvider<TProvider>(i);
				InitializeProvider(provider, i);

				// The wrapper reads counts, details, media info and samples from the child through
				// IIntegralSampleProvider2, so the child is passed as that interface.
				searchProviders.Add(new SearchSampleProvider(provider as IIntegralSampleProvider2, i));

			}

			// Nothing is read from the children here; SearchSampleSync pulls their data the first
			// time any of its query methods calls CheckInit.
			_searchSampleSync = new SearchSampleSync(searchProviders.ToArray());
		}

		protected abstract void InitializeProvider(TProvider provider, int streamId);

		#region ugly overrides to support search compatibility with
		#region ugly but necessary overrides for existing search features to function properly

		// These will mostly just call the */getstream*/ overrides by using stream number 1
		// in GetSample(), the call will be rerouted based on the SearchSampleSync.

		public override string GetStreamName()
		{
			// The combined provider reports stream 1's name, since stream 1 is treated as the
			// primary stream.
			return base.GetStreamNameInternal(1);
		}

		public override StreamTypes GetStreamType()
		{
			// Like the name, the stream type is taken from stream 1.
			return base.GetStreamTypeInternal(1);
		}

		public override int GetSampleCount()
		{
			// Gives stream 1's count after the merge; validation requires every stream to have
			// this same count, so it is also the per-stream count.
			return _searchSampleSync.GetSampleCount(1);
		}

		public override DSGSReturnCodes GetSampleDetails(out Array saSampleTimes, out Array saSampleRecordFlags)
		{
			// Times and flags come from stream 1's merged list, not from the interleaved view.
			return _searchSampleSync.GetSampleDetails(1, out saSampleTimes, out saSampleRecordFlags);
		}

		public override DSGSReturnCodes GetSample(int SampleNumber, int PtrSampleBuffer, int SampleBufferSize,
			out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
		{
			// The stream is chosen by the round-robin field, and SampleNumber is an index into
			// that stream's merged list, not a merged sample number.
			var result = _searchSampleSync.GetSample(_streamNumber, SampleNumber, PtrSampleBuffer, SampleBufferSize,
				out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime);

			// DSGSProviderPendingVideo keeps the same stream so the next call retries it. Any
			// other result, errors included, moves on, so with 3 streams the calls read streams 1,
			// 2, 3, 1, 2 and so on.
			if (result != DSGSReturnCodes.DSGSProviderPendingVideo)
			{
				// update stream prop so each call to GetSample fetches from the next stream
				_streamNumber++;
				// Wraps from the last stream back to stream 1; the field is never 0 because stream
				// numbers here are 1-based.
				if (_streamNumber > TotalStreams)
					_streamNumber = 1;
			}

			return result;
		}

		public override DSGSReturnCodes GetSampleMediaInfo(int SampleNumber, out Array saAmMediaType, out Array saMediaFormatBlock, out Array saSampleExtraData)
		{
			// Media info is read from stream 1 at this index of its merged list.
			return _searchSampleSync.GetSampleMediaInfo(1, SampleNumber,
				out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData);
		}

		public override void GetSampleProviderCapabilities(out SampleProviderCapabilities pCapabilities)
		{
			// mostly just calling our overrides with stream 1 for consistency
			base.GetSampleProviderCapabilitiesInternal(1, out pCapabilities);
		}
		#endregion

		#region our additional /getstream*/ overrides to be called by GetSample*() methods

		public override DSGSReturnCodes GetSample(int StreamNumber, int SampleNumber, int PtrSampleBuffer, int SampleBufferSize,
			out int pBytesWrittenToSampleBuffer, out int pExtraDataOffset, out int pMediaTypeChanged, ref long pSampleTime)
		{
			// A stream number of 0 or more picks a single stream, passed on as a 1-based number;
			// any negative value, such as -1, picks the merged view, where SampleNumber is a
			// merged number.
			var result = (StreamNumber > -1) ?
				_searchSampleSync.GetSample(StreamNumber, SampleNumber, PtrSampleBuffer, SampleBufferSize,
				out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime) :
				_searchSampleSync.GetMergedSample(SampleNumber, PtrSampleBuffer, SampleBufferSize,
				out pBytesWrittenToSampleBuffer, out pExtraDataOffset, out pMediaTypeChanged, ref pSampleTime);

			return result;
		}

		public override int GetSampleCount(int StreamNumber)
		{
			// The merged count is streams times per-stream count; 3 streams with 100 kept samples
			// each give 300.
			var result = (StreamNumber > -1) ?
				_searchSampleSync.GetSampleCount(StreamNumber) :
				_searchSampleSync.GetMergedSampleCount();

			return result;
		}

		public override DSGSReturnCodes GetSampleDetails(int StreamNumber, out Array saSampleTimes, out Array saSampleRecordFlags)
		{
			// The merged arrays interleave the streams, so entry 0 is stream 1's first sample,
			// entry 1 is stream 2's first sample, and so on.
			var result = (StreamNumber > -1) ?
				_searchSampleSync.GetSampleDetails(StreamNumber, out saSampleTimes, out saSampleRecordFlags) :
				_searchSampleSync.GetMergedSampleDetails(out saSampleTimes, out saSampleRecordFlags);

			return result;
		}

		public override DSGSReturnCodes GetSampleMediaInfo(int StreamNumber, int SampleNumber, out System.Array saAmMediaType, out System.Array saMediaFormatBlock, out System.Array saSampleExtraData)
		{
			// The merged number is split into a stream and a position before the child is asked
			// for media info.
			var result = (StreamNumber > -1) ? 
				_searchSampleSync.GetSampleMediaInfo(StreamNumber, SampleNumber,
				out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData) :
				 _searchSampleSync.GetMergedSampleMediaInfo(SampleNumber,
				out saAmMediaType, out saMediaFormatBlock, out saSampleExtraData);

			return result;
		}
		#endregion
		#endregion

		#region SmartSearch is not supported for this since EDvr is already making use of the interface
		public void GetSmartSearchSupported(out int bSmartSearchSupported)
		{
			// Reports 0 so callers can tell that smart search is unavailable.
			bSmartSearchSupported = 0;
		}

		public void GetSmartSearchResolution(out int xBlocks, out int yBlocks)
		{
			xBlocks = yBlocks = 0;
			// Each smart-search operation throws NotSupportedException, so callers must check
			// GetSmartSearchSupported before using any of them.
			throw new NotSupportedException();
		}

		public DSGSReturnCodes BuildFrameList(int Sensitivity, int NumRequiredMatchingBlocks, System.Array saSearchMask,
			object SmartSearchStatus)
		{
			throw new NotSupportedException();
		}

		public DSGSReturnCodes GetResults(out Array saMatchingSamplesArray)
		{
			saMatchingSamplesArray = null;
			throw new NotSupportedException();
		}

		public void SmartSearchCancel()
		{
			throw new NotSupportedException();
		}
		#endregion

		#region Sample Authentication for Multiple Streams

		public DSGSReturnCodes AuthenticateSamples(int StartingSampleNumber, int EndingSampleNumber, object SampleAuthenticationStatus)
		{
			// The authenticator is created on the first request and reused by later ones.
			if (_authenticator == null)
			{
				_authenticator = new MultiStreamAuthenticator();
			}

			// Initialize cancels and waits for any run still in progress, then records the range
			// and creates one result record per child. The children themselves are passed in, so
			// results are keyed by child object and use each child's own sample numbers.
			_authenticator.Initialize(StartingSampleNumber, EndingSampleNumber, SampleAuthenticationStatus, _providers);
			// Authenticate only queues the work on the thread pool, so this returns DSGSNoError
			// before any sample is checked; completion is reported through the status object's
			// callback interface.
			_authenticator.Authenticate();
			return DSGSReturnCodes.DSGSNoError;
		}

		public void CancelAuthenticateSamples()
		{
			// Before the first AuthenticateSamples call there is no run to cancel.
			if (_authenticator != null)
			{
				_authenticator.AuthenticateCancel();
			}
		}

		public DSGSReturnCodes GetAuthenticateSamplesSupported(out int bSampleAuthenticationSupported)
		{
			// Reports support unconditionally; children that lack support are marked NotSupported
			// during the run.
			bSampleAuthenticationSupported = 1;
			return DSGSReturnCodes.DSGSNoError;
		}

		public DSGSReturnCodes GetAuthenticateSamplesResults(out int NumSamples, out int NumSamplesAuthentic,
			out int NumSamplesCorrupt, out Array saCorruptSampleNumbers)
		{
			// loop through the list of authenticator stored results.
			// if those results contain some reference to the sample provider that was passed in for processing
			// then store the results.
			int numAuthentic = 0;
			// numCorruptMerged is filled by the per-provider query but not used to build the
			// result.
			int numCorrupt = 0;
			int numCorruptMerged = 0;

			List<int> corruptList = new List<int>();
			Array corruptArray;
			// Holds the code from the last provider queried, so an error from any stream stops the
			// loop and becomes the return value.
			DSGSReturnCodes returnStatus = DSGSReturnCodes.DSGSNoError;

			// tally up the total number of samples
			NumSamples = _authenticator.GetTotalSamplesAuthenticated();

			// Walks children in stream order, so the position of a child in _providers is what
			// GetMergedSampleNumber turns into its stream number.
			foreach (var provider in _providers)
			{
				// This query returns DSGSError until a run has finished without being cancelled,
				// because the authenticator's validity flag is set only when the whole run
				// completes.
				returnStatus = _authenticator.GetAuthenticateSamplesResults(provider, 
					out numAuthentic, out numCorrupt, out numCorruptMerged,
					out corruptArray);
				// Stops at the first failing stream; corrupt samples gathered from earlier streams
				// are still returned with the error code.
				if (returnStatus != DSGSReturnCodes.DSGSNoError)
				{
					// error
					break;
				}

				// An empty array means this child reported no corrupt samples or had no Corrupt
				// record.
				if (corruptArray.Length > 0)
				{
					foreach (int sampleNumber in corruptArray)
					{
						// The per-stream original sample numbers are mapped to merged sample
						// numbers. Samples not present after the merge map to -1 and are dropped,
						// and a sample reported by several streams is counted once.
						var merged = GetMergedSampleNumber(provider, sampleNumber);
						if (merged >= 0 && !corruptList.Contains(merged))
						{
							corruptList.Add(merged);
						}
					}
				}
			}

			// Counts distinct merged numbers, so corrupt numbers from different streams stay
			// apart; corrupt stream-1 sample 10 at list position 4 and stream-2 sample 10 at
			// position 4 become merged 8 and 9 with 2 streams.
			NumSamplesCorrupt = corruptList.Count;
			// The authentic count is the requested total minus the union of corrupt samples
			// across all streams.
			NumSamplesAuthentic = NumSamples - NumSamplesCorrupt;
			saCorruptSampleNumbers = corruptList.ToArray();

			return returnStatus;
		}

		int GetMergedSampleNumber(object provider, int sample)
		{
			// Falls back to stream 1 when the object is not one of the children.
			var providerNumber = 1;
			for(var i = 0; i < _providers.Count; i++)
			{
				// Both operands are typed object, so == compares references and a child is matched
				// by identity.
				if (provider == _providers[i])
				{
					// match found
					providerNumber = i + 1;		// we store our SSProviders as 1-index
					break;
				}
			}

			// Returns -1 if the merge failed to initialize or the sample was pruned because its
			// time was missing from another stream.
			return _searchSampleSync.GetMergedSampleNumber(providerNumber, sample);
		}

		protected override void Dispose(bool disposing)
		{
			// Repeated Dispose calls skip the release steps but still pass on to the base class.
			if (!_disposed)
			{
				// The SearchSampleSync holds only managed data, so it is released only on explicit
				// disposal and not from a finalizer path.
				if (disposing && _searchSampleSync != null)
				{
					_searchSampleSync.Dispose();
				}

				_disposed = true;
			}

			base.Dispose(disposing);
		}

		#region MultiStreamAuthenticator

		protected class MultiStreamAuthenticator : IDisposable, IIntegralSampleProviderSampleAuthenticationStatus
		{
			/// <summary>
			/// lockObject guards the sample counters, which the worker thread and the child's
			/// callbacks both update; lockRecords guards the record dictionary.
			/// </summary>
			object lockObject = new object();
			object lockRecords = new object();

			/// <summary>
			/// in charge of checking and storing the most recent authentication results
			/// </summary>
			Dictionary<object, AuthenticationRecord> AuthRecordDictionary = new Dictionary<object, AuthenticationRecord>(0);

			/// <summary>
			/// One child's authentication result. GetAuthenticationStatus fills it when the child
			/// signals completion, and a fresh record starts as Unknown with zero counts.
			/// </summary>
			internal class AuthenticationRecord
			{
				public AuthenticationStatus Status { get; set; }
				public int NumberSamples { get; set; }
				public int NumberSamplesAuthentic { get; set; }
				public int NumberSamplesCorrupt { get; set; }
				public Array CorruptSampleNumbers { get; set; }
				public bool CompleteFlag { get; set; }

				public AuthenticationRecord()
				{
					Status = AuthenticationStatus.Unknown;
					NumberSamples = 0;
					NumberSamplesAuthentic = 0;
					NumberSamplesCorrupt = 0;
					CompleteFlag = false;
				}

				public AuthenticationRecord(AuthenticationStatus status, int numberSamples, int numberSamplesAuthentic,
					int numberSamplesCorrupt, Array corruptSampleNumbers, bool complete)
				{
					Status = status;
					NumberSamples = numberSamples;
					NumberSamplesAuthentic = numberSamplesAuthentic;
					NumberSamplesCorrupt = numberSamplesCorrupt;
					CorruptSampleNumbers = corruptSampleNumbers;
					CompleteFlag = complete;
				}
			}

			/// <summary>
			/// True while AuthenticateHelper runs; AuthenticateCancel spins on this flag to wait
			/// until the worker has left.
			/// </summary>
			public bool AuthenticationRunning { get; private set; }
			/// <summary>
			/// Set only by OnAuthenticateComplete after every child has been processed without a
			/// cancel. Cancelling, starting a run and adding a stream all clear it, and result
			/// queries return DSGSError while it is false.
			/// </summary>
			bool mAuthenticationStateValid = false;

			/// <summary>
			/// The child the worker last started, kept after it finishes so AuthenticateCancel can
			/// also cancel that child.
			/// </summary>
			object m_CurrentProvider = null;

			/// <summary>
			/// Inclusive sample range requested by the caller; each child gets the same start, with
			/// the end clamped to its own last sample.
			/// </summary>
			int m_beginSampleNumber = 0;
			int m_endSampleNumber = 0;
			/// <summary>
			/// Null when the caller's status object does not implement the callback interface;
			/// progress and completion are then not reported.
			/// </summary>
			IIntegralSampleProviderSampleAuthenticationStatus m_statusCallback = null;

			/// <summary>
			/// Requested range length, reported as the total sample count whatever each child
			/// actually holds.
			/// </summary>
			int m_NumSamples = 0;
			int m_NumSamplesAuthentic = 0;
			int m_NumSamplesCorrupt = 0;

			/// <summary>
			/// Running counts for the child now being checked, overwritten by each progress
			/// callback and added to the run totals when that child completes.
			/// </summary>
			int m_NumSamplesThisStream = 0;
			int m_NumSamplesAuthenticThisStream = 0;
			int m_NumSamplesCorruptThisStream = 0;

			/// <summary>
			/// The worker waits on cancel, complete and progress in that order; WaitAny returns the
			/// lowest index that is signalled, so a cancel wins over a completion that arrives at
			/// the same time.
			/// </summary>
			AutoResetEvent m_CancelEvent;
			AutoResetEvent m_CompleteEvent;
			AutoResetEvent m_ProgressEvent;

			public MultiStreamAuthenticator()
			{
				m_CancelEvent = new AutoResetEvent(false);
				m_CompleteEvent = new AutoResetEvent(false);
				m_ProgressEvent = new AutoResetEvent(false);

				// No run is active until the worker sets this flag when it starts.
				AuthenticationRunning = false;
			}

			#region IDisposable Members

			public void Dispose()
			{
				// Closes the three wait handles; the record dictionary is then cleared under its
				// lock.
				if (m_CancelEvent != null)
				{
					m_CancelEvent.Close();
				}
				if (m_CompleteEvent != null)
				{
					m_CompleteEvent.Close();
				}
				if (m_ProgressEvent != null)
				{
					m_ProgressEvent.Close();
				}

				// Clearing under lockRecords keeps this from overlapping a result query that is
				// enumerating the dictionary.
				lock (lockRecords)
				{
					AuthRecordDictionary.Clear();
				}
			}

			#endregion

			public void Initialize(
				int StartingSampleNumber, int EndingSampleNumber,
				object SampleAuthenticationStatus,
				List<object> providers)
			{
				// Any run still in progress is cancelled and waited for before the range and
				// records are replaced, so a worker never reads half-updated state.
				AuthenticateCancel();

				m_beginSampleNumber = StartingSampleNumber;
				m_endSampleNumber = EndingSampleNumber;
				// The range is inclusive: start 0 and end 99 give 100 samples.
				m_NumSamples = m_endSampleNumber - m_beginSampleNumber + 1;

				// initialize the provider status to default
				if (SampleAuthenticationStatus is IIntegralSampleProviderSampleAuthenticationStatus)
				{
					// The status object is accepted even without the callback interface, in which
					// case no progress or completion is reported.
					m_statusCallback = SampleAuthenticationStatus as IIntegralSampleProviderSampleAuthenticationStatus;
				}
				else
				{
					m_statusCallback = null;
				}

				lock (lockRecords)
				{
					// Results from a previous run are dropped before one fresh record per child is
					// added.
					AuthRecordDictionary.Clear();
				}
				foreach (var provider in providers)
				{
					// StreamAdd uses Dictionary.Add, which throws ArgumentException if the same
					// child object appears twice in the list.
					StreamAdd(provider);
				}
			}

			public int GetTotalSamplesAuthenticated()
			{
				// Returns the requested range length, not a count gathered from the children.
				return m_NumSamples;
			}

			public void StreamAdd(object provider)
			{
				// A new record starts as Unknown and incomplete until the worker processes that
				// child.
				AuthenticationRecord record = new AuthenticationRecord();

				lock (lockRecords)
				{
					AuthRecordDictionary.Add(provider, record);
				}

				// invalidate the current record
				mAuthenticationStateValid = false;
			}

			public void StreamRemove(object provider)
			{
				lock (lockRecords)
				{
					// Removing an unknown child does nothing.
					if (AuthRecordDictionary.ContainsKey(provider))
					{
						AuthRecordDictionary.Remove(provider);
					}
				}
			}

			/// <summary>
			/// Overlapping runs are avoided by the caller: AuthenticateSamples calls Initialize,
			/// which cancels and waits for the previous worker, before calling this.
			/// </summary>
			public void Authenticate()
			{
				// make sure that the state is not valid
				mAuthenticationStateValid = false;

				// queue the work item
				ThreadPool.QueueUserWorkItem(new WaitCallback(AuthenticateHelper));
			}

			/// <summary>
			/// Runs on a thread-pool thread and checks children one at a time in dictionary
			/// enumeration order. It starts each child's AuthenticateSamples with this object as
			/// the status sink, then blocks until that child completes or a cancel arrives.
			/// </summary>
			public void AuthenticateHelper(object state)
			{
				bool exit = false;
				AuthenticationRunning = true;

				lock (lockObject)
				{
					// Totals are reset under lockObject because a child's callbacks can update
					// them from another thread.
					m_NumSamplesAuthentic = 0;
					m_NumSamplesCorrupt = 0;
					m_NumSamplesThisStream = 0;
				}
				m_CurrentProvider = null;

				// Starts at -1 and keeps the last wait result across children; the check after
				// each child stops the loop only when that wait returned 0, the cancel index.
				int waitReturn = -1;
				foreach (var pair in AuthRecordDictionary)
				{
					// Polls the cancel event between children without blocking.
					if (m_CancelEvent.WaitOne(0, false))
					{
						// cancel early
						mAuthenticationStateValid = false;
						exit = true;
						break;
					}

					var provider = pair.Key;
					var record = pair.Value;

					m_CurrentProvider = provider;

					// only process a provider if it supports interface authentication
					if (provider is IIntegralSampleProviderSampleAuthentication)
					{
						// Cleared when the child's GetSampleCount throws; such a child is marked
						// NotSupported below instead of being checked.
						bool continueAuth = true;
						// get the total number of samples for the current stream
						try
						{
							// Fills the current-child count, which progress callbacks later
							// overwrite with the count the child reports.
							m_NumSamplesThisStream = (provider as IIntegralSampleProvider2).GetSampleCount();
						}
						catch(Exception)
						{
							continueAuth = false;
						}

						// Per-child counts start at zero so that progress from the previous child
						// is not carried into the next one.
						m_NumSamplesAuthenticThisStream = 0;
						m_NumSamplesCorruptThisStream = 0;


						// init the return value to do nothing
						int bAuthenticationSupported = 0;
						(provider as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesSupported(out bAuthenticationSupported);
						// A child must both implement the interface and report 1 before it is
						// checked.
						if (bAuthenticationSupported == 1)
						{
							if (continueAuth)
							{
								// The count is read again for clamping; a throw here gives 0
								// samples.
								int samples = 0;
								try
								{
									samples = (provider as IIntegralSampleProvider2).GetSampleCount();
								}
								catch (Exception)
								{
									samples = 0;
								}
								int end = m_endSampleNumber;
								// Clamps the inclusive end to the child's last sample: a requested
								// end of 499 on a child with 300 samples becomes 299, and a child
								// with 0 samples gives -1.
								if (end > samples - 1)
								{
									end = samples - 1;
								}

								(provider as IIntegralSampleProviderSampleAuthentication).AuthenticateSamples(
									m_beginSampleNumber, end, this);

								// The order of the handles sets the WaitAny result meanings used
								// below: 0 is cancel, 1 is complete, 2 is progress.
								WaitHandle[] waitHandles = new WaitHandle[3];
								waitHandles[0] = m_CancelEvent;
								waitHandles[1] = m_CompleteEvent;
								waitHandles[2] = m_ProgressEvent;

								bool wait = false;
								while (!wait)
								{
									// Waits in 15-second slices. Progress and timeouts just loop,
									// so the worker stays on this child until it completes or a
									// cancel arrives.
									waitReturn = WaitHandle.WaitAny(waitHandles, 15000);
									// On cancel the inner loop ends, and the check after this
									// child then stops the outer loop too.
									if (waitReturn == 0)
									{
										//cancelled
										mAuthenticationStateValid = false;
										exit = true;
										wait = true;
										break;
									}
									else if (waitReturn == 1)
									{
										// complete
										wait = true;
										// The record passed in is the same object stored in the
										// dictionary, so the child's final results are written
										// straight into the stored entry.
										GetAuthenticationStatus(provider, ref record);
									}
									else
									{
										// WAIT_TIMEOUTED
									}
								}
							}
							else
							{
								// A child whose count could not be read is marked NotSupported and
								// complete without being asked to check samples.
								record.Status = AuthenticationStatus.NotSupported;
								record.CompleteFlag = true;
							}
						}
						else
						{
							// The child implements the interface but reports no support.
							record.Status = AuthenticationStatus.NotSupported;
							record.CompleteFlag = true;
						}
					}
					else
					{
						// The child does not implement the authentication interface at all.
						record.Status = AuthenticationStatus.NotSupported;
						record.CompleteFlag = true;
					}

					// Ends the loop after a cancel seen during this child's wait.
					if (waitReturn == 0)
					{
						exit = true;
						break;
					}
				}

				if (!exit)
				{
					// Completion, and with it result validity and the caller's callback, happens
					// only when every child was processed without a cancel.
					OnAuthenticateComplete();
				}

				// reset all events
				m_CancelEvent.Reset();
				// The events are reset so that a leftover signal from this run cannot end the next
				// run's first wait.
				m_CompleteEvent.Reset();
				m_ProgressEvent.Reset();
				// Cleared last so that AuthenticateCancel, which spins on this flag, resumes only
				// after the events have been reset.
				AuthenticationRunning = false;
			}

			/// <summary>
			/// Signals the worker, then blocks, checking every millisecond, until the worker has
			/// exited; with no run active the wait ends at once.
			/// </summary>
			public void AuthenticateCancel()
			{
				mAuthenticationStateValid = false;

				// An AutoResetEvent stays signalled until a wait consumes it, so the worker sees
				// the cancel either in its between-children poll or in its WaitAny.
				m_CancelEvent.Set();

				// The spin relies on AuthenticationRunning, which the worker clears as its last
				// step.
				while (AuthenticationRunning)
				{
					Thread.Sleep(1);
				}

				// m_CurrentProvider is the last provider the worker handled, even if it has
				// already finished. Providers without the authentication interface are skipped.
				if (m_CurrentProvider is IIntegralSampleProviderSampleAuthentication)
				{
					(m_CurrentProvider as IIntegralSampleProviderSampleAuthentication).CancelAuthenticateSamples();
				}

				// reset events in case we use them again
				m_CancelEvent.Reset();
				// The events are reset again because the cancel signal may still be set if no
				// worker consumed it.
				m_CompleteEvent.Reset();
				m_ProgressEvent.Reset();

				lock (lockObject)
				{
					// Counters are cleared under lockObject to match the worker and callback
					// updates.
					AuthenticationRunning = false;
					m_NumSamplesAuthentic = 0;
					m_NumSamplesCorrupt = 0;
					m_NumSamplesThisStream = 0;
					m_NumSamplesAuthenticThisStream = 0;
					m_NumSamplesCorruptThisStream = 0;
				}
			}

			/// <summary>
			/// Applies the same test the worker uses: the interface must be implemented and the
			/// child must report 1.
			/// </summary>
			public bool IsAuthenticationSupported(object provider)
			{
				bool result = false;

				if (provider is IIntegralSampleProviderSampleAuthentication)
				{
					// init the return value to do nothing
					int bAuthenticationSupported = 0;
					(provider as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesSupported(out bAuthenticationSupported);
					if (bAuthenticationSupported == 1)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}

				return result;
			}

			/// <summary>
			/// Finds one child's record by reference. If results are not valid or the child has no
			/// record, it returns DSGSError with NumSamples set to the requested range length and
			/// no corrupt samples.
			/// </summary>
			public DSGSReturnCodes GetAuthenticateSamplesResults(object provider, out int NumSamples, out int NumSamplesAuthentic,
				out int NumSamplesCorrupt, out Array saCorruptSampleNumbers)
			{
				DSGSReturnCodes returnCodes = DSGSReturnCodes.DSGSError;
				int numSamples = m_NumSamples;
				List<int> corruptList = new List<int>();

				if (mAuthenticationStateValid)
				{
					lock (lockRecords)
					{
						foreach (var pair in AuthRecordDictionary)
						{
							if (provider == pair.Key)
							{
								var record = pair.Value;
								// For a NotSupported or Unknown record, NumberSamples stays 0, so
								// the authentic count also comes out 0.
								numSamples = record.NumberSamples;
								// Only records marked Corrupt add sample numbers; Authentic and
								// NotSupported records add none.
								if (record.Status == AuthenticationStatus.Corrupt)
								{
									foreach (int sampleNumber in record.CorruptSampleNumbers)
									{
										// Repeated numbers in the child's array are counted once.
										if (!corruptList.Contains(sampleNumber))
										{
											corruptList.Add(sampleNumber);
										}
									}
								}
								// Success requires both a valid state and a record for this child.
								returnCodes = DSGSReturnCodes.DSGSNoError;
							}
						}
					}
				}

				NumSamples = numSamples;
				NumSamplesCorrupt = corruptList.Count;
				// The authentic count is derived rather than read: 300 samples with 4 distinct
				// corrupt numbers give 296.
				NumSamplesAuthentic = NumSamples - NumSamplesCorrupt;
				saCorruptSampleNumbers = corruptList.ToArray();
				return returnCodes;
			}

			/// <summary>
			/// Joins corrupt numbers from every record without mapping them to merged numbering, so
			/// the same child sample number reported by two streams counts once.
			/// </summary>
			public DSGSReturnCodes GetAuthenticateSamplesResults(out int NumSamples, out int NumSamplesAuthentic,
				out int NumSamplesCorrupt, out Array saCorruptSampleNumbers)
			{
				DSGSReturnCodes returnCodes = DSGSReturnCodes.DSGSError;
				int numSamples = m_NumSamples;
				List<int> corruptList = new List<int>();

				if (mAuthenticationStateValid)
				{
					lock (lockRecords)
					{
						foreach (var pair in AuthRecordDictionary)
						{
							var record = pair.Value;
							if (record.Status == AuthenticationStatus.Corrupt)
							{
								foreach (int sampleNumber in record.CorruptSampleNumbers)
								{
									if (!corruptList.Contains(sampleNumber))
									{
										corruptList.Add(sampleNumber);
									}
								}
							}
						}
						// Succeeds whenever results are valid, even if the dictionary holds no
						// records.
						returnCodes = DSGSReturnCodes.DSGSNoError;
					}
				}

				NumSamples = numSamples;
				NumSamplesCorrupt = corruptList.Count;
				NumSamplesAuthentic = NumSamples - NumSamplesCorrupt;
				saCorruptSampleNumbers = corruptList.ToArray();
				return returnCodes;
			}

			/// <summary>
			/// Copies a finished child's own results into its record and sets the status from them:
			/// Corrupt if any sample is corrupt, Authentic if none, Unknown if the query failed,
			/// and NotSupported without support.
			/// </summary>
			private void GetAuthenticationStatus(object provider, ref AuthenticationRecord record)
			{
				DSGSReturnCodes returnCodes = DSGSReturnCodes.DSGSError;

				int NumSamples = 0;
				int NumSamplesAuthentic = 0;
				int NumSamplesCorrupt = 0;

				if (provider is IIntegralSampleProviderSampleAuthentication)
				{
					Array corruptArray;

					int bSampleAuthenticationSupported = 0;
					returnCodes = (provider as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesSupported(out bSampleAuthenticationSupported);
					if (bSampleAuthenticationSupported == 1)
					{
						returnCodes = (provider as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesResults(
							out NumSamples, out NumSamplesAuthentic, out NumSamplesCorrupt, out corruptArray);

						if (returnCodes == DSGSReturnCodes.DSGSNoError)
						{
							// Any corrupt sample at all marks the whole stream Corrupt.
							if (NumSamplesCorrupt > 0)
							{
								record.Status = AuthenticationStatus.Corrupt;
							}
							else
							{
								record.Status = AuthenticationStatus.Authentic;
							}

							record.NumberSamples = NumSamples;
							record.NumberSamplesAuthentic = NumSamplesAuthentic;
							record.NumberSamplesCorrupt = NumSamplesCorrupt;
							record.CorruptSampleNumbers = corruptArray;
							// The authentic count is recomputed as total minus corrupt, replacing
							// the value the child reported.
							record.NumberSamplesAuthentic = record.NumberSamples - record.NumberSamplesCorrupt;
						}
						else
						{
							// On a failed results query the counts from earlier are left as they
							// were.
							record.Status = AuthenticationStatus.Unknown;
						}
					}
					else
					{
						record.Status = AuthenticationStatus.NotSupported;
					}
				}
				else
				{
					record.Status = AuthenticationStatus.NotSupported;
				}
			}

			/// <summary>
			/// implements the irsp authenticate called once everything has been authenticated
			/// </summary>
			private void OnAuthenticateComplete()
			{
				// Set before the callback, so a caller that queries results from within the
				// completion callback already sees valid data.
				mAuthenticationStateValid = true;

				// call the callback to let it know that we are 100% complete
				if (m_statusCallback != null)
				{
					m_statusCallback.IntegralSampleProviderSampleAuthenticationComplete();
				}
			}

			/// <summary>
			/// Combines the totals from children already finished with the current child's running
			/// counts, then divides by the number of records, using integer division. For example,
			/// 3 streams with 600 authentic so far report 200.
			/// </summary>
			private void OnAuthenticateProgress()
			{
				int numsamples;
				int numcompleted;
				int numauthentic;
				int numcorrupt;
				int streams;

				if (m_statusCallback != null)
				{
					lock (lockRecords)
					{
						// The record count is read under its own lock before the counter lock is
						// taken, so the two locks are never held together.
						streams = AuthRecordDictionary.Count;
					}

					lock (lockObject)
					{
						numsamples = m_NumSamples;
						numauthentic = m_NumSamplesAuthentic + m_NumSamplesAuthenticThisStream;
						numcorrupt = m_NumSamplesCorrupt + m_NumSamplesCorruptThisStream;

						// do a weighted sample count
						// this isn't entirly accurate but it is close enough
						numauthentic = numauthentic / streams;
						// Integer division drops any remainder; 3 streams with 5 corrupt report 1.
						numcorrupt = numcorrupt / streams;
					}

					// The callback runs outside both locks, on whatever thread the child used to
					// report progress.
					m_statusCallback.IntegralSampleProviderSampleAuthenticationProgress(numsamples, numauthentic, numcorrupt);
				}
			}

			#region IIntegralSampleProviderSampleAuthenticationStatus Members

			/// <summary>
			/// Each report replaces the current child's counts instead of adding to them, so it is
			/// read as that child's running total.
			/// </summary>
			public void IntegralSampleProviderSampleAuthenticationProgress(
				int NumSamples,
				int NumSamplesAuthentic,
				int NumSamplesCorrupt)
			{
				// this call is from a source outside of our class and referenced via its interface
				// we can be sure that this process we are handling data from is being run on a provider 
				// that supports the interface
				// store the values and raise the progress
				lock(lockObject)
				{
					m_NumSamplesAuthenticThisStream = NumSamplesAuthentic;
					m_NumSamplesCorruptThisStream = NumSamplesCorrupt;
					m_NumSamplesThisStream = NumSamples;
				}

				// raise the progress
				OnAuthenticateProgress();

				// set the event for the wait handle
				m_ProgressEvent.Set();
			}

			/// <summary>
			/// Adds the current child's last reported counts to the run totals, then wakes the
			/// worker through the complete event; counts the child never reported through progress
			/// are not included.
			/// </summary>
			public void IntegralSampleProviderSampleAuthenticationComplete()
			{
				lock (lockObject)
				{
					// Updated under the same lock that OnAuthenticateProgress reads from.
					m_NumSamplesAuthentic += m_NumSamplesAuthenticThisStream;
					m_NumSamplesCorrupt += m_NumSamplesCorruptThisStream;
				}

				// signal the wait handle as completed
				m_CompleteEvent.Set();
			}

			#endregion

			/// <summary>
			/// Returns 0 for children that lack authentication support or whose GetSampleCount
			/// throws, so they add no samples to a total.
			/// </summary>
			private int GetProviderSampleCount(object provider)
			{
				// get the total number of samples for the current stream
				int samples = 0;

				// do not count samples for providers that do not support authentication
				if (provider is IIntegralSampleProviderSampleAuthentication)
				{
					// init the return value to do nothing
					int bAuthenticationSupported = 0;
					(provider as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesSupported(out bAuthenticationSupported);
					if (bAuthenticationSupported == 1)
					{
						try
						{
							samples = (provider as IIntegralSampleProvider2).GetSampleCount();
						}
						catch (Exception)
						{
							samples = 0;
						}
					}
				}

				return samples;
			}
		}
		#endregion
		#endregion

		#region SearchSampleProvider

		protected enum SampleFrameType
		{
			/// <summary>
			/// Values follow declaration order, I = 0, P = 1 and B = 2, which matches the low two
			/// bits taken from a sample flag; a value of 3 gives an enum value with none of these
			/// names, so it is not treated as I.
			/// </summary>
			I,
			P,
			B
		}

		protected class SearchSampleDetail
		{
			/// <summary>
			/// One entry per stream sample: a FILETIME timestamp, the child's raw flag, the frame
			/// type decoded from it, and the sample's position in the child's full list.
			/// </summary>
			public long SampleTime { get; private set; }
			public int SampleFlag { get; private set; }
			public SampleFrameType SampleFrameType { get; private set; }
			/// <summary>
			/// Position in the child's full sample list; pruning changes list positions, so this is
			/// the number passed back to the child when a sample is read.
			/// </summary>
			public int OriginalIndex { get; private set; }
			public int ProviderIndex { get; private set; }
			/// <summary>
			/// The 1-based stream number, one more than ProviderIndex.
			/// </summary>
			public int StreamNumber { get; private set; }

			/// <summary>
			/// Tolerance used by Equals when matching samples across streams.
			/// </summary>
			private readonly int _sampleThresholdMs = 30;

			public SearchSampleDetail(long sampleTime, int sampleFlag, int originalIndex, int providerIndex)
			{
				SampleTime = sampleTime;
				SampleFlag = sampleFlag;
				// Masking with 3 keeps the two lowest bits; flag 5 (binary 101) gives 1, which is
				// P.
				SampleFrameType = (SampleFrameType) (sampleFlag & 3);
				OriginalIndex = originalIndex;
				ProviderIndex = providerIndex;
				StreamNumber = providerIndex + 1;
			}

			public void ModifySampleTime(TimeSpan increment)
			{
				var sampleTime = SampleTime;
				// Converts the FILETIME to a DateTime, adds the span and converts back, so the
				// stored value stays in 100-nanosecond ticks.
				SampleTime = DateTime.FromFileTimeUtc(sampleTime)
					.Add(increment)
					.ToFileTimeUtc();
			}

			public override int GetHashCode()
			{
				// The hash depends only on SampleTime, so samples from different streams with
				// identical times hash alike, which lets HashSet and Distinct match them.
				return SampleTime.GetHashCode();
			}

			/// <summary>
			/// Two details match when their times are identical or no more than 30 ms apart;
			/// 10,000,000 and 10,250,000 ticks differ by 25 ms and compare equal. Stream, flag and
			/// index are ignored.
			/// </summary>
			public override bool Equals(object obj)
			{
				var func = obj as SearchSampleDetail;
				if (func == null) return false;
				var difference = (DateTime.FromFileTimeUtc(SampleTime).Subtract(DateTime.FromFileTimeUtc(func.SampleTime)))
					.TotalMilliseconds;
				return (SampleTime == func.SampleTime) || Math.Abs(difference) <= _sampleThresholdMs;
			}
		}

		protected class SearchSampleProvider : IDisposable
		{
			/// <summary>
			/// The child's full list. SampleDetails starts as a copy sharing the same entries and
			/// is the list that the merge prunes, while this list keeps every entry.
			/// </summary>
			public List<SearchSampleDetail> OriginalSampleDetails { get; private set; }
			public List<SearchSampleDetail> SampleDetails { get; set; }
			public int OriginalSampleCount { get; private set; }
			/// <summary>
			/// Entry count after the merge, set by ParseSampleData and used in the merge summary.
			/// </summary>
			public int MergedSampleCount { get; set; }
			public int StreamNumber { get; private set; }

			public IIntegralSampleProvider2 Provider { get; private set; }
			/// <summary>
			/// Last non-empty media info seen for this stream; ParseSampleMediaInfoArray fills
			/// empty results from here and updates it from non-empty ones.
			/// </summary>
			public Array LastKnownMediaTypes;
			public Array LastKnownMediaFormatBlocks;
			public Array LastKnownSampleExtraData;
			private bool _disposed;
			/// <summary>
			/// 256 KiB, that is 262,144 bytes, for the temporary buffer used to read sample 0.
			/// </summary>
			private int _defaultBufferSize = 1024*256;

			public SearchSampleProvider(IIntegralSampleProvider2 provider, int streamNumber)
			{
				StreamNumber = streamNumber;
				Provider = provider;
			}

			/// <summary>
			/// Returns false if the child's setup fails or if building the details leaves no
			/// samples; on setup failure SampleDetails remains unset.
			/// </summary>
			public bool PopulateSampleDetails()
			{
				// calls out to the Provider to pull appropriate details
				// uses a default sample buffer size so we're not using a preferred size
				Array sampleTimes = null;
				Array sampleFlags = null;
				var timeMark = DateTime.Now;
				var start = timeMark;
				// Setup reads sample 0 before asking for details; a failure there is passed back
				// as the result.
				var result = InitializeSampleDetails(out sampleTimes, out sampleFlags);
				Trace.WriteLine(string.Format("\tPopulateSampleDetails(): get sample details from provider took {0} ms", DateTime.Now.Subtract(timeMark).TotalMilliseconds));
				
				timeMark = DateTime.Now;
				// On failure both lists are left as they were and false is returned.
				if (result != DSGSReturnCodes.DSGSNoError)
				{
					return false;
				}

				timeMark = DateTime.Now;
				OriginalSampleDetails = CreateSampleDetails(sampleTimes, sampleFlags);
				// ToList gives SampleDetails its own list, so removing entries from it leaves
				// OriginalSampleDetails whole.
				SampleDetails = OriginalSampleDetails.ToList();
				Trace.WriteLine(string.Format("\tPopulateSampleDetails(): create list took {0} ms", DateTime.Now.Subtract(timeMark).TotalMilliseconds));

				Trace.WriteLine(string.Format("\tPopulateSampleDetails(): Overall took {0} ms", DateTime.Now.Subtract(start).TotalMilliseconds));
				// An empty detail list is treated as failure, just like an error code.
				return SampleDetails.Count > 0;
			}

			/// <summary>
			/// Prepares the child by reading media info for sample 0 and then sample 0 itself into
			/// a temporary buffer, and only then asks for the full time and flag arrays; a failed
			/// read returns its code at once.
			/// </summary>
			private DSGSReturnCodes InitializeSampleDetails(out Array sampleTimes, out Array sampleFlags)
			{
				sampleTimes = sampleFlags = null;
				// Taken from the child's own count, not from the length of the detail arrays; the
				// merge summary uses it as the pre-merge total.
				OriginalSampleCount = this.Provider.GetSampleCount();

				// initialize the provider for usage by pulling a single sample
				Array mediaTypes = null;
				Array mediaFormatBlocks = null;
				Array sampleExtraData = null;
				// Media info for sample 0 fills the last-known cache that later empty results fall
				// back on.
				this.Provider.GetSampleMediaInfo(0, out mediaTypes, out mediaFormatBlocks, out sampleExtraData);
				LastKnownMediaTypes = mediaTypes;
				LastKnownMediaFormatBlocks = mediaFormatBlocks;
				LastKnownSampleExtraData = sampleExtraData;

				var sample = new SampleProviderSample(_defaultBufferSize);
				// The temporary buffer is disposed as soon as the single read is done.
				using (sample)
				{
					var sampleResult = sample.GetSample(Provider, 0, 0L, 0);
					if (sampleResult != DSGSReturnCodes.DSGSNoError)
					{
						Trace.WriteLine("\tInitializeSampleDetails failed!");
						return sampleResult;
					}
				}
				// The times and flags returned here are what CreateSampleDetails turns into
				// entries.
				return Provider.GetSampleDetails(out sampleTimes, out sampleFlags);
			}

			private List<SearchSampleDetail> CreateSampleDetails(Array sampleTimes, Array sampleFlags)
			{
				// The arrays must really be long[] and int[]; any other element type throws
				// InvalidCastException, which reaches Initialize's catch inside Parallel.ForEach's
				// AggregateException.
				var times = (long[])sampleTimes;
				var flags = (int[])sampleFlags;
				var list = new List<SearchSampleDetail>();
				for (int i = 0; i < times.Length; i++)
				{
					// The position i becomes OriginalIndex, and StreamNumber - 1 is the 0-based
					// stream index.
					list.Add(new SearchSampleDetail(times[i], flags[i], i, StreamNumber - 1));
				}
				return list;
			}

			/// <summary>
			/// The finalizer only marks the wrapper disposed; managed lists are dropped only on
			/// explicit disposal.
			/// </summary>
			~SearchSampleProvider()
			{
				Dispose(false);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			private void Dispose(bool disposing)
			{
				if (_disposed)
				{
					return;
				}

				// Dropping both lists makes later detail lookups on this wrapper fail.
				if (disposing)
				{
					// free managed resources
					this.SampleDetails = null;
					this.OriginalSampleDetails = null;
				}

				_disposed = true;
			}
		}

		#endregion
		#region SearchSampleSync
		protected class SearchSampleSync : IDisposable
		{
			private readonly List<SearchSampleProvider> _searchProviders;
			private readonly int _totalStreams;
			private readonly object _initLock = new object();
			/// <summary>
			/// The per-stream count after the merge, taken from the first stream, which validation
			/// requires every stream to share.
			/// </summary>
			private int _samplesPerStream;
			/// <summary>
			/// Once set it is never cleared, so every later CheckInit returns false.
			/// </summary>
			private bool _failedInit;
			private bool _initialized;
			private bool _lastDirectionForward = true;
			private bool _consecutiveForwardState = true;
			private bool _isSkipState;
			private int _lastKeySampleNumber;
			private SearchSampleDetail _lastKeySample;
			private bool _disposed;

			/// <summary>
			/// The array order sets the stream order: element 0 is stream 1.
			/// </summary>
			public SearchSampleSync(params SearchSampleProvider[] sampleProviders)
			{
				_searchProviders = new List<SearchSampleProvider>(sampleProviders);
				_totalStreams = sampleProviders.Length;
			}

			/// <summary>
			/// Runs the whole pipeline: fill every child's details in parallel, merge them by
			/// timestamp, then check that all streams start, end and count alike. An exception
			/// leaves both flags false, so the next query retries the whole initialization.
			/// </summary>
			private void Initialize()
			{
				// Already finished or permanently failed; either way there is nothing to do.
				if (_initialized || _failedInit)
					return;
				// prevent multiple races from initializing simultaneously
				lock (_initLock)
				{
					try
					{
						Trace.WriteLine("Initializing SearchSampleSync...");

						Trace.WriteLine("Pulling data from child providers...");
						// A populate failure sets _failedInit, which CheckInit tests first, so
						// later queries fail even though the remaining steps still run.
						if (InitializeProviders(_searchProviders) == false)
						{
							Trace.WriteLine("********************Unable to retrieve sample details");
							_failedInit = true;
						}

						Trace.WriteLine("Checking for basic inconsistencies with returned provider data...");
						// This first check's result is only logged; the merge below runs either
						// way.
						ValidateProviders(_searchProviders);

						Trace.WriteLine("Merging provider data...");
						int duplicates = 0;
						List<SearchSampleDetail> discarded = null;
						// The discarded samples and duplicate count are only produced for
						// diagnostics and are not stored.
						ParseSampleData(_searchProviders, out discarded, out duplicates);

						Trace.WriteLine("Validating provider data after merge...");
						// After the merge all streams must match exactly; otherwise initialization
						// is marked as failed for good.
						if (!ValidateProviders(_searchProviders))
						{
							Trace.WriteLine("********************Provider data does not match!");
							_failedInit = true;
							return;
						}

						Trace.WriteLine("Provider data merged successfully!");

						// Safe to take from the first stream because validation just required
						// every stream to have the same count.
						_samplesPerStream = _searchProviders.First().SampleDetails.Count;
						var totalSamples = _searchProviders.Sum(p => p.MergedSampleCount);
						var preMerge = _searchProviders.Sum(p => p.OriginalSampleCount);
						var discardedSamples = preMerge - totalSamples;
						// 3 streams with 1000 samples each give 3000 before the merge; 2970 after
						// it means 30 discarded, 1%.
						var discardedPercentage = Math.Round((double)(discardedSamples * 100) / (double)preMerge, 3);
						Trace.WriteLine("\r\nProvider Merge Summary:");
						Trace.WriteLine(string.Format("\tTotal Pre-Merge:\t{0}", preMerge));
						Trace.WriteLine(string.Format("\tTotal Post-Merge:\t{0}", totalSamples));
						Trace.WriteLine(string.Format("\tTotal Discarded:\t{0} ({1}%)", discardedSamples, discardedPercentage));
						// Set only after a successful merge and validation, so CheckInit treats
						// partial work as not initialized.
						_initialized = true;
					}
					catch (Exception e)
					{
						Trace.WriteLine("Exception during SearchSampleSync Initialization: " + e);
						_initialized = false;
					}
				}
			}

			/// <summary>
			/// Aligns streams by timestamp: first removes entries within each stream that are equal
			/// under the 30 ms rule, then intersects all streams starting from the shortest, then
			/// removes from every stream each entry not found in the intersection.
			/// </summary>
			private void ParseSampleData(List<SearchSampleProvider> providers, out List<SearchSampleDetail> discarded, out int duplicates)
			{
				try
				{
					int duplicatesFound = 0;
					var discardedSamples = new List<SearchSampleDetail>();
					var start = DateTime.Now;
					var ogStart = start;
					// Starting from the shortest stream keeps the first set of candidates as small
					// as possible.
					int smallestLen = providers.Min(p => p.SampleDetails.Count);

					// When several streams share the shortest length, First picks the
					// lowest-numbered one.
					var targetProvider = providers.First(p => p.SampleDetails.Count == smallestLen);

					var common = targetProvider.SampleDetails;
					// Select is deferred, so it runs at the Aggregate below, after the distinct
					// pass has replaced each stream's list.
					var others = providers.Where(p => p.StreamNumber != targetProvider.StreamNumber)
						.Select(p => p.SampleDetails);
					Trace.WriteLine(string.Format("\tParseSampleData(): setup took {0} ms", DateTime.Now.Subtract(start).TotalMilliseconds));

					start = DateTime.Now;
					// first ensure all lists are distinct
					// we may or may not have anything to do in this phase
					providers.ForEach(provider =>
					{
						// Distinct keeps the first of any entries it treats as equal, in list
						// order, and the removed count goes into duplicatesFound.
						var distinctList = provider.SampleDetails.Distinct().ToList();
						duplicatesFound += provider.SampleDetails.Count - distinctList.Count;
						provider.SampleDetails = distinctList;
					});
					Trace.WriteLine(string.Format("\tParseSampleData(): distinct took {0} ms", DateTime.Now.Subtract(start).TotalMilliseconds));

					start = DateTime.Now;
					// IntersectWith keeps only the set entries that also appear in the other
					// stream; with exact times {0, 33, 66} ms and {0, 66, 100} ms the result is
					// {0, 66}.
					var commonData = others.Aggregate(new HashSet<SearchSampleDetail>(common),
						(t, o) =>
						{
							t.IntersectWith(o);
							return t;
						});
					Trace.WriteLine(string.Format("\tParseSampleData(): aggregation/intersect took {0} ms", DateTime.Now.Subtract(start).TotalMilliseconds));

					start = DateTime.Now;
					providers.ForEach(provider =>
					{
						// Discarded entries are collected only under a debugger, for diagnostics.
						if (Debugger.IsAttached)
						{
							var discards = provider.SampleDetails.ToList();
							discards.RemoveAll(details => commonData.Contains(details));
							discardedSamples.AddRange(discards);
						}
						// Each stream keeps an entry when the intersection holds an equal one, so
						// every stream is pruned to the shared times.
						provider.SampleDetails.RemoveAll(details => !commonData.Contains(details));
						// Stores the kept count per stream for the merge summary.
						provider.MergedSampleCount = provider.SampleDetails.Count;
					});
					Trace.WriteLine(string.Format("\tParseSampleData(): pruning took {0} ms", DateTime.Now.Subtract(start).TotalMilliseconds));
					Trace.WriteLine(string.Format("\tParseSampleData(): Overall took {0} ms", DateTime.Now.Subtract(ogStart).TotalMilliseconds));

					duplicates = duplicatesFound;
					discarded = discardedSamples;
				}
				catch (Exception e)
				{
					// Errors are logged and not rethrown; the validation after the merge decides
					// whether the data can be used.
					duplicates = 0;
					discarded = new List<SearchSampleDetail>();
					Trace.WriteLine(e);
				}
			}

			private bool InitializeProviders(List<SearchSampleProvider> providers)
			{
				// One result slot per stream, written by stream index so the order in which
				// threads finish does not matter.
				var results = new bool[providers.Count];
				// Children are queried at the same time, one task per stream.
				Parallel.ForEach(providers, provider =>
				{
					// we want to make sure that we store the results in provider index order
					var index = provider.StreamNumber - 1;
					results[index] = provider.PopulateSampleDetails();
				});
				// Every stream must load for initialization to go on.
				return results.All(result => result);
			}

			/// <summary>
			/// Needs exact equality of first times, last times and lengths. An empty or unset list
			/// makes First or Last throw, and Initialize's catch turns that into a failed attempt.
			/// </summary>
			private bool ValidateProviders(List<SearchSampleProvider> providers)
			{
				var valid = true;
				var firstProvider = providers.First();
				
				if (providers.Any(p => p.SampleDetails.First().SampleTime != firstProvider.SampleDetails.First().SampleTime))
				{
					Trace.WriteLine("\tSearchSampleSync.ValidateProviders: provider start times do not match");
					valid = false;
				}

				if (providers.Any(p => p.SampleDetails.Last().SampleTime != firstProvider.SampleDetails.Last().SampleTime))
				{
					Trace.WriteLine("\tSearchSampleSync.ValidateProviders: provider end times do not match");
					valid = false;
				}

				if (providers.Any(p => p.SampleDetails.Count != firstProvider.SampleDetails.Count))
				{
					Trace.WriteLine("\tSearchSampleSync.ValidateProviders: provider lengths do not match");
					valid = false;
				}
				return valid;
			}

			public int GetMergedSampleCount()
			{
				// With 3 streams of 100 samples each the merged count is 300; before
				// initialization succeeds it is 0.
				return !CheckInit() ? 0 : _totalStreams*_samplesPerStream;
			}

			/// <summary>
			/// Builds arrays in merged order; with 2 streams, entries 0, 1, 2 and 3 are stream 1
			/// sample 0, stream 2 sample 0, stream 1 sample 1 and stream 2 sample 1.
			/// </summary>
			public DSGSReturnCodes GetMergedSampleDetails(out Array sampleTimes, out Array sampleRecordFlags)
			{
				sampleTimes = sampleRecordFlags = null;
				try
				{
					if (!CheckInit())
						return DSGSReturnCodes.DSGSError;

					var mergedSampleTimes = new long[GetMergedSampleCount()];
					var mergedSampleRecordFlags = new int[GetMergedSampleCount()];

					for (var provider = 0; provider < _totalStreams; provider++)
					{
						for (var internalStreamSampleIndex = 0; internalStreamSampleIndex < _samplesPerStream; internalStreamSampleIndex++)
						{
							// calculate the 'true' merged index
							var mergedIndex = GetMergedSampleIndex(provider, internalStreamSampleIndex);

							// Each slot is filled from a stream's merged list at the position
							// derived from the merged index.
							mergedSampleTimes[mergedIndex] = GetSampleDetails(provider)[internalStreamSampleIndex].SampleTime;
							mergedSampleRecordFlags[mergedIndex] = GetSampleDetails(provider)[internalStreamSampleIndex].SampleFlag;
						}
					}

					sampleTimes = mergedSampleTimes;
					sampleRecordFlags = mergedSampleRecordFlags;
					return DSGSReturnCodes.DSGSNoError;
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
					return DSGSReturnCodes.DSGSError;
				}
			}

			/// <summary>
			/// Splits the merged number into a stream and a position, then reads that sample from
			/// the child using its OriginalIndex; with 3 streams, merged 7 is stream index 1 at
			/// position 2.
			/// </summary>
			public DSGSReturnCodes GetMergedSample(int mergedSampleNumber,
				int pBuffer, int bufferSize, out int bytesWritten, out int extraDataOffset,
				out int mediaTypeChanged, ref long sampleTime)
			{
				bytesWritten = extraDataOffset = mediaTypeChanged = 0;
				if (!CheckInit())
					return DSGSReturnCodes.DSGSError;

				var indices = GetStreamAndSampleIndex(mergedSampleNumber);
				var provider = indices[0];
				var sampleIndex = indices[1];

				var sampleNumber = GetSampleDetails(provider)[sampleIndex].OriginalIndex;
				// Unlike the single-stream GetSample, there is no I-frame swap here and the sample
				// time is not replaced.
				return GetProvider(provider).Provider.GetSample(sampleNumber, pBuffer,
					bufferSize, out bytesWritten, out extraDataOffset, out mediaTypeChanged, ref sampleTime);
			}

			/// <summary>
			/// Reads the child's media info for the sample behind a merged number, with empty
			/// results filled from the stream's cache.
			/// </summary>
			public DSGSReturnCodes GetMergedSampleMediaInfo(int mergedSampleNumber, out Array mediaTypes, out Array mediaFormatBlocks,
				out Array sampleExtraData)
			{
				Array mta = null;
				sampleExtraData = null;
				mediaTypes = mediaFormatBlocks = mta;

				if (!CheckInit())
					return DSGSReturnCodes.DSGSError;
				try
				{
					var indices = GetStreamAndSampleIndex(mergedSampleNumber);
					var provider = indices[0];
					var sampleIndex = indices[1];

					var sampleNumber = GetSampleDetails(provider)[sampleIndex].OriginalIndex;
					var returnCodes = GetProvider(provider).Provider.GetSampleMediaInfo(sampleNumber, out mediaTypes, out mediaFormatBlocks, out sampleExtraData);
					// Empty result arrays are filled from the stream's last-known media info, and
					// non-empty ones update that cache.
					ParseSampleMediaInfoCall(GetProvider(provider), ref mediaTypes, ref mediaFormatBlocks, ref sampleExtraData);

					return returnCodes;
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
					return DSGSReturnCodes.DSGSError;
				}
			}

			public int[] GetMergedIFrameSampleGroup(int mergedSampleNumber)
			{
				if (!CheckInit())
					return new int[0];

				// Searches backward, and the search includes the starting sample.
				var iframe = GetNearestMergedIFrameSampleNumber(mergedSampleNumber, false);

				if (iframe == -1)
					return new int[0];

				var sampleList = new List<int>();
				var indices = GetStreamAndSampleIndex(iframe);
				var provider = indices[0];
				var sampleIndex = indices[1];
				var mergedSampleIndex = iframe;

				while (mergedSampleIndex <= mergedSampleNumber)
				{
					sampleList.Add(mergedSampleIndex);
					// Steps to the same stream's next sample, which is totalStreams merged numbers
					// further on.
					mergedSampleIndex = GetMergedSampleIndex(provider, ++sampleIndex);
				}
				return sampleList.ToArray();
			}

			/// <summary>
			/// Searches within the stream that the merged number belongs to and turns the stream
			/// position found back into a merged number.
			/// </summary>
			public int GetNearestMergedIFrameSampleNumber(int mergedSampleNumber, bool forward = true)
			{
				if (!CheckInit())
					return -1;

				int streamId;
				int sampleIndex;
				var indices = GetStreamAndSampleIndex(mergedSampleNumber);
				streamId = indices[0];
				sampleIndex = indices[1];

				var iframe = GetNearestIFrameSampleNumberInternal(streamId, sampleIndex, forward);

				if (iframe == -1)
					return iframe;

				return GetMergedSampleIndex(streamId, iframe);
			}

			/// <summary>
			/// Returns the 1-based stream number and the child's own sample index for a merged
			/// number; with 2 streams, merged 5 gives stream 2 and the OriginalIndex at position 2.
			/// </summary>
			public int[] GetOriginalStreamAndSampleNumber(int mergedSampleNumber)
			{
				int streamId;
				int sampleIndex;
				var indices = GetStreamAndSampleIndex(mergedSampleNumber);
				streamId = indices[0];
				sampleIndex = indices[1];

				var sample = GetSampleDetails(streamId)[sampleIndex];
				return new[] {sample.StreamNumber, sample.OriginalIndex};
			}

			public int GetMergedSampleNumber(int streamNumber, int originalSampleNumber)
			{
				// The stream number is 1-based and turned into a 0-based index here. The original
				// sample number is looked up in the stream's merged list; -1 means the sample is
				// not part of the merged data.
				if (!CheckInit())
					return -1;
				// A linear search; with 2 streams, child sample 40 of stream 2 found at list
				// position 38 gives merged 2 * 38 + 1 = 77.
				var sampleIndex = GetSampleDetails(streamNumber - 1).FindIndex(d => d.OriginalIndex == originalSampleNumber);
				return sampleIndex < 0 ? -1 : GetMergedSampleIndex(streamNumber - 1, sampleIndex);
			}

			public int GetSampleCount(int streamNumber)
			{
				// Takes a 1-based stream number.
				return !CheckInit() ? 0 : GetSampleDetails(streamNumber - 1).Count;
			}

			/// <summary>
			/// Copies one stream's merged times and flags into new arrays; the stream number is
			/// 1-based.
			/// </summary>
			public DSGSReturnCodes GetSampleDetails(int streamNumber, out Array sampleTimes, out Array sampleRecordFlags)
			{
				sampleTimes = sampleRecordFlags = null;
				try
				{
					if (!CheckInit())
						return DSGSReturnCodes.DSGSError;

					var sampleDetails = GetSampleDetails(streamNumber - 1);
					var sampleCount = sampleDetails.Count;

					var times = new long[sampleCount];
					var flags = new int[sampleCount];

					for (int i = 0; i < sampleCount; i++)
					{
						times[i] = sampleDetails[i].SampleTime;
						flags[i] = sampleDetails[i].SampleFlag;
					}

					sampleTimes = times;
					sampleRecordFlags = flags;
					return DSGSReturnCodes.DSGSNoError;
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
					return DSGSReturnCodes.DSGSError;
				}
			}

			public DSGSReturnCodes GetSample(int streamNumber, int sampleNumber, int pBuffer,
				int bufferSize, out int bytesWritten, out int extraDataOffset,
				out int mediaTypeChanged, ref long sampleTime)
			{
				bytesWritten = extraDataOffset = mediaTypeChanged = 0;
				if (!CheckInit())
					return DSGSReturnCodes.DSGSError;

				var provider = GetProvider(streamNumber - 1);
				// sampleNumber indexes the stream's merged list, not the child's full list.
				var requestedSample = provider.SampleDetails[sampleNumber];
				var sample = requestedSample;

				// A follower may be switched only after stream 1 has been read at least once.
				if (streamNumber != 1 && _lastKeySample != null && _lastKeySample.SampleFrameType == SampleFrameType.I)
				{
					// workaround for getting rvp to show first frames in absence of keyframes
					// we are more strict about what we will accept as valid frames so in some
					// circumstances there will simply be no iframe to return, even
					if (!_consecutiveForwardState && sample.SampleFrameType != SampleFrameType.I)
					{
						var nextLowest = GetNearestIFrameSampleNumber(streamNumber, sampleNumber, true);
						var nextLowestDiff = Math.Abs(nextLowest - sampleNumber);
						var nextHighest = GetNearestIFrameSampleNumber(streamNumber, sampleNumber, false);
						var nextHighestDiff = Math.Abs(sampleNumber - nextHighest);
						var desiredSample = -1;

						// A tie is settled by stream 1's last direction; the other candidate is
						// used if that one is -1.
						if (nextLowestDiff == nextHighestDiff)
						{
							// they are the same: use last direction
							desiredSample = (_lastDirectionForward ? nextLowest : nextHighest);
							if (desiredSample == -1)
							{
								desiredSample = (_lastDirectionForward ? nextHighest : nextLowest);
							}
						}
						else
						{
							// which is closer
							desiredSample = (nextLowestDiff < nextHighestDiff ? nextLowest : nextHighest);
							// If the closer candidate is -1, the other is used.
							if (desiredSample == -1)
							{
								desiredSample = (nextLowestDiff < nextHighestDiff ? nextHighest : nextLowest);
							}
						}

						if (desiredSample != -1)
						{
							// Only the sample that is read changes; requestedSample is kept for
							// the time override below.
							sample = provider.SampleDetails[desiredSample];
							Trace.WriteLine(string.Format("Stream {0}: replaced sample for nearest iframe: Sample {1} becomes Sample {2} with a time difference of {3}ms", streamNumber, sampleNumber, desiredSample, (DateTime.FromFileTimeUtc(sample.SampleTime) - DateTime.FromFileTimeUtc(requestedSample.SampleTime)).TotalMilliseconds));
						}
					}
				}
				// only track key frames for stream 1
				// follower streams will defer to the nearest keyframe in proximity to them and the direction specified from stream 1
				else if (streamNumber == 1)
				{
					// log key frame metadata for stream 1, all other streams will defer to this in sync calculations
					var previousDirection = _lastDirectionForward;

					// Compares with stream 1's previous read; going from 10 to 11 is one step
					// forward, while 10 to 15 is a skip.
					var nextKeyFrameDiff = Math.Abs(sampleNumber - _lastKeySampleNumber);
					_isSkipState = nextKeyFrameDiff > 1;
					_lastDirectionForward = sampleNumber > _lastKeySampleNumber;
					// Consecutive-forward holds only when this move and the previous one were both
					// forward with no skip; any skip or backward step clears it.
					_consecutiveForwardState = previousDirection && _lastDirectionForward && !_isSkipState;

					_lastKeySampleNumber = sampleNumber;
					// Stores whichever sample stream 1 just read, of any frame type; followers
					// check its type before switching.
					_lastKeySample = sample;
				}

				// The child is addressed by its own index, not by the position in the merged list.
				var sampleProviderSampleNumber = sample.OriginalIndex;
				var result = provider.Provider.GetSample(sampleProviderSampleNumber, pBuffer,
					bufferSize, out bytesWritten, out extraDataOffset, out mediaTypeChanged, ref sampleTime);

				// when returning the sample, ignore the actual sample frame difference
				// we still use the original sample for key frame identification so we don't have to wait
				// for a follower stream's sample when deciding what to return on stream1
				if (streamNumber != 1)
				{
					// this is causing jump back behavior in the dvr+ framework. much more reliable to just bypass it
					// followers will still record/reproduce proper frame timing, which will have the same affect overall
					sampleTime = requestedSample.SampleTime;
				}

				// The child's result code is returned unchanged, even when a follower's sample was
				// switched.
				return result;
			}

			/// <summary>
			/// Reads the child's media info for a position in one stream's merged list; empty
			/// results are filled from the stream's cache.
			/// </summary>
			public DSGSReturnCodes GetSampleMediaInfo(int streamNumber, int sampleNumber,
				out Array mediaTypes, out Array mediaFormatBlocks, out Array sampleExtraData)
			{
				Array mta = null;
				sampleExtraData = null;
				mediaTypes = mediaFormatBlocks = mta;

				if (!CheckInit())
					return DSGSReturnCodes.DSGSError;
				try
				{
					var provider = GetProvider(streamNumber - 1);
					// The merged-list position is turned into the child's own sample index before
					// the call.
					var sample = provider.SampleDetails[sampleNumber].OriginalIndex;
					var returnCodes = provider.Provider.GetSampleMediaInfo(sample, out mediaTypes,
						out mediaFormatBlocks, out sampleExtraData);
					ParseSampleMediaInfoCall(provider, ref mediaTypes, ref mediaFormatBlocks, ref sampleExtraData);
					return returnCodes;
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
					return DSGSReturnCodes.DSGSError;
				}
			}

			public int[] GetIFrameSampleGroup(int streamNumber, int sampleNumber)
			{
				if (!CheckInit())
					return new int[0];

				var iframe = GetNearestIFrameSampleNumber(streamNumber, sampleNumber, false);

				if (iframe == -1)
					return new int[0];

				return Enumerable.Range(iframe, (sampleNumber - iframe)).ToArray();
			}

			public int GetNearestIFrameSampleNumber(int streamNumber, int sampleNumber, bool forward = true)
			{
				return !CheckInit() ? -1 : GetNearestIFrameSampleNumberInternal(streamNumber - 1, sampleNumber, forward);
			}

			#region private helper methods
			/// <summary>
			/// Takes a 0-based index, unlike the public methods, which take 1-based stream numbers.
			/// </summary>
			private SearchSampleProvider GetProvider(int streamIndex)
			{
				// the streams are 0 indexed but 1 based to match the dvr framework
				return _searchProviders[streamIndex];
			}

			private List<SearchSampleDetail> GetSampleDetails(int streamIndex)
			{
				// Returns the live merged list, not a copy.
				return GetProvider(streamIndex).SampleDetails;
			}

			/// <summary>
			/// Applies the cache rule to each of the three media info arrays separately.
			/// </summary>
			private void ParseSampleMediaInfoCall(SearchSampleProvider sampleProvider,
				ref Array mediaTypes, ref Array mediaFormatBlocks, ref Array sampleExtraData)
			{
				ParseSampleMediaInfoArray(ref sampleProvider.LastKnownMediaTypes, ref mediaTypes);
				ParseSampleMediaInfoArray(ref sampleProvider.LastKnownMediaFormatBlocks, ref mediaFormatBlocks);
				ParseSampleMediaInfoArray(ref sampleProvider.LastKnownSampleExtraData, ref sampleExtraData);
			}

			/// <summary>
			/// An empty or null result takes the cached array; a non-empty one replaces the cache,
			/// so each stream always holds its latest non-empty media info.
			/// </summary>
			private void ParseSampleMediaInfoArray(ref Array arrayOnProvider, ref Array arrayFromCall)
			{
				if ((arrayFromCall == null || arrayFromCall.Length == 0))
				{
					arrayFromCall = arrayOnProvider;
				}
				else
				{
					arrayOnProvider = arrayFromCall;
				}
			}

			/// <summary>
			/// Searches one stream's merged list for SampleFrameType.I from sampleIndex in the
			/// given direction, including sampleIndex itself.
			/// </summary>
			private int GetNearestIFrameSampleNumberInternal(int streamIndex, int sampleIndex, bool forward = true)
			{
				var streamDetail = GetSampleDetails(streamIndex);
				return Find(streamDetail, sample => sample.SampleFrameType == SampleFrameType.I, sampleIndex, forward);
			}

			/// <summary>
			/// A linear search that includes the start index; a negative start means the first
			/// element for forward or the last for backward. Returns -1 when nothing matches.
			/// </summary>
			private int Find<T>(IList<T> items, Func<T, bool> finder, int startIndex = 0, bool forward = true)
			{
				var foundIndex = -1;

				#region lambda hell explanation
				// the following may look like lambda hell, which it is
				// the idea is that we don't need to write the following search
				// code in two separate for loops just for the purposes of iterating
				// from the specified start and distance directions (forward/backward)

				// the search is much simpler than the above code looks.
				// we just create a generic delegate method to return the starting pos
				// based on whether we have a user specified start point or if it's
				// appropriate to take the direction into account.

				// then we create a predicate to test whether, in this case, we have 
				// gone passed our destination or not based on the direction.

				// the inc method is clearly just to calculate the direction of the search
				// notice all of these methods are stored as lambda vars so we can 
				// simply invoke them without copying pasting the code repeatedly
				// keep in mind, no logic is duplicated, you can search the whole
				// stream forwards, backwards, from a starting point, backwards, you name it

				// once it's out iteration is simply incrementing/decrementing and checking
				// against our search parameter for an enormous reduction in difficulty.
				#endregion
				Func<int> getStart = () => startIndex >= 0 ? startIndex :
					forward ? 0 : items.Count - 1;

				// The loop continues while the index stays inside the list for the chosen
				// direction; a forward start at or past Count ends at once with -1.
				Predicate<int> test = counter => forward ? counter < items.Count : counter >= 0;

				Func<int, int> inc = counter =>
				{
					if (!forward)
						return --counter;
					return ++counter;
				};

				// find
				var index = getStart();
				// Checks each element from the start until one matches or the list runs out.
				while (test(index))
				{
					if (finder(items[index]))
					{
						foundIndex = index;
						break;
					}
					// increment our iterator, down or up, simple.
					index = inc(index);
				}

				return foundIndex;
			}

			private int GetMergedSampleIndex(int streamIndex, int sampleIndex)
			{
				// Streams interleave: with 3 streams, stream index 1 at position 2 is merged 3 * 2
				// + 1 = 7.
				return _totalStreams * sampleIndex + streamIndex;
			}

			private int[] GetStreamAndSampleIndex(int mergedSampleIndex)
			{
				var streamIndex = GetStreamIndex(mergedSampleIndex);
				var sampleIndex = GetSampleIndex(streamIndex, mergedSampleIndex);
				return new[] { streamIndex, sampleIndex };
			}

			private int GetStreamIndex(int mergedSampleIndex)
			{
				// Merged 7 with 3 streams gives stream index 1; 0 and negative numbers map to
				// stream index 0.
				return mergedSampleIndex <= 0 ? 0 : mergedSampleIndex % _totalStreams;
			}

			private int GetSampleIndex(int streamIndex, int mergedSampleIndex)
			{
				// Merged 7 at stream index 1 gives (7 - 1) / 3 = 2; merged -1 gives 0 because
				// integer division rounds toward zero.
				return (mergedSampleIndex - streamIndex) / _totalStreams;
			}

			/// <summary>
			/// Starts initialization on first use; after a permanent failure it returns false
			/// without retrying.
			/// </summary>
			private bool CheckInit()
			{
				if (_failedInit)
					return false;

				// to prevent multiple initializations during a race, lock and initialize
				// if another thread beats us to initialize, we will just return based on
				// the value of _initialized
				if (!_initialized)
				{
					// Initialize takes the same lock again; C# lock can be re-entered by the
					// thread that holds it, so nesting does not block.
					lock (_initLock)
					{
						Initialize();
					}
				}

				// A thread that waited for another thread's initialization returns that thread's
				// outcome.
				return _initialized;
			}
			#endregion

			#region IDisposable implementation

			/// <summary>
			/// The finalizer only marks the object disposed; the child wrappers are released only
			/// on explicit disposal.
			/// </summary>
			~SearchSampleSync()
			{
				Dispose(false);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			private void Dispose(bool disposing)
			{
				if (_disposed)
				{
					return;
				}

				if (disposing)
				{
					// free managed resources
					foreach (var provider in _searchProviders)
					{
						// Each wrapper drops its detail lists, so queries after disposal fail.
						provider.Dispose();
					}
				}

				_disposed = true;
			}
			#endregion
		}
		#endregion
	}
}
