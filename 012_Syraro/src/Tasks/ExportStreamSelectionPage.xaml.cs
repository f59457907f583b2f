/*
 * Builds one check box per camera, audio channel and data channel of a search and lets the user
 * choose which streams to export, within per-type limits that depend on the export format. The
 * constructor reads the three limits first. The SelectedSearch setter then creates the rows,
 * storing each exportable stream in the row's Tag and leaving Tag null on rows that cannot be
 * exported. The SelectedItems setter preselects rows, and OnCheckBoxStreamCheckChanged enforces
 * each limit by disabling the unchecked rows of a type once that type is full. SelectedStreams
 * reads back the Tags of the checked rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.UI.Windows;
using ObraNia.Sources.UI;


namespace Syraro.Tasks
{
    /// <summary>
    /// Stream selection page for export
    /// </summary>
    public partial class ExportStreamSelectionPage : TaskDialog
    {
        #region Constructor

        /// <summary>
        /// Constructs an ExportStreamSelectionPage instance with given parameters.
        /// </summary>
        public ExportStreamSelectionPage(ExportVideoFormat format, ISearch aSelectedSearch, RenderPanelItem[] aSelecteItems)
            : base()
        {
            InitializeComponent();

            Title = Properties.Resources.Export_Name;
            DefaultCommand = DialogCommands.Next.Name;

            this.Commands.Add(DialogCommands.Next);
            this.Commands.Add(DialogCommands.Cancel);
            this.Commands.Add(DialogCommands.Back);

            // The limits must be read before SelectedSearch is set, because the setter creates no
            // rows for a type whose limit is zero or less.
            ClientCapabilities.GetMaxExportStreams(format, out mMaxVideoStreams, out mMaxAudioStreams, out mMaxDataStreams);
            Information = string.Format(Properties.Resources.Export_SelectStreamsWithLimits, mMaxVideoStreams, mMaxAudioStreams, mMaxDataStreams);

            // Rows have to exist before SelectedItems runs, since that setter only walks rows
            // already in the list.
            SelectedSearch = aSelectedSearch;
            // An empty array makes the SelectedItems setter preselect every exportable row in list
            // order until each type's limit is reached. For example, with a video limit of 2 and
            // three exportable cameras, the first two are checked and the third is left unchecked
            // and then disabled.
            SelectedItems = new RenderPanelItem[0]; // no selected items
        }
        #endregion

        #region Property

        /// <summary>
        /// Write-only. For a non-null search it appends rows for each type whose limit is above
        /// zero. A null search adds nothing. Rows are never removed here, so each assignment adds
        /// to the list.
        /// </summary>
        ISearch SelectedSearch
        {
            set
            {
                mSelectedSearch = value;
                if (mSelectedSearch != null)
                {
                    int selectableStreamNumber = 0;                    

                    // Creates stream selection items
                    CheckBox lItem;
                    if (mMaxVideoStreams > 0)
                    {
                        foreach (ICamera lCamera in mSelectedSearch.Cameras)
                        {                            
                            lItem = new CheckBox();
                            lItem.Height = 15;
                            lItem.Content = lCamera.Name;
                            lbStreamsAvailableForExport.Items.Add(lItem);                       
                            // Whether the row is enabled depends only on whether the search
                            // supports exporting this stream. The Tag set below is what every
                            // later step uses to tell exportable rows from the others.
                            lItem.IsEnabled = mSelectedSearch.IsExportSupported(lCamera);                            

                            if (lItem.IsEnabled)
                            {                                
                                lItem.Tag = lCamera;
                            }
                            else
                            {
                                lItem.Tag = null; // mark it will be not selectable in export procedure
                                lItem.Focusable = false;
                            }
                            // Counts every row added, including rows that cannot be exported.
                            ++selectableStreamNumber;
                        }
                    }
                    if (mMaxAudioStreams > 0)
                    {
                        // Audio rows are built the same way as camera rows.
                        foreach (IAudioChannel lAudio in mSelectedSearch.AudioChannels)
                        {
                            lItem = new CheckBox();
                            lItem.Height = 15;
                            lItem.Content = lAudio.Name;
                            lbStreamsAvailableForExport.Items.Add(lItem);
                            lItem.IsEnabled = mSelectedSearch.IsExportSupported(lAudio);

                            if (lItem.IsEnabled)
                            {
                                lItem.Tag = lAudio;
                            }
                            else
                            {
                                lItem.Tag = null; // mark it will be not selectable in export procedure
                                lItem.Focusable = false;
                            }
                            ++selectableStreamNumber;
                        }
                    }
                    if (mMaxDataStreams > 0)
                    {
                        // Data rows are built the same way as camera rows.
                        foreach (IDataChannel lData in mSelectedSearch.DataChannels)
                        {
                            lItem = new CheckBox();
                            lItem.Height = 15;
                            lItem.Content = lData.Name;
                            lbStreamsAvailableForExport.Items.Add(lItem);
                            lItem.IsEnabled = mSelectedSearch.IsExportSupported(lData);

                            if (lItem.IsEnabled)
                            {
                                lItem.Tag = lData;
                            }
                            else
                            {
                                lItem.Tag = null; // mark it will be not selectable in export procedure
                                lItem.Focusable = false;
                            }
                            ++selectableStreamNumber;
                        }
                    }
                    // sorts group items sources.
                    lbStreamsAvailableForExport.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content", System.ComponentModel.ListSortDirection.Ascending));

                    // hide the clear, select all button. it is helpless to select all streams in this case
                    if (mMaxVideoStreams + mMaxAudioStreams + mMaxDataStreams < selectableStreamNumber)
                    {
                        buttonClearAll.Visibility = Visibility.Hidden;
                        buttonSelectAll.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// Write-only. For each row, it decides whether the row was previously selected, checks it
        /// while its type's counter is below the limit, and then reruns the limit handler for that
        /// row.
        /// </summary>
        RenderPanelItem[] SelectedItems
        {
            set
            {
                int videoStreamNumber = 0;
                int audioStreamNumber = 0;
                int dataStreamNumber = 0;

                foreach (object lChildItem in lbStreamsAvailableForExport.Items)
                {
                    CheckBox lChildCheckBox = lChildItem as CheckBox;
                    bool lIsSelectedByPreviousSelection = false;
                    if (lChildCheckBox != null)
                    {
                        // A row matches when the name of an item's first stream equals the row's
                        // text. Items without streams are skipped, and streams that share a name
                        // match the same row.
                        foreach (RenderPanelItem lItem in value)
                        {
                            if (lItem.Streams.Count <= 0)
                            {
                                continue;
                            }
                            if (lItem.Streams[0].Name == (string)lChildCheckBox.Content)
                            {
                                lIsSelectedByPreviousSelection = true;
                            }
                        }

                        // check the stream
                        if (value.Length == 0 || lIsSelectedByPreviousSelection)
                        {
                            // Rows with a null Tag are never checked. For the others, the per-type
                            // counter stops checking once the limit is reached: with an audio
                            // limit of 1 and two matching channels, only the first one in list
                            // order is checked.
                            if (lChildCheckBox.Tag != null)
                            {
                                if ((lChildCheckBox.Tag as IStream).Type == StreamType.Video)
                                {
                                    if (videoStreamNumber < mMaxVideoStreams)
                                    {
                                        lChildCheckBox.IsChecked = true;
                                        ++videoStreamNumber;
                                    }
                                }
                                else if ((lChildCheckBox.Tag as IStream).Type == StreamType.Audio)
                                {
                                    if (audioStreamNumber < mMaxAudioStreams)
                                    {
                                        lChildCheckBox.IsChecked = true;
                                        ++audioStreamNumber;
                                    }
                                }
                                else if ((lChildCheckBox.Tag as IStream).Type == StreamType.Data)
                                {
                                    if (dataStreamNumber < mMaxDataStreams)
                                    {
                                        lChildCheckBox.IsChecked = true;
                                        ++dataStreamNumber;
                                    }
                                }
                            }
                        }
                    }
                    // called in order to refresh the check box enable check
                    OnCheckBoxStreamCheckChanged(lChildCheckBox, null);
                }
            }
        }

        /// <summary>
        /// Returns a list of IStream representing the selected streams in wizard.
        /// </summary>
        public List<IStream> SelectedStreams
        {
            // Walks the rows in list order and returns the Tag stream of each checked row. When
            // nothing is checked, the result is an empty list. Radio buttons are read the same way
            // as check boxes.
            get
            {
                List<IStream> lSelectedItems = new List<IStream>();
                for (int i = 0; i < lbStreamsAvailableForExport.Items.Count; ++i)
                {
                    CheckBox lCheckBox = lbStreamsAvailableForExport.Items[i] as CheckBox;
                    if (lCheckBox != null)
                    {
                        if (lCheckBox.IsChecked.Value)
                        {
                            lSelectedItems.Add((IStream)lCheckBox.Tag);
                        }
                    }
                    else
                    {
                        RadioButton lRadioButton = lbStreamsAvailableForExport.Items[i] as RadioButton;
                        if (lRadioButton != null)
                        {
                            if (lRadioButton.IsChecked.Value)
                            {
                                lSelectedItems.Add((IStream)lRadioButton.Tag);
                            }
                        }
                    }
                }
                return lSelectedItems;
            }
        }
        #endregion

        #region Private members

        /// <summary>
        /// The search whose cameras and channels became rows. It is set by the constructor through
        /// SelectedSearch.
        /// </summary>
        private ISearch mSelectedSearch = null;
        /// <summary>
        /// Per-type limits for the chosen format, filled in by GetMaxExportStreams in the
        /// constructor. These three values are shared by row creation, preselection and the limit
        /// handler.
        /// </summary>
        private int mMaxVideoStreams = 0;
        private int mMaxAudioStreams = 0;
        private int mMaxDataStreams = 0;
        #endregion

        #region Events

        /// <summary>
        /// True for a row whose stream is of the given type; disabled rows have a null Tag.
        /// </summary>
        private static bool IsRowOfType(CheckBox row, StreamType type)
        {
            // The null check comes first, so rows without an exportable stream are rejected before
            // their Tag is cast.
            return row.Tag != null && (row.Tag as IStream).Type == type;
        }

        /// <summary>
        /// Runs on every check and uncheck. When a type's limit is reached, every unchecked row of
        /// that type is disabled; below it, every exportable row of that type is enabled again.
        /// </summary>
        private void OnCheckBoxStreamCheckChanged(object sender, RoutedEventArgs e)
        {                        
            CheckBox lItem = sender as CheckBox;
            // A null sender, or a row whose Tag is null, changes nothing.
            if (lItem != null)
            {
                int checkedStreamNumber = 0;
                if (lItem.Tag != null)
                {
                    StreamType lStreamType = (lItem.Tag as IStream).Type;

                    if (lStreamType == StreamType.Video)
                    {
                        // This counts checked rows of the sender's type only, and compares that
                        // total with this type's limit.
                        foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                        {
                            if (lChildItem.IsChecked == true && IsRowOfType(lChildItem, lStreamType))
                            {
                                ++checkedStreamNumber;
                            }
                        }
                        // Example: with a video limit of 2, checking cameras A and B makes the
                        // count 2, so unchecked camera C is disabled. Unchecking B drops the count
                        // to 1, and the else branch enables A, B and C again.
                        if (checkedStreamNumber >= mMaxVideoStreams)
                        {
                            foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                            {
                                if (lChildItem.IsChecked == false && IsRowOfType(lChildItem, lStreamType))
                                {
                                    lChildItem.IsEnabled = false;
                                    lChildItem.IsChecked = false;
                                }
                            }
                        }
                        else
                        {
                            // Below the limit, every exportable row of this type is enabled,
                            // including checked ones. Rows with a null Tag stay disabled because
                            // IsRowOfType rejects them.
                            foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                            {
                                if (IsRowOfType(lChildItem, lStreamType))
                                {
                                    lChildItem.IsEnabled = true;
                                }
                            }
                        }
                    }
                    else if (lStreamType == StreamType.Audio)
                    {
                        // The audio branch repeats the video logic against the audio limit.
                        foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                        {
                            if (lChildItem.IsChecked == true && IsRowOfType(lChildItem, lStreamType))
                            {
                                ++checkedStreamNumber;
                            }
                        }
                        if (checkedStreamNumber >= mMaxAudioStreams)
                        {
                            foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                            {
                                if (lChildItem.IsChecked == false && IsRowOfType(lChildItem, lStreamType))
                                {
                                    lChildItem.IsEnabled = false;
                                    lChildItem.IsChecked = false;
                                }
                            }
                        }
                        else
                        {
                            foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                            {
                                if (IsRowOfType(lChildItem, lStreamType))
                                {
                                    lChildItem.IsEnabled = true;
                                }
                            }
                        }
                    }
                    else if (lStreamType == StreamType.Data)
                    {
                        // The data branch repeats the video logic against the data limit.
                        foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                        {
                            if (lChildItem.IsChecked == true && IsRowOfType(lChildItem, lStreamType))
                            {
                                ++checkedStreamNumber;
                            }
                        }
                        if (checkedStreamNumber >= mMaxDataStreams)
                        {
                            foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                            {
                                if (lChildItem.IsChecked == false && IsRowOfType(lChildItem, lStreamType))
                                {
                                    lChildItem.IsEnabled = false;
                                    lChildItem.IsChecked = false;
                                }
                            }
                        }
                        else
                        {
                            foreach (CheckBox lChildItem in lbStreamsAvailableForExport.Items)
                            {
                                if (IsRowOfType(lChildItem, lStreamType))
                                {
                                    lChildItem.IsEnabled = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks only exportable rows that are currently enabled, so rows already disabled by a
        /// reached limit are skipped by this pass.
        /// </summary>
        private void OnSelectAllClicked(object sender, RoutedEventArgs e)
        {
            foreach (Control lItem in lbStreamsAvailableForExport.Items)
            {
                CheckBox lCheckBoxItem = lItem as CheckBox;
                if (lCheckBoxItem != null && lCheckBoxItem.Tag != null)
                {
                    if(lCheckBoxItem.IsEnabled)
                        lCheckBoxItem.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Unchecks every check box, including disabled rows and rows with a null Tag.
        /// </summary>
        private void OnClearAllClicked(object sender, RoutedEventArgs e)
        {
            foreach (Control lItem in lbStreamsAvailableForExport.Items)
            {
                CheckBox lCheckBoxItem = lItem as CheckBox;
                if (lCheckBoxItem != null)
                {
                    lCheckBoxItem.IsChecked = false;
                }
            }
        }
        #endregion
    }
}
