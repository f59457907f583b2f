/*
 * Edits the on-screen display settings of one or more render panel items and either applies the
 * edit to them all or restores what each had before. Assigning SelectedRenderPanelItems must come
 * first: it points the hosted editor at each item's video overlay in turn and keeps a copy of each
 * overlay's settings. Setting RestoreOSD then either writes those copies back or copies the
 * editor's current settings to every selected item's overlay. Dispose empties the selection and
 * releases the editor and its host.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ObraNia.Sources;
using ObraNia.Sources.UI;


namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for ManageOSDSettingsDialog.xaml
    /// </summary>
    public partial class ManageOSDSettingsDialog : ObraNia.UI.Windows.TaskDialog, IDisposable
    {
        /// <summary>
        /// The editor hosted in the dialog.
        /// </summary>
        private OSDEditor _editor;

        /// <summary>
        /// a map of the VideoOverlays to their original settings.
        /// </summary>
        private Dictionary<IVideoOverlay, VideoOSDSettings> _originalSettings =
            new Dictionary<IVideoOverlay, VideoOSDSettings>();

        /// <summary>
        /// Sets the dialog text and icon, adds Ok and Cancel with Ok as the default, and puts a new
        /// OSD editor into the host; the width is fixed at 705.
        /// </summary>
        public ManageOSDSettingsDialog()
        {
            InitializeComponent();

            base.Title = Syraro.Properties.Resources.ManageOSDSetting_WindowTitle;
            base.Icon = Syraro.App.CreateImageSource("ManageOSDSettings_Image.png");
            base.MainInstruction = Syraro.Properties.Resources.ManageOSDSetting_MainInstruction;
            base.Information = Syraro.Properties.Resources.ManageOSDSetting_Content;

            base.Commands.Add(ObraNia.UI.Windows.DialogCommands.Ok);
            base.Commands.Add(ObraNia.UI.Windows.DialogCommands.Cancel);
            base.DefaultCommand = ObraNia.UI.Windows.DialogCommands.Ok.Name;

            this._editor = new OSDEditor();
            this._editorHost.Child = this._editor;
            this._editor.Orientation = System.Windows.Forms.Orientation.Horizontal;

            this.Width = 705;
        }

        /// <summary>
        /// Represents the <see cref="RenderPanelItem"/> elements 
        /// that the OSD settings apply to.
        /// </summary>
        RenderPanelItem[] _selectedRenderPanelItems = null;

        /// <summary>
        /// For each item the setter points the editor at that item's overlay and copies the
        /// editor's settings into a fresh object stored under the overlay. The editor ends on the
        /// last item's overlay, so its settings are what the user starts from. Copies accumulate
        /// across assignments, and an overlay already in the map makes Add throw.
        /// </summary>
        public RenderPanelItem[] SelectedRenderPanelItems
        {
            get
            {
                return this._selectedRenderPanelItems;
            }

            set
            {
                this._selectedRenderPanelItems = value;

                foreach (RenderPanelItem panelItem in _selectedRenderPanelItems)
                {
                    VideoOSDSettings tempSettings = new VideoOSDSettings();

                    _editor.VideoOverlay = panelItem.StreamRenderInfos.FindVideoOverlayByRenderDestination(panelItem.RenderDestination);
                    // No clone available, manually create 
                    _editor.OSDSettings.CopyTo(tempSettings);
                    _originalSettings.Add(_editor.VideoOverlay, tempSettings);
                }
            }
        }

        /// <summary>
        /// Write-only. True writes each stored copy back to its own overlay; false copies the
        /// editor's one set of settings to all selected items. Example: with two items selected,
        /// true gives each its own earlier settings, false gives both the same edited settings.
        /// </summary>
        public bool RestoreOSD
        {
            set
            {
                // Reset the settings back to the original settings.
                if (value)
                {
                    foreach (var kvp in _originalSettings)
                    {
                        VideoOSDSettings settings       = kvp.Value;
                        IVideoOverlay videoOverlay      = kvp.Key;
                        // Clone not available, copy manually.
                        settings.CopyTo(videoOverlay);
                    }
                }
                else
                {
                    // Looks each overlay up again from the item's render destination rather than
                    // using the stored map keys, so it depends on SelectedRenderPanelItems having
                    // been set.
                    foreach (RenderPanelItem panelItem in this.SelectedRenderPanelItems)
                    {
                        _editor.OSDSettings.CopyTo(panelItem.StreamRenderInfos.FindVideoOverlayByRenderDestination(panelItem.RenderDestination));
                    }
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposing the editor before clearing the host's child releases the editor while it is
        /// still hosted; both fields are nulled so a repeat call skips them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The setter's loop runs no iterations for an empty array, so this only replaces
                // the selection; the stored copies remain.
                this.SelectedRenderPanelItems = new RenderPanelItem[] { };
                if (this._editor != null)
                {
                    this._editor.Dispose();
                    this._editor = null;
                }

                if (this._editorHost != null)
                {
                    this._editorHost.Child = null;
                    this._editorHost.Dispose();
                    this._editorHost = null;
                }
            }
        }

        
        #endregion
    }
}
