/*
 * Modal settings dialog with OK and Cancel commands that hosts a DragonflySettings editor control
 * inside the host element _editorHost. Each public property forwards its get and set to the
 * matching editor property, so the dialog keeps no copy of the values. A caller fills the
 * properties, shows the dialog, and reads the properties back, all before disposing it, because
 * Dispose releases and nulls the editor.
 */
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.Sources.UI.Controls.DragonflySettingEditor;

using System;
using System.Diagnostics.CodeAnalysis;

using Integral.Common.Persistence;
using ObraNia.UI.Windows;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using DSGraphSupport;

namespace Syraro.Tasks
{
    [ExcludeFromCodeCoverage]
    public partial class DragonflySettingsDialog : TaskDialog, IDisposable
    {
        #region Constructor

        public DragonflySettingsDialog()
        {
            // The generated components must exist before _editorHost is used below.
            InitializeComponent();

            Title = Properties.Resources.DragonflySettings_WindowTitle;

            // Add commands.
            Commands.Add(DialogCommands.Ok);
            Commands.Add(DialogCommands.Cancel);

            // OK is named as the default command, and the task compares the ShowDialog result with
            // this command's Name.
            DefaultCommand = DialogCommands.Ok.Name;

            // The dialog is kept off the taskbar and is shown against an owner window by the task.
            this.ShowInTaskbar = false;
            _editor = new ObraNia.Sources.UI.Controls.DragonflySettingEditor.DragonflySettings();
            // The editor becomes the host's child, so its values are what the properties below
            // read and write.
            _editorHost.Child = _editor;
        }

        /// <summary>
        /// The view type comes straight from the player's settings interface, not from the local
        /// cache.
        /// </summary>
        public int ViewType
        {
            get
            {
                return _editor.ViewType;
            }

            set
            {
                _editor.ViewType = value;
            }
        }

        public int PtzLimit
        {
            get
            {
                return _editor.PtzLimit;
            }

            set
            {
                _editor.PtzLimit = value;
            }
        }

        /// <summary>
        /// The task turns a player value of 2 into 0 before setting this property.
        /// </summary>
        public int RenderingOptimization
        {
            get
            {
                return _editor.RenderingOptimization;
            }

            set
            {
                _editor.RenderingOptimization = value;
            }
        }

        /// <summary>
        /// This int is used as a flag: the task writes 1 or 0 from a cached boolean and treats only
        /// 1 as true when saving.
        /// </summary>
        public int ToggleViewOnDoubleClick
        {
            get
            {
                return _editor.ToggleViewOnDoubleClick;
            }

            set
            {
                _editor.ToggleViewOnDoubleClick = value;
            }
        }

        public int ToggleViewOnZoom
        {
            get
            {
                return _editor.ToggleViewOnZoom;
            }

            set
            {
                _editor.ToggleViewOnZoom = value;
            }
        }

        /// <summary>
        /// The zoom thresholds are passed through as plain integers, with no range check at this
        /// level.
        /// </summary>
        public int ZoomInThreshold
        {
            get
            {
                return _editor.ZoomInThreshold;
            }

            set
            {
                _editor.ZoomInThreshold = value;
            }
        }

        public int ZoomOutThreshold
        {
            get
            {
                return _editor.ZoomOutThreshold;
            }

            set
            {
                _editor.ZoomOutThreshold = value;
            }
        }

        /// <summary>
        /// The overlay options below are 0/1 flags like the toggles, converted by the task to and
        /// from the cached booleans.
        /// </summary>
        public int ShowNameOverlay
        {
            get
            {
                return _editor.ShowNameOverlay;
            }

            set
            {
                _editor.ShowNameOverlay = value;
            }
        }

        public int ShowDateOverlay
        {
            get
            {
                return _editor.ShowDateOverlay;
            }

            set
            {
                _editor.ShowDateOverlay = value;
            }
        }

        public int ShowTimeOverlay
        {
            get
            {
                return _editor.ShowTimeOverlay;
            }

            set
            {
                _editor.ShowTimeOverlay = value;
            }
        }

        public int ShowMilliseconds
        {
            get
            {
                return _editor.ShowMilliseconds;
            }

            set
            {
                _editor.ShowMilliseconds = value;
            }
        }

        public int OverlayFontSelection
        {
            get
            {
                return _editor.OverlayFontSelection;
            }

            set
            {
                _editor.OverlayFontSelection = value;
            }
        }

        /// <summary>
        /// When the cached font name is null, the task fills this with the name reported by the
        /// player.
        /// </summary>
        public string OverlayFontName
        {
            get
            {
                return _editor.OverlayFontName;
            }

            set
            {
                _editor.OverlayFontName = value;
            }
        }

        public int OverlayFontSize
        {
            get
            {
                return _editor.OverlayFontSize;
            }

            set
            {
                _editor.OverlayFontSize = value;
            }
        }




        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing path releases anything. The host's child is detached before the host
        /// is disposed, and both fields are nulled so a second call does nothing; after this, the
        /// forwarding properties can no longer be used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_editor != null)
                {
                    _editor.Dispose();
                    _editor = null;
                }
                if (_editorHost != null)
                {
                    _editorHost.Child = null;
                    _editorHost.Dispose();
                    _editorHost = null;
                }
            }
        }

        #endregion

        #region Data Members


        /// <summary>
        /// This field is created in the constructor and released in Dispose.
        /// </summary>
        private DragonflySettings _editor;
        #endregion
    }
}
