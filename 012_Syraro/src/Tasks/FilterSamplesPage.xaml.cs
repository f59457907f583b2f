/*
 * Presents one checkbox per sample type plus a smart search checkbox, and pushes each click
 * straight to the seekable source. The owning wizard supplies the source and the per-type counts
 * first. A count of zero hides that type's row, and PlaybackFilter only checks visible rows, so
 * counts must be set before PlaybackFilter. Type clicks go through
 * FilterSamplesFilterUpdate_Handler, which rebuilds the flag set from the boxes, clears the smart
 * search box and cancels any running smart search. The smart search box has its own handler, which
 * switches between the type filter and a rerun of the stored search.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObraNia.Sources;
using ObraNia.UI.Windows;


namespace Syraro.Tasks
{
	/// <summary>
	/// Interaction logic for FilterSamplesPage.xaml
	/// </summary>
	public partial class FilterSamplesPage : TaskDialog
	{
		/// <summary>
		/// Set through SeekableSource before any checkbox is clicked. It is null when no non-empty
		/// panel was selected; Select All then changes only the boxes.
		/// </summary>
		private ISeekableSource mSeekableSource = null;
		public static RoutedCommand FilterSamplesFilterUpdate = new RoutedCommand("FilterSamplesFilterUpdate", typeof(FilterSamplesPage));
		public static RoutedCommand FilterSamplesSmartSearchSelectedUpdate = new RoutedCommand("FilterSamplesSmartSearchSelectedUpdate", typeof(FilterSamplesPage));


		/// <summary>
		/// Every type row and the smart search row start collapsed and unchecked; they become
		/// visible only through the Count_* and SmartSearchResultsReady setters.
		/// </summary>
		public FilterSamplesPage()
		{
			InitializeComponent();

			// Ok is the only command added here, and OnCommandCanExecute keeps it enabled at all
			// times.
			this.Commands.Add( DialogCommands.Ok);

			// Alarms
			_chkAlarm.IsChecked = false;
			_Alarm.Visibility = System.Windows.Visibility.Collapsed;

			// Motion
			_chkMotion.IsChecked = false;
			_Motion.Visibility = System.Windows.Visibility.Collapsed;

			// MotionEvent
			_chkMotionEvent.IsChecked = false;
			_MotionEvent.Visibility = System.Windows.Visibility.Collapsed;

			// Manual
			_chkManual.IsChecked = false;
			_Manual.Visibility = System.Windows.Visibility.Collapsed;

			// Continuous
			_chkContinuous.IsChecked = false;
			_Continuous.Visibility = System.Windows.Visibility.Collapsed;

			// TimeLapse
			_chkTimeLapse.IsChecked = false;
			_TimeLapse.Visibility = System.Windows.Visibility.Collapsed;

			// Setup Smart Search
			_chkSmartSearch.IsChecked = false;
			_SmartSearch.Visibility = System.Windows.Visibility.Collapsed;
		}

		/// <summary>
		/// Write-only: the page never hands the source back, and the handlers read the stored value
		/// on each click.
		/// </summary>
		public ISeekableSource SeekableSource
		{
			set
			{
				mSeekableSource = value;
			}
		}

		public SampleTypes PlaybackFilter
		{
			get
			{
				// Starts from no flags and ORs in one flag per checked box; a box whose IsChecked
				// is null counts as unchecked. Example: Alarm and Manual checked gives Alarm |
				// Manual.
				SampleTypes PlaybackFilter = 0;
				if (_chkAlarm.IsChecked ?? false)
				{
					PlaybackFilter |= SampleTypes.Alarm;
				}
				if (_chkMotion.IsChecked ?? false)
				{
					PlaybackFilter |= SampleTypes.Motion;
				}
				if (_chkMotionEvent.IsChecked ?? false)
				{
					PlaybackFilter |= SampleTypes.MotionEvent;
				}
				if (_chkManual.IsChecked ?? false)
				{
					PlaybackFilter |= SampleTypes.Manual;
				}
				if (_chkContinuous.IsChecked ?? false)
				{
					PlaybackFilter |= SampleTypes.Continuous;
				}
				if (_chkTimeLapse.IsChecked ?? false)
				{
					PlaybackFilter |= SampleTypes.TimeLapse;
				}
				return PlaybackFilter;
			}

			set
			{
				// Each box is checked only when its flag is set in the value and its row is
				// visible, otherwise it is cleared. Example: value All with only the Alarm and
				// Motion rows visible checks just those two, so the getter then returns Alarm |
				// Motion, not All.
				SampleTypes PlaybackFilter = value;

				if ((PlaybackFilter & SampleTypes.Alarm) == SampleTypes.Alarm && _Alarm.Visibility == Visibility.Visible)
				{
					_chkAlarm.IsChecked = true;
				}
				else
				{
					_chkAlarm.IsChecked = false;
				}

				if ((PlaybackFilter & SampleTypes.Continuous) == SampleTypes.Continuous && _Continuous.Visibility == Visibility.Visible)
				{
					_chkContinuous.IsChecked = true;
				}
				else
				{
					_chkContinuous.IsChecked = false;
				}

				if ((PlaybackFilter & SampleTypes.Manual) == SampleTypes.Manual && _Manual.Visibility == Visibility.Visible)
				{
					_chkManual.IsChecked = true;
				}
				else
				{
					_chkManual.IsChecked = false;
				}

				if ((PlaybackFilter & SampleTypes.MotionEvent) == SampleTypes.MotionEvent && _MotionEvent.Visibility == Visibility.Visible)
				{
					_chkMotionEvent.IsChecked = true;
				}
				else
				{
					_chkMotionEvent.IsChecked = false;
				}

				if ((PlaybackFilter & SampleTypes.Motion) == SampleTypes.Motion && _Motion.Visibility == Visibility.Visible)
				{
					_chkMotion.IsChecked = true;
				}
				else
				{
					_chkMotion.IsChecked = false;
				}

				if ((PlaybackFilter & SampleTypes.TimeLapse) == SampleTypes.TimeLapse && _TimeLapse.Visibility == Visibility.Visible)
				{
					_chkTimeLapse.IsChecked = true;
				}
				else
				{
					_chkTimeLapse.IsChecked = false;
				}
			}
		}

		public bool SmartSearchResultsReady
		{
			set
			{
				// True only shows the row and leaves its check state alone; false also unchecks
				// it, so a hidden smart search box is not left checked.
				if (value == true)
				{
					_SmartSearch.Visibility = Visibility.Visible;
				}
				else
				{
					_SmartSearch.Visibility = Visibility.Collapsed;
					_chkSmartSearch.IsChecked = false;
				}
			}
		}

		public bool SmartSearchResultsActive
		{
			set
			{
				// Only sets the box; no smart search is started or cancelled from here.
				if (value == true)
				{
					_chkSmartSearch.IsChecked = true;
				}
				else
				{
					_chkSmartSearch.IsChecked = false;
				}
			}
		}

		public int Count_All
		{
			set
			{
				// The total is shown as text only; it has no checkbox and affects no row's
				// visibility.
				_txtTotal.Text = value.ToString();
			}
		}

		public int Count_Alarm
		{
			set
			{
				Grid grid = null;
				TextBlock text = null;

				grid = _Alarm;
				text = _txtAlarm;

				text.Text = value.ToString();
				// A row is visible only for a count above zero; zero or a negative count unchecks
				// the box before hiding the row, so the getter drops that type. Example:
				// Count_Alarm = 0 shows "0", clears the Alarm box and collapses its row.
				if (value > 0)
				{
					grid.Visibility = Visibility.Visible;
				}
				else
				{
					_chkAlarm.IsChecked = false;
					grid.Visibility = Visibility.Collapsed;
				}
			}
		}

		public int Count_Motion
		{
			set
			{
				Grid grid = null;
				TextBlock text = null;

				grid = _Motion;
				text = _txtMotion;

				text.Text = value.ToString();
				if (value > 0)
				{
					grid.Visibility = Visibility.Visible;
				}
				else
				{
					_chkMotion.IsChecked = false;
					grid.Visibility = Visibility.Collapsed;
				}
			}
		}

		public int Count_MotionEvent
		{
			set
			{
				Grid grid = null;
				TextBlock text = null;

				grid = _MotionEvent;
				text = _txtMotionEvent;

				text.Text = value.ToString();
				if (value > 0)
				{
					grid.Visibility = Visibility.Visible;
				}
				else
				{
					_chkMotionEvent.IsChecked = false;
					grid.Visibility = Visibility.Collapsed;
				}
			}
		}

		public int Count_Manual
		{
			set
			{
				Grid grid = null;
				TextBlock text = null;

				grid = _Manual;
				text = _txtManual;

				text.Text = value.ToString();
				if (value > 0)
				{
					grid.Visibility = Visibility.Visible;
				}
				else
				{
					_chkManual.IsChecked = false;
					grid.Visibility = Visibility.Collapsed;
				}
			}
		}

		public int Count_Continuous
		{
			set
			{
				Grid grid = null;
				TextBlock text = null;

				grid = _Continuous;
				text = _txtContinuous;

				text.Text = value.ToString();
				if (value > 0)
				{
					grid.Visibility = Visibility.Visible;
				}
				else
				{
					_chkContinuous.IsChecked = false;
					grid.Visibility = Visibility.Collapsed;
				}
			}
		}

		public int Count_TimeLapse
		{
			set
			{
				Grid grid = null;
				TextBlock text = null;

				grid = _TimeLapse;
				text = _txtTimeLapse;

				text.Text = value.ToString();
				if (value > 0)
				{
					grid.Visibility = Visibility.Visible;
				}
				else
				{
					_chkTimeLapse.IsChecked = false;
					grid.Visibility = Visibility.Collapsed;
				}
			}
		}


		protected override void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Ok is executable whatever boxes are checked; every other command falls back to the
			// base dialog.
			if (e.Command == DialogCommands.Ok)
			{
				e.CanExecute = true;
			}
			else
			{
				base.OnCommandCanExecute(sender, e);
			}
		}


		#region Button Handlers

		private void OnCheckBoxClick(object sender, RoutedEventArgs e)
		{
			// The smart search box is handled apart from the type boxes; any other box recomputes
			// the filter from the current check states, so unchecking the last type box yields a
			// filter of 0.
			if (sender == _chkSmartSearch)
			{
				if (_chkSmartSearch.IsChecked ?? false)
				{
					this.FilterSamplesSmartSearchSelectedUpdate_Handler(true);
				}
				else
				{
					this.FilterSamplesSmartSearchSelectedUpdate_Handler(false);
				}
			}
			else
			{
				this.FilterSamplesFilterUpdate_Handler(this.PlaybackFilter);
			}
		}

		private void SelectAll_Click(object sender, RoutedEventArgs e)
		{
			// Passes All instead of reading the boxes, so the setter re-checks every visible row.
			this.FilterSamplesFilterUpdate_Handler(SampleTypes.All);
		}
		#endregion

		private void FilterSamplesFilterUpdate_Handler(SampleTypes filter)
		{
			// Clearing every box does not leave playback empty: it acts as Select All, so all
			// duration types are checked again and the source plays them all.
			if (filter == 0) // Nothing Selected
			{
				this.FilterSamplesFilterUpdate_Handler(SampleTypes.All);
			}
			else
			{
				// Writing through the setter syncs the boxes with the requested set, limited to
				// visible rows.
				PlaybackFilter = filter;
				// Choosing types turns the smart search box off, even when no source is set.
				this.SmartSearchResultsActive = false;
				if (mSeekableSource == null)
					return;
				// A running smart search is cancelled before the new type filter reaches the
				// source.
				if (mSeekableSource.SmartSearchResultsActive)
				{
					mSeekableSource.SmartSearchCancel();
				}
				// Reads the getter, not the argument, so the source gets only visible types: with
				// All requested and only Alarm and Motion visible it receives Alarm | Motion.
				mSeekableSource.IncludedSamples = PlaybackFilter;
			}
		}

		private void FilterSamplesSmartSearchSelectedUpdate_Handler(bool Enabled)
		{
			// Unchecking smart search cancels it and restores every visible type, and the source
			// gets the same filter the boxes now show.
			if (Enabled == false)
			{
				// Unselect
				mSeekableSource.SmartSearchCancel();
				PlaybackFilter = SampleTypes.All;
				mSeekableSource.IncludedSamples = PlaybackFilter;
			}
			else
			{
				// When the source has no results ready, the box stays as clicked and nothing else
				// changes.
				if (mSeekableSource.SmartSearchResultsReady)
				{
					// Select
					PlaybackFilter = SampleTypes.None;
					mSeekableSource.IncludedSamples = SampleTypes.All;
					SmartSearchInfo smart_search_info = mSeekableSource.SmartSearchInfo;
					// The search is rerun with the settings stored on the source; when none are
					// stored no search starts, but the type boxes stay cleared.
					if (smart_search_info != null)
					{
						mSeekableSource.SmartSearch(smart_search_info.StreamRenderInfo, smart_search_info.Sensitivity, smart_search_info.Mask, smart_search_info.MinNumBlocks);
					}
				}
			}
		}
	}
}
