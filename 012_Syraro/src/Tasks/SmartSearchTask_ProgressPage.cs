/*
 * Runs a smart search on the selected search device as a cancellable dialog page that shows
 * progress. The search starts as soon as both Search and a non-empty RenderPanelItemList are set,
 * through either setter or through EndInit. It uses the Sensitivity and NumberOfBlocks values held
 * at that moment, so those two must be set first. Progress events feed the dialog's percentage.
 * The completion event resumes playback, finishes the dialog and detaches both handlers.
 */
using System;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.ErrorHandler;
using Syraro.Properties;

namespace Syraro.Tasks {
	internal class SmartSearchTask_ProgressPage : TaskDialog {
		private ISearch mSearch = null;
		private int mSensitivity = 10;
		private int mNumberOfBlocks = 1;
		private RenderPanelItem[] mRenderPanelItemList = null;

		public SmartSearchTask_ProgressPage() {
			Title = Properties.Resources.SmartSearch_Progress_WindowTitle;
			Information = Properties.Resources.SmartSearch_Progress_MainInstruction;

			// Cancel Command
			Commands.Add(DialogCommands.Cancel);

			// Progress
			Progress = true;
		}

		/// <summary>
		/// Applies the same start condition as the Search and RenderPanelItemList setters, checked
		/// again once initialization ends.
		/// </summary>
		public override void EndInit() {
			base.EndInit();

			if (Search != null && RenderPanelItemList.Length > 0) {
				Search.SmartSearch(StreamRenderInfo, Sensitivity, null, NumberOfBlocks);
				Search.SmartSearchProgress += new SmartSearchProgressEventHandler(Search_SmartSearchProgress);
				Search.SmartSearchComplete += new SmartSearchCompleteEventHandler(Search_SmartSearchComplete);
			}
		}

		public int Sensitivity {
			get {
				return mSensitivity;
			}
			set {
				mSensitivity = value;
			}
		}

		public int NumberOfBlocks {
			get {
				return mNumberOfBlocks;
			}
			set {
				mNumberOfBlocks = value;
			}
		}

		public ISearch Search {
			get {
				return mSearch;
			}
			set {
				mSearch = value;
				// The search starts here only if the render item list is already present. The
				// wizard's initializer sets Search before RenderPanelItemList, so in that flow
				// this check sees a null list and the start happens in the RenderPanelItemList
				// setter instead.
				if (Search != null && RenderPanelItemList != null && RenderPanelItemList.Length > 0) {
					Search.SmartSearch(StreamRenderInfo, Sensitivity, null, NumberOfBlocks);
					Search.SmartSearchProgress += new SmartSearchProgressEventHandler(Search_SmartSearchProgress);
					Search.SmartSearchComplete += new SmartSearchCompleteEventHandler(Search_SmartSearchComplete);
				}
			}
		}

		public RenderPanelItem[] RenderPanelItemList {
			get {
				return mRenderPanelItemList;
			}
			set {
				mRenderPanelItemList = value;
				if (Search != null && RenderPanelItemList != null && RenderPanelItemList.Length > 0) {
					Search.SmartSearch(StreamRenderInfo, Sensitivity, null, NumberOfBlocks);
					Search.SmartSearchProgress += new SmartSearchProgressEventHandler(Search_SmartSearchProgress);
					Search.SmartSearchComplete += new SmartSearchCompleteEventHandler(Search_SmartSearchComplete);
				}
			}
		}

		public IStreamRenderInfo StreamRenderInfo {
			get {
				IStreamRenderInfo sri = null;
				// Scans every stream of every item and keeps the last video stream whose source is
				// this Search device, so the result is null when none matches.
				foreach (RenderPanelItem rpi in RenderPanelItemList) {
					foreach (StreamRenderInfo info in rpi.StreamRenderInfos) {
						if (info.Source.Type == SourceType.Search && info.Stream.Type == StreamType.Video && info.Source == Search) {
							sri = info;
						}
					}
				}
				return sri;
			}
		}

		#region Event Handlers

		/// <summary>
		/// Resumes the transport that the wizard's setup page paused, then ends the dialog with
		/// Finish and unsubscribes both handlers from Search.
		/// </summary>
		private void Search_SmartSearchComplete(object sender, SmartSearchCompleteEventArgs e) {
			mSearch.Transport.Play();
			ExecuteCommand(DialogCommands.Finish);
			if (Search != null) {
				Search.SmartSearchProgress -= new SmartSearchProgressEventHandler(Search_SmartSearchProgress);
				Search.SmartSearchComplete -= new SmartSearchCompleteEventHandler(Search_SmartSearchComplete);
			}
		}

		private void Search_SmartSearchProgress(object sender, SmartSearchProgressEventArgs e) {
			ProgressPercentage = e.ProgressPercentage;
		}

		#endregion
	}
}
