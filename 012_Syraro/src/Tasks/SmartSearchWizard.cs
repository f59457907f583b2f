/*
 * Walks the user through a smart search in three steps. A setup page picks the sensitivity, block
 * count and render item, then a progress page runs the search, and finishing that page turns on
 * the motion mask overlay to show the results. GetNextPage drives the sequence and carries the
 * setup values in two fields into the progress page it builds. While the wizard runs,
 * drag-and-drop is blocked on the selected render panels and the transport controls of non-empty
 * selected panels are hidden. Both are restored when the run ends, whether or not it was
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Syraro.Properties;

namespace Syraro.Tasks {
	internal class SmartSearchWizard : ApplicationWizard {
		private IntegralApplication mApplication = null;
		private IContextManager mContextManager = null;

		/// <summary>
		/// Copied from the setup page when it is left and read when the progress page is built;
		/// they stay zero if the setup page is never passed.
		/// </summary>
		private int _numberOfBlocks, _sensitivity;

		public SmartSearchWizard() {
			Name = Resources.SmartSearch_Name;
			Description = Resources.SmartSearch_Description;
			Icon = App.CreateImageSource("SmartSearch_Image.png");
		}

		#region Properties

		public IntegralApplication ApplicationContext { 
			get { return mApplication; }
			set { mApplication = value; }
		}

		public IContextManager ContextManager {
			get { return mContextManager; }
			set { mContextManager = value; }
		}

		#endregion

		#region Overridden methods

		protected override void OnWizardStartRun(IntegralApplication application) {
			// Disable Drag&Drop
			EnableDragDrop(application, false);

			// Disables the transport control
			SetRenderPanelTransportVisibility(false);

			base.OnWizardStartRun(application);
		}

		/// <summary>
		/// A null page means the wizard is starting; returning null after the progress page, or for
		/// any other page type, ends the sequence.
		/// </summary>
		protected override object GetNextPage(object page, string result) {
			if (page == null) {
				return GetSmartSearchTask_SetupPage();
			} else if (page is SmartSearchSetupPage) {
				SmartSearchSetupPage sp = (SmartSearchSetupPage)page;

				// Save the sensitivity and number of blocks
				_numberOfBlocks = sp.NumberOfBlocks;
				_sensitivity = sp.Sensitivity;

				// Disable the code to draw mask for smart search
				if (sp.SmartSearchMotionMaskControl != null) {
					sp.SmartSearchMotionMaskControl.Enabled = false;
				}

				return GetSmartSearchTask_ProgressPage();
			} else if (page is SmartSearchTask_ProgressPage) {
				RenderSmartSearch();

				// All done
				return null;
			} else return null;
		}

		protected override void OnWizardEndRun(IntegralApplication application, bool cancelled) {
			EnableDragDrop(application, true);
			SetRenderPanelTransportVisibility(true);

			base.OnWizardEndRun(application, cancelled);
		}

		protected override void OnWizardCancelled(IntegralApplication application) {
			// At the setup step, the cancel cleanup consists of clearing the page's selected
			// render item.
			if (CurrentPage is SmartSearchSetupPage) {
				SmartSearchSetupPage sp = CurrentPage as SmartSearchSetupPage;
				if (sp != null) {
					sp.SelectedRenderPanelItem = null;
				}
			} else if (CurrentPage is SmartSearchTask_ProgressPage) {
				RenderPanelItem[] renderPanelItemList = ApplicationTaskHelpers.GetSelectedRenderPanelItems(mApplication, mContextManager);

				ISearch searchDevice = ApplicationTaskHelpers.GetSelectedSearch(ApplicationContext, ContextManager);
				IStreamRenderInfo sri = null;
				foreach (RenderPanelItem rpi in renderPanelItemList) {
					foreach (StreamRenderInfo info in rpi.StreamRenderInfos) {
						if (info.Source.Type == SourceType.Search && info.Source == searchDevice) {
							sri = info;
						}
					}
				}
			}
		}

		#endregion

		private void EnableDragDrop(IntegralApplication application, bool enable) {
			RenderPanel[] renderPanelItems = ApplicationTaskHelpers.GetSelectedItems<RenderPanel>(application, null).ToArray();
			if (enable) {
				foreach (RenderPanel renderPanel in renderPanelItems) {
					// Iterates over a copy so that removing from DragDropExtensions does not
					// change the collection being enumerated. Every DisableDragDropExtension is
					// removed, so one enable undoes several disables.
					IList<IDragDropExtension> extList = new List<IDragDropExtension>(renderPanel.DragDropExtensions);
					foreach (IDragDropExtension ext in extList) {
						if (ext is DisableDragDropExtension) renderPanel.DragDropExtensions.Remove(ext);
					}
				}
			} else {
				foreach (RenderPanel renderPanel in renderPanelItems) {
					renderPanel.RegisterDragDropExtension(new DisableDragDropExtension());
				}
			}
		}

		private object GetSmartSearchTask_SetupPage() {
			SmartSearchSetupPage ssp = new SmartSearchSetupPage(ApplicationContext, ContextManager);
			ISearch searchDevice = ApplicationTaskHelpers.GetSelectedSearch(ApplicationContext, ContextManager);
			if (searchDevice != null) {
				// Pauses playback while the user sets up the search; the progress page resumes it
				// when the search completes.
				searchDevice.Transport.Pause();
			}
			RenderPanelItem[] renderPanelItemList = ApplicationTaskHelpers.GetSelectedRenderPanelItems(ApplicationContext, ContextManager);
			// Preselects the first selected render item, so at least one item must be selected
			// when the wizard starts.
			ssp.SelectedRenderPanelItem = renderPanelItemList[0];

			return ssp;
		}

		private object GetSmartSearchTask_ProgressPage() {
			// Sensitivity and NumberOfBlocks are listed first because the progress page starts the
			// search as soon as both Search and a non-empty RenderPanelItemList are set.
			return new SmartSearchTask_ProgressPage() {
				Sensitivity = _sensitivity,
				NumberOfBlocks = _numberOfBlocks,
				Search = ApplicationTaskHelpers.GetSelectedSearch(mApplication, mContextManager),
				RenderPanelItemList = ApplicationTaskHelpers.GetSelectedRenderPanelItems(mApplication, mContextManager)
			};
		}

		private void RenderSmartSearch() {
			RenderPanelItem[] renderPanelItemList = ApplicationTaskHelpers.GetSelectedRenderPanelItems(mApplication, mContextManager);

			if (renderPanelItemList.Length > 0) {
				// Bring up the mask to view the results
				IVideoOverlay videoOverlay = renderPanelItemList[0].StreamRenderInfos[0].VideoOverlay;

				if (videoOverlay != null) {
					// ORs in the flag so that overlay items already enabled stay on; only the
					// first stream of the first selected item gets the mask.
					videoOverlay.EnabledItems |= VideoOverlayItems.MotionMask;
				}
			}
		}

		#region Helper Methods

		private void SetRenderPanelTransportVisibility(bool vis) {
			// A null list is skipped, leaving no transport to toggle.
			IRenderPanel[] renderPanelList = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(mApplication, mContextManager);
			if (renderPanelList != null) {
				foreach (IRenderPanel renderPanel in renderPanelList) {
					renderPanel.IsTransportVisible = vis;
				}
			}
		}
		#endregion
	}
}
