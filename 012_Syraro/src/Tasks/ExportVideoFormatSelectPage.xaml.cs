/*
 * Offers the export formats the client supports as radio buttons, plus an "EXE" choice when an
 * IMediaPath is present, along with a "write to DVD" check box. All choices live in static
 * properties that write straight to LocalCache and save it. The EXE choice is stored as the XPA
 * format with ConvertToExe set, and the constructor maps that stored pair back onto the matching
 * button. When sending by email is on, ShowSendViaEmailOptions locks the format buttons and forces
 * XPA.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObraNia.Context;
using ObraNia.UI.Windows;
using ObraNia.Sources;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    /// <summary>
    /// Select video format page for export settings
    /// </summary>
    public partial class ExportVideoFormatSelectPage : TaskDialog
    {
        #region Constructor

        /// <summary>
        /// Constructs an ExportVideoFormatSelectPage instance
        /// </summary>
        public ExportVideoFormatSelectPage()
            : base()
        {
            InitializeComponent();

            Title = Properties.Resources.Export_Name;
            Information = Properties.Resources.Export_SelectFormat;
            DefaultCommand = DialogCommands.Next.Name;

            this.Commands.Add(DialogCommands.Next);
            this.Commands.Add(DialogCommands.Back);
            this.Commands.Add(DialogCommands.Cancel);

            //DVR supported export formats
            System.Array lSupportedFormats;
            System.Array lSupportedNames;
            System.Array lSupportedDescriptions;
            System.Array lSupportedAcceptors;
            System.Array lSupportedOutputExtensions;

            // The arrays are parallel, with index i of each describing the same format. Only the
            // formats and names are used: the i-th name labels the i-th format.
            ClientCapabilities.GetSupportedExportFormats(
                out lSupportedFormats, out lSupportedNames, out lSupportedDescriptions, out lSupportedAcceptors, out lSupportedOutputExtensions);
            // Keyed by display name, so the buttons appear in name order. Add throws on a
            // duplicate name.
            SortedDictionary<string, ExportVideoFormat> map = new SortedDictionary<string, ExportVideoFormat>();            

            for (int i = 0; i < lSupportedFormats.Length; i++)
            {
                map.Add(lSupportedNames.GetValue(i).ToString(), (ExportVideoFormat)lSupportedFormats.GetValue(i));
            }

            // A non-null path adds the EXE choice. Adding the "EXE" key throws if a supported
            // format already uses that name.
            string imediaPath = ClientCapabilities.IMediaPath;
            bool addedExeOption = false;

            if (imediaPath != null)
            {
                map.Add("EXE", ExportVideoFormat.Exe);
                addedExeOption = true;
            }

            foreach (KeyValuePair<string, ExportVideoFormat> entry in map)
            {
                RadioButton radioButtonFileType = new RadioButton();
                radioButtonFileType.Content = entry.Key;
                radioButtonFileType.Tag = entry.Value;
                radioButtonFileType.Height = 15;
                radioButtonFileType.Checked += new RoutedEventHandler(radioButtonFileType_Checked);
                radioButtonFileType.Margin = new System.Windows.Thickness(15, 0, 15, 5);
                // Keyed by format, so two names sharing one format would make Add throw.
                // ShowSendViaEmailOptions looks up the XPA button in this map.
                _radioMap.Add(entry.Value, radioButtonFileType);
                

                // Preselects a button from the stored state. A stored Exe checks the EXE button
                // only when ConvertToExe is set and the option exists.
                if (ExportVideoType == ExportVideoFormat.Exe)
                {
                    if (ConvertToExe && addedExeOption && entry.Key == "EXE")
                    {
                        // Checking the button runs radioButtonFileType_Checked, which stores XPA
                        // and ConvertToExe = true. The next line also stores XPA, so later entries
                        // go through the XPA branch.
                        radioButtonFileType.IsChecked = true;
                        ExportVideoType = ExportVideoFormat.XPA;
                    }
                }
                else if (ExportVideoType == ExportVideoFormat.XPA)
                {
                    // A stored XPA selects the EXE button when ConvertToExe is set, and otherwise
                    // the XPA button itself.
                    if(ConvertToExe && map.ContainsKey("EXE") && entry.Key == "EXE")
                        radioButtonFileType.IsChecked = true;
                    else if(!ConvertToExe && entry.Value == ExportVideoFormat.XPA)
                        radioButtonFileType.IsChecked = true;
                }
                else if (ExportVideoType == entry.Value)
                {
                    radioButtonFileType.IsChecked = true;
                }

                this.wrapPanelFileType.Children.Add(radioButtonFileType);
            }

            

            // One handler serves both Checked and Unchecked. IsChecked is assigned after the
            // handlers are wired, so loading a stored true runs the handler and saves the same
            // value again.
            CheckBox checkBoxCreateCDInfo = new CheckBox();
            checkBoxCreateCDInfo.Content = Properties.Resources.Export_WriteToDvd;
            checkBoxCreateCDInfo.Height = 15;            
            checkBoxCreateCDInfo.Checked += new RoutedEventHandler(checkBoxWriteCd_Checked);
            checkBoxCreateCDInfo.Unchecked += new RoutedEventHandler(checkBoxWriteCd_Checked);            
            checkBoxCreateCDInfo.IsChecked = WriteToCd;
            checkBoxCreateCDInfo.Margin = new System.Windows.Thickness(15, 0, 15, 5);
            this.wrapPanelFileType.Children.Add(checkBoxCreateCDInfo);

            // Runs last because it indexes _radioMap, which is only complete once every format
            // button exists.
            ShowSendViaEmailOptions();
        }
        #endregion

        #region Property
        
        /// <summary>
        /// Export video format type
        /// </summary>
        public static ExportVideoFormat ExportVideoType
        {
            // Static and backed by LocalCache, so every page shares one value. Each set saves the
            // cache immediately.
            get
            {
                return LocalCache.Instance.ExportInfo.ExportType;
            }
            set
            {
                LocalCache.Instance.ExportInfo.ExportType = value;
                LocalCache.Instance.Save();
            }
        }
        #endregion

        #region Events
        
        /// <summary>
        /// Called when 'Write to DVD' checkbox checked.
        /// </summary>
        private void checkBoxWriteCd_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox cb = sender as CheckBox;
                WriteToCd = (cb.IsChecked == true);
            }
        }

        /// <summary>
        /// Called when 'Send via email' checkbox checked.
        /// </summary>
        private void checkBoxSendViaEmail_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox cb = sender as CheckBox;
                // Stores the choice, then reapplies the format lock that depends on it.
                SendViaEmail = (cb.IsChecked == true);
                ShowSendViaEmailOptions();
            }
        }

        /// <summary>
        /// Write to cd selection Property
        /// </summary>
        public static bool WriteToCd
        {
            // Every set saves the cache, as ExportVideoType does.
            get
            {
                return LocalCache.Instance.ExportInfo.ExportToCD;
            }
            set
            {
                LocalCache.Instance.ExportInfo.ExportToCD = value;
                LocalCache.Instance.Save();
            }
        }

        /// <summary>
        /// Send via email selection property
        /// </summary>
        public static bool SendViaEmail
        {
            get
            {
                return LocalCache.Instance.ExportInfo.ExportViaEmail;
            }
            set
            {
                LocalCache.Instance.ExportInfo.ExportViaEmail = value;
                LocalCache.Instance.Save();
            }
        }

        /// <summary>
        /// Convert to exe format selection property
        /// </summary>
        public static bool ConvertToExe
        {
            get
            {
                return LocalCache.Instance.ExportInfo.ExportExe;
            }
            set
            {
                LocalCache.Instance.ExportInfo.ExportExe = value;
                LocalCache.Instance.Save();
            }
        }
        #endregion

        #region Private members

        /// <summary>
        /// Maps each format to its button. It is filled once by the constructor.
        /// </summary>
        private Dictionary<ExportVideoFormat, RadioButton> _radioMap = new Dictionary<ExportVideoFormat, RadioButton>();
        #endregion
               
        #region Callbacks

        private void radioButtonFileType_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                RadioButton rb = sender as RadioButton;
                // Example: picking "EXE" stores XPA with ConvertToExe = true. Picking any other
                // format stores that format and clears ConvertToExe. Buttons in one panel without
                // a GroupName form one group, so only one is checked at a time.
                ExportVideoFormat type = (ExportVideoFormat)rb.Tag;
                ExportVideoType = type;

                if (type == ExportVideoFormat.Exe)
                {
                    ExportVideoType = ExportVideoFormat.XPA;
                    ConvertToExe = true;
                }
                else
                { 
                    ExportVideoType = type;
                    ConvertToExe = false;
                }
            }
        }

        /// <summary>
        /// Updates controls enabled state based on selected parameters.
        /// </summary>
        private void ShowSendViaEmailOptions()
        {
            // Email on disables every format button and checks XPA, which through the Checked
            // handler stores XPA with ConvertToExe = false. Email off re-enables the buttons but
            // leaves the current selection. The lookup throws KeyNotFoundException if XPA has no
            // button.
            if (SendViaEmail)
            {
                EnableRadioButtons(false);
                _radioMap[ExportVideoFormat.XPA].IsChecked = true;
            }
            else
                EnableRadioButtons(true);
        }

        /// <summary>
        /// Enables the collection of radio buttons for export type specified.
        /// </summary>
        private void EnableRadioButtons(bool enable)
        {
            foreach (RadioButton button in _radioMap.Values)
                button.IsEnabled = enable;
        }
        #endregion
    }
}
