/*
 * Runs a single-page wizard for the sample filter. OnWizardStartRun takes the seekable source from
 * the first non-empty selected render panel, reads its current included samples, and sums per-type
 * sample counts over every seekable camera stream in the returned panels. GetNextPage then builds
 * the FilterSamplesPage and passes it the source, the counts and the smart search state. It sets
 * the filter last, because the page only checks rows whose counts made them visible. With no
 * non-empty panel selected, the source stays null, all counts stay zero and every type row is
 * hidden.
 */
using System.Windows;
using System.Windows.Input;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using ObraNia.Sources.UI;
using Integral.Common.Persistence;
using Syraro.Properties;
using Microsoft.Win32;
using System.Linq;

namespace Syraro.Tasks
{
	/// <summary>
	/// Show a wizard that lets the user choose which sample types are included in playback
	/// and whether smart search results are shown.
	/// </summary>
	internal class FilterSamplesWizard : ApplicationWizard
	{
		private ISeekableSource mSeekableSource = null;
		private FilterSamplesPage mFilterPage = null;

		/// <summary>
		/// Filter read from the source at start; None when no source is found.
		/// </summary>
		private SampleTypes mIncludedSamplesFilter = SampleTypes.None;
		/// <summary>
		/// Totals over all seekable camera streams of the selected panels; OnWizardStartRun only
		/// adds to them and never resets them.
		/// </summary>
		private int mFilterSamplesWizardSampleCount_All = 0;
		private int mFilterSamplesWizardSampleCount_Alarm = 0;
		private int mFilterSamplesWizardSampleCount_Motion = 0;
		private int mFilterSamplesWizardSampleCount_MotionEvent = 0;
		private int mFilterSamplesWizardSampleCount_Manual = 0;
		private int mFilterSamplesWizardSampleCount_Continuous = 0;
		private int mFilterSamplesWizardSampleCount_TimeLapse = 0;

		public FilterSamplesWizard()
		{
			// Set the properties for the wizard from the resource file.
			this.Name = Syraro.Properties.Resources.FilterSamples_Name;
			this.Description = Syraro.Properties.Resources.FilterSamples_Description;
			this.Icon = App.CreateImageSource("FilterSamples_Image.png");
		}

		// The wizard has a single page showing the sample filter
		protected override object GetNextPage(object page, string result)
		{

			// Only the first request (page null) builds a page; any later request returns null, so
			// the wizard has one page.
			if (page == null)
			{
				// First Page
				mFilterPage = new FilterSamplesPage();
				// The source is set before any count or flag, so the page's click handlers can
				// reach it.
				mFilterPage.SeekableSource = mSeekableSource;

				// Overall Counts
				mFilterPage.Count_All = mFilterSamplesWizardSampleCount_All;
				mFilterPage.Count_Alarm = mFilterSamplesWizardSampleCount_Alarm;
				mFilterPage.Count_Motion = mFilterSamplesWizardSampleCount_Motion;
				mFilterPage.Count_MotionEvent = mFilterSamplesWizardSampleCount_MotionEvent;
				mFilterPage.Count_Manual = mFilterSamplesWizardSampleCount_Manual;
				mFilterPage.Count_Continuous = mFilterSamplesWizardSampleCount_Continuous;
				mFilterPage.Count_TimeLapse = mFilterSamplesWizardSampleCount_TimeLapse;

				// Check if Smart Search Samples Are Active
				mFilterPage.SmartSearchResultsReady = mSeekableSource != null && mSeekableSource.SmartSearchResultsReady;

				mFilterPage.SmartSearchResultsActive = mSeekableSource != null && mSeekableSource.SmartSearchResultsActive;
				// An active smart search shows the smart search box checked with every type box
				// cleared, the same state the page's own handler sets up; otherwise the boxes show
				// the source's included samples.
				if (mSeekableSource != null && mSeekableSource.SmartSearchResultsActive)
				{
					mFilterPage.PlaybackFilter = SampleTypes.None;
				}
				else
				{
					mFilterPage.PlaybackFilter = mIncludedSamplesFilter;
				}

				return mFilterPage;
			}

			return null;
		}

		protected override void OnWizardStartRun(IntegralApplication application)
		{
			// First we need to get a list of render groups currently active Or All Groups
			// Then get the number of samples within each group
			mIncludedSamplesFilter = SampleTypes.None;

			// Only the first panel's render group supplies the source, but the counts below come
			// from every returned panel.
			IRenderPanel[] renderPanels = ApplicationTaskHelpers.GetNonEmptySelectedRenderPanels(application, null);
			if (renderPanels != null && renderPanels.Length > 0)
			{
				RenderGroup devices = renderPanels[0].RenderGroup;
				mSeekableSource = devices.GetSeekableSource();
			}
			// Counting happens only when a source was found; otherwise all counts stay zero.
			if (mSeekableSource != null)
			{
				mIncludedSamplesFilter = mSeekableSource.IncludedSamples;

				foreach (IRenderPanel dRenderPanel in renderPanels)
				{
					foreach (RenderPanelItem item in dRenderPanel.Items)
					{
						foreach (IStreamRenderInfo infoStream in item.StreamRenderInfos)
						{
							// Streams that are not seekable cameras add nothing. Example: two
							// cameras with 3 and 5 alarm samples give an Alarm count of 8.
							if (infoStream.Stream is ISeekableCamera)
							{
								ISeekableCamera seekableStream = infoStream.Stream as ISeekableCamera;
								mFilterSamplesWizardSampleCount_All += seekableStream.SampleCountBySampleType(SampleTypes.All);
								mFilterSamplesWizardSampleCount_Alarm += seekableStream.SampleCountBySampleType(SampleTypes.Alarm);
								mFilterSamplesWizardSampleCount_Motion += seekableStream.SampleCountBySampleType(SampleTypes.Motion);
								mFilterSamplesWizardSampleCount_MotionEvent += seekableStream.SampleCountBySampleType(SampleTypes.MotionEvent);
								mFilterSamplesWizardSampleCount_Manual += seekableStream.SampleCountBySampleType(SampleTypes.Manual);
								mFilterSamplesWizardSampleCount_Continuous += seekableStream.SampleCountBySampleType(SampleTypes.Continuous);
								mFilterSamplesWizardSampleCount_TimeLapse += seekableStream.SampleCountBySampleType(SampleTypes.TimeLapse);
							}
						}
					}
				}
			}

			// The base start runs last, after the source, filter and counts are in place.
			base.OnWizardStartRun(application);
		}

		protected override bool OnWizardCanClose()
		{
			TaskDialog taskDialog = new TaskDialog();
			taskDialog.Width = 400;
			taskDialog.Title = "Dialog Title here";
			taskDialog.MainInstruction = "Main instruction here";
			taskDialog.Information = "Information here";
			taskDialog.DefaultCommand = ApplicationCommands.Save.Name;

			// Closing is never blocked: the result is true in every case.
			return true;
		}
	}
}
