/*
 * Lets the user change contrast, brightness and inversion of the video overlays behind the
 * selected render panel items, showing each change live, putting the old values back on cancel and
 * saving brightness and contrast to a database on apply. ImageAdjustmentsTask installs
 * ImageAdjustmentsWizard as the output dashboard. On start, the wizard subscribes to selection
 * changes and records each overlay's original settings. GetNextPage creates one
 * ImageAdjustmentsPage and fills it from the current selection, and later selection changes
 * refresh it. The page's slider and checkbox events write straight into every overlay in its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Syraro.Properties;

using System.Windows.Automation;

namespace Syraro.Tasks
{
	public class ImageAdjustmentsPage : TaskDialog
	{
		private ImageAdjustmentPanel _imageAdjustmentPanel;
		/// <summary>
		/// Overlays currently being edited; the setter replaces the whole list rather than merging.
		/// </summary>
		private List<IVideoOverlay> _videoOverlayItems = new List<IVideoOverlay>();
        
		public ImageAdjustmentsPage()
		{
			_imageAdjustmentPanel = new ImageAdjustmentPanel();

			// Handlers are attached once here and never detached; each one applies its value to
			// every overlay in VideoOverlayList.
			_imageAdjustmentPanel.ContrastValueChanged += new ImageAdjustmentPanel.SliderValueChangedEvent(ContrastChanged);
			_imageAdjustmentPanel.BrightnessValueChanged += new ImageAdjustmentPanel.SliderValueChangedEvent(BrightnessChanged);
			_imageAdjustmentPanel.InverseChanged += new ImageAdjustmentPanel.CheckboxCheckedEvent(InverseChanged);

			Information = Properties.Resources.ImageAdjustments_Content;
			Content = _imageAdjustmentPanel;
			Title = Properties.Resources.ImageAdjustments_Name;

			DefaultCommand = DialogCommands.Apply.Name;
			Commands.Add(DialogCommands.Apply);
			Commands.Add(DialogCommands.Cancel);
		}

		/// <summary>
		/// The getter returns a new array, so the handlers iterate over a snapshot. A null value
		/// leaves the list empty while the panel keeps whatever overlay it was given before.
		/// </summary>
		public IVideoOverlay[] VideoOverlayList
		{
			get { return _videoOverlayItems.ToArray();}
			set
			{
				_videoOverlayItems.Clear();

				if(value != null)
				{
					_videoOverlayItems.AddRange(value);

					if(_videoOverlayItems.Count > 0)
					{
						// Only the first overlay is handed to the panel; the others receive values
						// only through the change handlers below.
						_imageAdjustmentPanel.VideoOverlay = _videoOverlayItems[0];
					}
				}
			}
		}

		/// <summary>
		/// The cast truncates toward zero, so a slider value of 12.7 becomes 12 and -3.9 becomes
		/// -3; the same applies to brightness.
		/// </summary>
		private void ContrastChanged(double value)
		{
			foreach(IVideoOverlay videoOverlay in VideoOverlayList)
			{
				videoOverlay.Contrast = (int)value;
			}
		}

		private void BrightnessChanged(double value)
		{
			foreach (IVideoOverlay videoOverlay in VideoOverlayList)
			{
				videoOverlay.Brightness = (int)value;
			}
		}

		private void InverseChanged(bool isChecked)
		{
			foreach (IVideoOverlay videoOverlay in VideoOverlayList)
			{
				videoOverlay.Inverse = isChecked;
			}
		}
	}

	public class ImageAdjustmentsTask : ApplicationTaskBase
	{
		public ImageAdjustmentsTask()
		{
			Name = Resources.ImageAdjustments_Name;
			Category = Resources.Category_TabItem;
			Description = Resources.ImageAdjustments_Description;
			Image = App.CreateImageSource("ImageAdjustments_Image.png");
		}

		/// <summary>
		/// Returns false when there is no output context or either alternate-stream helper reports
		/// true. Otherwise it returns true only when at least one render panel item is selected.
		/// </summary>
		protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
		{
			IContextManager contextManager = ApplicationTaskHelpers.GetContextManager("CONTEXT_OUTPUT", application, specificContext);

			if (contextManager == null)
			{
				return false;
			}

            if (GrandeyeTaskHelper.IsGrandeyeStreamAlternate(contextManager))
                return false;

            if (DragonflyTaskHelper.IsDragonflyStreamAlternate(contextManager))
                return false;

            if (ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, contextManager, true).Length > 0)
				{
					return true;
				}

			return false;
		}

		protected override void OnExecute(IntegralApplication application)
		{
			IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application);

			if (outputManager != null)
			{
				// Invoking the task again while the wizard is showing keeps the existing wizard
				// and the original settings it has already recorded.
				if (outputManager.SelectedDashboard is ImageAdjustmentsWizard)
				{
					// don't execute it twice
					return;
				}

				outputManager.SetDashboard(new ImageAdjustmentsWizard());
			}
		}
	}

	class ImageAdjustmentsWizard : ApplicationWizard
	{
		private ImageAdjustmentsPage _imageAdjustmentPage;
		private IContextManager _outputManager;

		/// <summary>
		/// Original settings per overlay, used only by OnWizardCancelled; the first value recorded
		/// for an overlay is kept.
		/// </summary>
		private Dictionary<IVideoOverlay, ImageAdjustmentSettings> _originalImageAdjustmentSettings = new Dictionary<IVideoOverlay, ImageAdjustmentSettings>();
        /// <summary>
        /// Overlays of the current selection, rebuilt from scratch on every selection change.
        /// </summary>
        private List<IVideoOverlay> _selectedVideoOverlays = new List<IVideoOverlay>();

		public ImageAdjustmentsWizard()
		{
			Name = Resources.ImageAdjustments_Name;
			Description = Resources.ImageAdjustments_Description;
			Icon = App.CreateImageSource("ImageAdjustments_Image.png");
		}

		#region Properties

		public RenderPanelItem SelectedItem
		{
			get
			{
				// Returns the first selected item, or null when nothing is selected.
				if (Panel.SelectedItems.Count == 0)
					return null;
				else
					return Panel.SelectedItems[0];
			}
		}

	    public ICamera CurrentCamera { get; protected set; }
	    public IRenderPanel Panel { get; protected set; }

	    public IDVRSystem DvrSystem
	    {
	        get
	        {
	            // Null unless there is a current camera whose source is a recorder.
	            if (CurrentCamera == null
	                || !(CurrentCamera.Source is IRecorder))
	                return null;

	            return (CurrentCamera.Source as IRecorder).DVRSystem;
	        }
	    }

	    public ICamera SelectedCamera
		{
			get
			{
				if (Panel.SelectedItems.Count == 0)
					return null;
				// Takes the first camera stream of the first selected item, or null if that item
				// has none.
				return Panel.SelectedItems[0].StreamRenderInfos.Select(info => info.Stream as ICamera).Where(camera => camera != null).FirstOrDefault();
			}
		}

		public IStreamRenderInfo StreamRenderInfo
		{
			get
			{
				if (CurrentItem == null)
					return null;

				// Takes the first video-type stream of the current item; null if there is no
				// current item or no video stream.
				return CurrentItem.StreamRenderInfos.FirstOrDefault(item => item.Stream.Type == StreamType.Video);
			}
		}

        public RenderPanelItem CurrentItem { get; protected set; }

		#endregion

		protected override void OnWizardStartRun(IntegralApplication application)
		{
            if (application == null)
                return;

		    if (application == null)
				return;

			// If the output context is missing, the wizard neither subscribes nor records any
			// originals.
			if (!application.ContextManagers.TryGetValue("CONTEXT_OUTPUT", out _outputManager))
				return;

			_outputManager.SelectedItemsChanged += OutputManager_SelectedItemsChanged;

			// The snapshot covers every item of each non-empty selected panel, not just the
			// selected items, so cancel restores all of them.
			IRenderPanel[] nonEmptySelectedRenderPanelItems = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(null, _outputManager);

			foreach (IRenderPanel panel in nonEmptySelectedRenderPanelItems)
			{
				foreach (RenderPanelItem panelItem in panel.Items)
				{
					IVideoOverlay videoOverlay = panelItem.StreamRenderInfos.FindVideoOverlayByRenderDestination(panelItem.RenderDestination);

					if (videoOverlay != null)
					{
						ImageAdjustmentSettings originalImageAdjustmentSettings = videoOverlay.GetImageAdjustmentSettings();

						// An overlay shared by several items is stored once, with the settings
						// read the first time it was met.
						if (!_originalImageAdjustmentSettings.ContainsKey(videoOverlay))
						{
							_originalImageAdjustmentSettings.Add(videoOverlay, originalImageAdjustmentSettings);
						}
					}
				}
			}
		}

		void OutputManager_SelectedItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			_selectedVideoOverlays.Clear();

			foreach (RenderPanelItem panelItem in ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, _outputManager))
			{
				// We can only work with cameras that directly target a video renderer
				if (panelItem.StreamRenderInfos.FindVideoOverlayByRenderDestination(panelItem.RenderDestination) != null)
				{
					_selectedVideoOverlays.Add(panelItem.StreamRenderInfos.FindVideoOverlayByRenderDestination(panelItem.RenderDestination));
				}
			}

			// When the new selection yields no overlays, the page keeps its previous list, so the
			// sliders still act on the overlays chosen before.
			if (_selectedVideoOverlays.Count > 0)
			{
				if (_imageAdjustmentPage != null)
				{
					_imageAdjustmentPage.VideoOverlayList = _selectedVideoOverlays.ToArray();
				}
			}
		}

		/// <summary>
		/// A null page means the first page is being requested. Any other page means the user is
		/// leaving it; the result string is not examined, and null is returned to end the wizard.
		/// </summary>
		protected override object GetNextPage(object page, string result)
		{
		    var cameraId = 0;
		    if (page == null)
			{
				if (_imageAdjustmentPage == null)
				{
					_imageAdjustmentPage = new ImageAdjustmentsPage();
					// Fills the new page from the current selection, because no selection event
					// may arrive before the page is shown.
					OutputManager_SelectedItemsChanged(this, null);
				}
				return _imageAdjustmentPage;
			}
			else
			{
				if (_imageAdjustmentPage != null)
				{
					foreach (RenderPanelItem panelItem in ApplicationTaskHelpers.GetSelectedRenderPanelItems(null, _outputManager))
					{
						if (panelItem.StreamRenderInfos.FindVideoOverlayByRenderDestination(panelItem.RenderDestination) != null)
						{
							// This checks the wizard's overlay list, not the item itself, so an
							// empty list skips saving for every item.
							if (_selectedVideoOverlays.Count > 0)
							{
								// Every item is saved with the first overlay's values from the
								// page. For example, selected cameras 5 and 9 both receive that
								// single overlay's brightness and contrast.
								cameraId = panelItem.Streams.Cameras[0].CameraID;

								var itemStreamRecorder = (panelItem.Streams[0].Source as IRecorder);
							    if (itemStreamRecorder != null)
							    {
							        var dvrSystem = itemStreamRecorder.DVRSystem;

							        if (dvrSystem != null)
							        {
							            SaveVideoAdjustment(cameraId, dvrSystem);
                                    }
							    }
                            }
						}
					}
				}

				return null;
			}
		}

		protected override void OnWizardEndRun(IntegralApplication application, bool cancelled)
		{
			_outputManager.SelectedItemsChanged -= OutputManager_SelectedItemsChanged;
		}

		/// <summary>
		/// Writes each recorded original back before unsubscribing, so overlays edited live return
		/// to their start state.
		/// </summary>
		protected override void OnWizardCancelled(IntegralApplication application)
		{
			foreach (KeyValuePair<IVideoOverlay, ImageAdjustmentSettings> pair in _originalImageAdjustmentSettings)
			{
				pair.Key.SetImageAdjustmentSettings(pair.Value);
			}

			_outputManager.SelectedItemsChanged -= OutputManager_SelectedItemsChanged;

			base.OnWizardCancelled(application);
		}

        /// <summary>
        /// Puts the page's first overlay brightness and contrast into one DataTable row and runs a
        /// parameterized UPDATE for the camera, with a 10-second timeout. Any exception is written
        /// to trace and swallowed, so the loop in GetNextPage goes on to the next item.
        /// </summary>
        private void SaveVideoAdjustment(int cameraId, IDVRSystem system)
        {
            try
            {
                var dtAdjustment = new System.Data.DataTable("Adjustments");
                dtAdjustment.Columns.Add("Brightness", typeof(int));
                dtAdjustment.Columns.Add("Contrast", typeof(int));

                var drAdjustment = dtAdjustment.NewRow();
                drAdjustment["Brightness"] = _imageAdjustmentPage.VideoOverlayList[0].Brightness;
                drAdjustment["Contrast"] = _imageAdjustmentPage.VideoOverlayList[0].Contrast;

                using (dalteVia.clsMyConnection dsconn = new dalteVia.clsMyConnection(system.UseWindowsAuth))
                {
                    dsconn.ServerIP = system.IPAddress;
                    dsconn.UserName = system.Username;
                    dsconn.Password = system.Password;

                    using (var cmd = dsconn.CreateSqlCommand())
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.CommandText = @"UPDATE CameraAssignment SET Brightness=@Brightness,Contrast=@Contrast WHERE CameraId=@CameraID";
                        cmd.CommandTimeout = 10;

                        cmd.Parameters.Add("@CameraID", System.Data.SqlDbType.Int).Value = cameraId;
                        // The int values are sent as SmallInt parameters; a value outside the
                        // SmallInt range fails inside the try and is only traced.
                        cmd.Parameters.Add("@Brightness", System.Data.SqlDbType.SmallInt).Value = drAdjustment["Brightness"];
                        cmd.Parameters.Add("@Contrast", System.Data.SqlDbType.SmallInt).Value = drAdjustment["Contrast"];

                        cmd.Parameters.Add("@RETURN_VALUE", System.Data.SqlDbType.Int, 4).Direction = System.Data.ParameterDirection.Output;

                        cmd.ExecuteNonQuery();
                    }
                }  
            }
            catch (System.Exception se)
            {
                System.Diagnostics.Trace.WriteLine("Exception in SaveOpteraMotionMask: " + se.Message);
            }
        }
    }
}
