/*
 * Runs sample authentication over a set of stream render infos on a thread-pool thread and reports
 * the results through events. Authenticate queues AuthenticateHelper, which first totals the
 * sample counts of the providers that support authentication. It then handles each stream in turn:
 * it calls AuthenticateSamples with this object as the callback and blocks on cancel, complete and
 * progress events until the provider reports completion. The provider's progress and complete
 * callbacks update counters under lockObject, signal those events and raise AuthenticateProgress
 * or AuthenticateComplete. Per-stream outcomes are kept in SRIAuthRecordDictionary until every
 * stream has a complete record. mAuthenticationStateValid becomes true only when the complete
 * event is raised; until then GetAuthenticationStatus reports NotTested.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using IntegralBaseSampleProvider;

namespace ObraNia.Sources
{
	/// <summary>
	/// The two IntegralSampleProviderSampleAuthentication methods at the end are the callback that
	/// AuthenticateSamples receives as this.
	/// </summary>
	internal class AuthenticationManager : IDisposable, ISampleAuthentication, IIntegralSampleProviderSampleAuthenticationStatus
	{
		#region IDisposable Members

		/// <summary>
		/// Closes the three wait handles and empties the stream collection; SRIAuthRecordDictionary
		/// is left as it is.
		/// </summary>
		public void Dispose()
		{
			if (m_CancelEvent != null)
				m_CancelEvent.Close();
			if (m_CompleteEvent != null)
				m_CompleteEvent.Close();
			if (m_ProgressEvent != null)
				m_ProgressEvent.Close();
			m_StreamRenderInfoCollection.Clear();
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Both events are raised from inside the provider callbacks, so handlers run on whatever
		/// thread the provider calls back on.
		/// </summary>
		public event AuthenticateCompleteEventHandler AuthenticateComplete;
		public event AuthenticateProgressEventHandler AuthenticateProgress;

		/// <summary>
		/// True from the start of AuthenticateHelper until it returns; AuthenticateCancel polls
		/// this to know when the worker has stopped.
		/// </summary>
		public bool AuthenticationRunning { get; private set; }
		#endregion

		#region Fields
		/// <summary>
		/// Set true only by OnAuthenticateComplete; adding or removing a stream, starting a run or
		/// cancelling sets it false again.
		/// </summary>
		private bool mAuthenticationStateValid = false;
		public StreamRenderInfoCollection m_StreamRenderInfoCollection;
		/// <summary>
		/// Holds the unwrapped provider of the stream being processed, so AuthenticateCancel can
		/// call CancelAuthenticateSamples on it.
		/// </summary>
		private object m_CurrentSRIProvider;
		/// <summary>
		/// The stream being processed; the complete callback uses it as the key for the record it
		/// writes.
		/// </summary>
		private StreamRenderInfo m_CurrentSRI;
		private Object lockObject = new Object();
		/// <summary>
		/// Records per stream for the current run; a stream counts as finished once its record has
		/// CompleteFlag set.
		/// </summary>
		private Dictionary<StreamRenderInfo, StreamRenderInfoAuthenticationRecord> SRIAuthRecordDictionary = new Dictionary<StreamRenderInfo, StreamRenderInfoAuthenticationRecord>(0);
		/// <summary>
		/// Grand total of samples over all supporting streams, computed before any stream is
		/// authenticated.
		/// </summary>
		private int m_dwSA_NumSamples;
		/// <summary>
		/// Running totals of streams already completed; the ThisStream fields hold the latest
		/// figures for the stream in progress and are added to these totals on completion.
		/// </summary>
		private int m_dwSA_NumSamplesAuthentic;
		private int m_dwSA_NumSamplesCorrupt;
		private int m_dwSA_NumSamplesThisStream;
		private int m_dwSA_NumSamplesAuthenticThisStream;
		private int m_dwSA_NumSamplesCorruptThisStream;
		private AutoResetEvent m_CancelEvent;
		private AutoResetEvent m_CompleteEvent;
		private AutoResetEvent m_ProgressEvent;


		/// <summary>
		/// Static, so it is shared by every instance; it counts complete callbacks since the last
		/// reset and is compared with the stream count to detect a run that cannot finish.
		/// </summary>
		private static int _streamCount;
		#endregion

		#region Own data type definitions
		#region StreamRenderInfoAuthenticationRecord
		/// <summary>
		/// Only Status and CompleteFlag can be read back; every record built here passes zero
		/// counts and a null list.
		/// </summary>
		internal class StreamRenderInfoAuthenticationRecord
		{
			public AuthenticationStatus Status { get; set; }
			private int NumberSamples;
			private int NumberSamplesAuthentic;
			private int NumberSamplesCorrupt;
			private Array CorruptSampleNumbers;
			public bool CompleteFlag { get; set; }

			public StreamRenderInfoAuthenticationRecord(
				AuthenticationStatus status,
				int numberSamples,
				int numberSamplesAuthentic,
				int numberSamplesCorrupt,
				Array corruptSampleNumbers,
				bool complete)
			{
				Status = status;
				NumberSamples = numberSamples;
				NumberSamplesAuthentic = numberSamplesAuthentic;
				NumberSamplesCorrupt = numberSamplesCorrupt;
				CorruptSampleNumbers = corruptSampleNumbers;
				CompleteFlag = complete;
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// All three events start non-signalled, so the first wait blocks until a callback or a
		/// cancel signals one of them.
		/// </summary>
		public AuthenticationManager()
		{
			m_CancelEvent = new AutoResetEvent(false);
			m_CompleteEvent = new AutoResetEvent(false);
			m_ProgressEvent = new AutoResetEvent(false);

			AuthenticationRunning = false;

			m_StreamRenderInfoCollection = new StreamRenderInfoCollection();
		}

		public void StreamAdd(StreamRenderInfo sri)
		{
			m_StreamRenderInfoCollection.Add(sri);
			mAuthenticationStateValid = false;
		}

		/// <summary>
		/// Drops the stream's record as well, so the dictionary holds no entry for a stream that is
		/// no longer in the collection.
		/// </summary>
		public void StreamRemove(StreamRenderInfo sri)
		{
			if(SRIAuthRecordDictionary.ContainsKey(sri))
				SRIAuthRecordDictionary.Remove(sri);
			m_StreamRenderInfoCollection.Remove(sri);
			mAuthenticationStateValid = false;
		}

		/// <summary>
		/// Returns at once; results arrive only through AuthenticateProgress and
		/// AuthenticateComplete.
		/// </summary>
		public void Authenticate()
		{
			mAuthenticationStateValid = false;
			ThreadPool.QueueUserWorkItem(AuthenticateHelper);
		}

		public void AuthenticateHelper([NotNull] object state)
		{
			AuthenticationRunning = true;

			lock (lockObject)
			{
				//Reset sample counters
				m_dwSA_NumSamples = 0;
				m_dwSA_NumSamplesAuthentic = 0;
				m_dwSA_NumSamplesCorrupt = 0;
				m_dwSA_NumSamplesThisStream = 0;
			}

			//Get the total number of samples for all streams over all components...
			object obj;
			foreach (StreamRenderInfo sri in m_StreamRenderInfoCollection)
			{
				// A StreamingSampleProvider is unwrapped to SyncControl.LowerProvider, because
				// that inner object implements the authentication interfaces; the other methods
				// here unwrap the same way.
				if (sri.Provider is StreamingSampleProvider)
					obj = (sri.Provider as StreamingSampleProvider).SyncControl.LowerProvider;
				else
					obj = sri.Provider;
				if (obj is IIntegralSampleProviderSampleAuthentication)
				{
					int dwSupported = 0;
					(obj as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesSupported(out dwSupported);
					if (dwSupported == 1)
					{
						int sampleCount = 0;
						try
						{
							// If obj does not implement IIntegralSampleProvider2, the as-cast
							// yields null and the resulting exception is caught, so that stream
							// adds 0 to the total.
							sampleCount = (obj as IIntegralSampleProvider2).GetSampleCount();
						}
						catch (Exception)
						{
							sampleCount = 0;
						}
						lock (lockObject)
						{
							m_dwSA_NumSamples += sampleCount;
						}
					}
				}
			}

			//Initialise the current Provider and SRI
			m_CurrentSRIProvider = null;
			m_CurrentSRI = null;

			// Kept outside the loop so the result of the last wait can be checked after the inner
			// loop has ended.
			int i = -1; //WaitAny result
			foreach (StreamRenderInfo sri in m_StreamRenderInfoCollection)
			{
				//Check for cancellation...
				if (m_CancelEvent.WaitOne(0, false))
				{
					// WaitOne with a zero timeout polls without blocking, and because this is an
					// AutoResetEvent a successful poll also clears the signal.
					mAuthenticationStateValid = false;
					break;
				}

				if (sri.Provider is StreamingSampleProvider)
					obj = (sri.Provider as StreamingSampleProvider).SyncControl.LowerProvider;
				else
					obj = sri.Provider;

				// Set before the interface check, so both the cancel path and the complete
				// callback refer to this stream.
				m_CurrentSRIProvider = obj;
				m_CurrentSRI = sri;

				if (obj is IIntegralSampleProviderSampleAuthentication)
				{
					bool infoValid = true;
					try
					{
						m_dwSA_NumSamplesThisStream = (obj as IIntegralSampleProvider2).GetSampleCount();
					}
					catch (Exception)
					{
						// A stream whose sample count cannot be read is recorded as NotSupported
						// in the else branch below.
						infoValid = false;
					}

					m_dwSA_NumSamplesAuthenticThisStream = 0;
					m_dwSA_NumSamplesCorruptThisStream = 0;

					int dwSupported = 0;
					(obj as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesSupported(out dwSupported);
					if (dwSupported == 1 && infoValid)
					{
						int sampleCount = 0;
						try
						{
							sampleCount = (obj as IIntegralSampleProvider2).GetSampleCount();
						}
						catch (Exception)
						{
							sampleCount = 0;
						}
						(obj as IIntegralSampleProviderSampleAuthentication).AuthenticateSamples(0, sampleCount - 1, this);

						// The provider has been asked for samples 0 to sampleCount-1, for example
						// 0 to 499 for 500 samples; this loop then waits until the provider
						// signals completion or a cancel arrives.
						var waitHandles = new WaitHandle[3];
						waitHandles[0] = m_CancelEvent;
						waitHandles[1] = m_CompleteEvent;
						waitHandles[2] = m_ProgressEvent;
						bool whloop = false;
						while (!whloop)
						{
							// WaitAny returns the lowest signalled index, so a cancel wins over a
							// completion. A 15000 ms timeout matches no branch, so the loop simply
							// waits again and a stream has no overall time limit.
							i = WaitHandle.WaitAny(waitHandles, 15000, false);

							if (i == 0) //CancelEvent
							{
								mAuthenticationStateValid = false;
								whloop = true;
								break;
							}
							else if (i == 1) //CompleteEvent
							{
								whloop = true;
							}
							else if (i == 2) //ProgressEvent
								;//Event processed within callback - nothing to do here
						}
						// Leaves the outer loop as well, so no further streams are started after a
						// cancel.
						if (i == 0) //CancelEvent
							break;
					}
					else
					{
						// Records unsupported streams as already complete, so they do not hold
						// back the completeness check in the complete callback.
						if (SRIAuthRecordDictionary.ContainsKey(sri))
						{
							SRIAuthRecordDictionary[sri].Status = AuthenticationStatus.NotSupported;
							SRIAuthRecordDictionary[sri].CompleteFlag = true;
						}
						else
						{
							var record = new StreamRenderInfoAuthenticationRecord(AuthenticationStatus.NotSupported /*Authentication status*/, 0/*no. samples*/,
												  0/*no. samples authentic*/, 0/*no. samples corrupt*/, null/*list of corrupt sample nos.*/, true/*complete flag*/);
							SRIAuthRecordDictionary.Add(sri, record);
						}
					}
				}
				else
				{
					if (SRIAuthRecordDictionary.ContainsKey(sri))
					{
						SRIAuthRecordDictionary[sri].Status = AuthenticationStatus.NotSupported;
						SRIAuthRecordDictionary[sri].CompleteFlag = true;
					}
					else
					{
						var record = new StreamRenderInfoAuthenticationRecord(AuthenticationStatus.NotSupported /*Authentication status*/, 0/*no. samples*/,
											  0/*no. samples authentic*/, 0/*no. samples corrupt*/, null/*list of corrupt sample nos.*/, true/*complete flag*/);
						SRIAuthRecordDictionary.Add(sri, record);
					}
				}
			}

			// Clears any leftover signals so that they cannot end a wait early in the next run.
			m_CancelEvent.Reset();
			m_CompleteEvent.Reset();
			m_ProgressEvent.Reset();

			AuthenticationRunning = false;
		}

		/// <summary>
		/// Signals the worker, spins until it has returned, then cancels the provider it last used
		/// and resets all events and counters. If no run is active, the wait ends at once.
		/// </summary>
		public void AuthenticateCancel()
		{
			mAuthenticationStateValid = false;

			m_CancelEvent.Set();
			while (AuthenticationRunning)
				Thread.Sleep(1);
			var currentProvider = m_CurrentSRIProvider as IIntegralSampleProviderSampleAuthentication;
			if (currentProvider != null)
				currentProvider.CancelAuthenticateSamples();

			m_CancelEvent.Reset();
			m_CompleteEvent.Reset();
			m_ProgressEvent.Reset();

			lock (lockObject)
			{
				AuthenticationRunning = false;

				m_dwSA_NumSamples = 0;
				m_dwSA_NumSamplesAuthentic = 0;
				m_dwSA_NumSamplesCorrupt = 0;
				m_dwSA_NumSamplesThisStream = 0;
				m_dwSA_NumSamplesAuthenticThisStream = 0;
				m_dwSA_NumSamplesCorruptThisStream = 0;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if info is not a StreamRenderInfo; support means
		/// the provider reports exactly 1.
		/// </summary>
		public bool IsAuthenticationSupported(IStreamRenderInfo info)
		{
			bool authSupported = false;
		    var sri = (StreamRenderInfo) info;
			object obj;

			if (sri.Provider is StreamingSampleProvider)
				obj = (sri.Provider as StreamingSampleProvider).SyncControl.LowerProvider;
			else
				obj = sri.Provider;

			if (obj is IIntegralSampleProviderSampleAuthentication)
			{
				int dwSupported = 0;
				(obj as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesSupported(out dwSupported);
				if (dwSupported == 1)
					authSupported = true;
				else
					authSupported = false;
			}
			return authSupported;
		}

        /// <summary>
        /// Reads the provider's latest results. With 100 samples, 3 corrupt and a valid state the
        /// status is Corrupt; with the same figures but an invalid state it is NotTested.
        /// </summary>
        public AuthenticationStatus GetAuthenticationStatus(IStreamRenderInfo info)
        {
            var streamAuthStatus = AuthenticationStatus.Unknown;
            var sri = (StreamRenderInfo)info;
            object obj;

            if (sri.Provider is StreamingSampleProvider)
                obj = (sri.Provider as StreamingSampleProvider).SyncControl.LowerProvider;
            else
                obj = sri.Provider;

            if (obj is IIntegralSampleProviderSampleAuthentication)
            {
                int dwSupported = 0;
                (obj as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesSupported(out dwSupported);
                if (dwSupported == 1)
                {
                    int sampleCount;
                    int sampleCountAuthentic;
                    int sampleCountCorrupt;
                    Array corruptSampleNumbers;
                    (obj as IIntegralSampleProviderSampleAuthentication).GetAuthenticateSamplesResults
                                (out sampleCount, out sampleCountAuthentic, out sampleCountCorrupt, out corruptSampleNumbers);
                    if ((sampleCount <= 0) || !mAuthenticationStateValid)
                        streamAuthStatus = AuthenticationStatus.NotTested;
                    else if (sampleCountCorrupt > 0)
                        streamAuthStatus = AuthenticationStatus.Corrupt;
                    else
                        streamAuthStatus = AuthenticationStatus.Authentic;
                }
                else
                {
                    streamAuthStatus = AuthenticationStatus.NotSupported;
                }
            }
            else
                streamAuthStatus = AuthenticationStatus.NotSupported;

            return streamAuthStatus;
        }
        #region IIntegralSampleProviderSampleAuthenticationCallback Members

        [NotNull]
		private void OnAuthenticateComplete(AuthenticateCompleteEventArgs e)
		{
			// Set before the handlers run, so a handler that calls GetAuthenticationStatus gets
			// real results instead of NotTested.
			mAuthenticationStateValid = true;
			// Copying the delegate first makes the null check and the call use the same handler
			// list.
			var fireEvent = AuthenticateComplete;
			if (fireEvent != null)
				fireEvent(this, e);
		}

		[NotNull]
		private void OnAuthenticateProgress(AuthenticateProgressEventArgs e)
		{
			var fireEvent = AuthenticateProgress;
			if (fireEvent != null)
				fireEvent(this, e);
		}

		/// <summary>
		/// Reports overall progress as completed totals plus the current stream. For example, if
		/// stream 1 finished with 90 authentic and 10 corrupt and stream 2 now reports 40 and 0,
		/// the event carries 130 authentic and 10 corrupt against the grand total.
		/// </summary>
		public void IntegralSampleProviderSampleAuthenticationProgress(int NumSamples, int NumSamplesAuthentic, int NumSamplesCorrupt)
		{
			m_ProgressEvent.Set();
			lock (lockObject)
			{
				m_dwSA_NumSamplesAuthenticThisStream = NumSamplesAuthentic;
				m_dwSA_NumSamplesCorruptThisStream = NumSamplesCorrupt;
				m_dwSA_NumSamplesThisStream = NumSamples;
			}

			var args = new AuthenticateProgressEventArgs(m_dwSA_NumSamples, m_dwSA_NumSamplesAuthentic + NumSamplesAuthentic,
				m_dwSA_NumSamplesCorrupt + NumSamplesCorrupt, null);
			OnAuthenticateProgress(args);
		}

		/// <summary>
		/// Adds the stream's figures to the totals, records its status, and raises
		/// AuthenticateComplete once every stream has a complete record.
		/// </summary>
		public void IntegralSampleProviderSampleAuthenticationComplete()
		{
			lock (lockObject)
			{
				m_dwSA_NumSamplesAuthentic += m_dwSA_NumSamplesAuthenticThisStream;
				m_dwSA_NumSamplesCorrupt += m_dwSA_NumSamplesCorruptThisStream;
			}

			_streamCount++;

			var completedStatus = m_dwSA_NumSamplesCorruptThisStream > 0 ? AuthenticationStatus.Corrupt : AuthenticationStatus.Authentic;
			if(SRIAuthRecordDictionary.ContainsKey(m_CurrentSRI))
			{
				// A completed stream is recorded as Corrupt when any corrupt samples were
				// reported for it, otherwise as Authentic.
				SRIAuthRecordDictionary[m_CurrentSRI].Status = completedStatus;
				SRIAuthRecordDictionary[m_CurrentSRI].CompleteFlag = true;
			}
			else
			{
				var record = new StreamRenderInfoAuthenticationRecord(completedStatus /*Authentication status*/, 0/*no. samples*/,
									  0/*no. samples authentic*/, 0/*no. samples corrupt*/, null/*list of corrupt sample nos.*/, true/*complete flag*/);
				SRIAuthRecordDictionary.Add(m_CurrentSRI, record);
			}

			// The run is complete only when every stream in the collection has a record with
			// CompleteFlag set.
			bool renderAuthComplete = true;
			foreach (StreamRenderInfo sri in m_StreamRenderInfoCollection)
			{
				if (!SRIAuthRecordDictionary.ContainsKey(sri) || (SRIAuthRecordDictionary.ContainsKey(sri) && !SRIAuthRecordDictionary[sri].CompleteFlag))
					renderAuthComplete = false;
			}

			StreamCollection corruptStreams = new StreamCollection();
			StreamCollection noauthStreams = new StreamCollection();
			
			if (renderAuthComplete)//all active streams have now been authenticated
			{
				_streamCount = 0;

                // Streams recorded as Authentic appear in neither list.
                foreach(StreamRenderInfo sri in m_StreamRenderInfoCollection)
                {
                    if (SRIAuthRecordDictionary[sri].Status == AuthenticationStatus.Corrupt)
                        corruptStreams.Add(sri.Stream);
                    else if (SRIAuthRecordDictionary[sri].Status == AuthenticationStatus.NotSupported)
                        noauthStreams.Add(sri.Stream);
                }

				var args = new AuthenticateCompleteEventArgs(AuthenticateResults.CompletedSuccessfully, corruptStreams.ToReadonly() as StreamCollection,
											noauthStreams.ToReadonly() as StreamCollection);
				OnAuthenticateComplete(args);
				// Clearing after the handlers have run means the next run starts with no records.
				SRIAuthRecordDictionary.Clear();
			}
			else if (_streamCount == m_StreamRenderInfoCollection.Count)
			{
				// Reached when as many complete callbacks as streams have arrived but some stream
				// still lacks a complete record; Failed is then reported with both lists empty.
				_streamCount = 0;

				var args = new AuthenticateCompleteEventArgs(AuthenticateResults.Failed, corruptStreams.ToReadonly() as StreamCollection,
											noauthStreams.ToReadonly() as StreamCollection);
				OnAuthenticateComplete(args);
				SRIAuthRecordDictionary.Clear();
			}
			
			// Signalled last, so the worker moves to the next stream and changes m_CurrentSRI only
			// after this stream's record has been written.
			m_CompleteEvent.Set();
		}

		#endregion
	}
}
