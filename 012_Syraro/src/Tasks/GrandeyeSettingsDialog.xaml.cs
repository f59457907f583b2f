/*
 * Hosts a Windows Forms Grandeye settings editor inside a task dialog with OK and Cancel.
 * `Orientation` and `ViewType` pass straight through to the editor, so they must not be used after
 * `Dispose` has nulled it.
 */
using ObraNia.UI.Windows;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

// References
using GEsetting = ObraNia.Sources.UI.Controls.GrandeyeSettingEditor.GEsettings;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for GrandeyeSettingsDialog.xaml
    /// </summary>
    public partial class GrandeyeSettingsDialog : TaskDialog, IDisposable
    {
        /// <summary>
        /// Created in the constructor and placed in `_editorHost`; disposed and nulled in
        /// `Dispose`.
        /// </summary>
        GEsetting _editor;

        public GrandeyeSettingsDialog()
        {
            InitializeComponent();

            Title = Properties.Resources.GrandeyeSettings_WindowTitle;
            Commands.Add(DialogCommands.Ok);
            Commands.Add(DialogCommands.Cancel);

            DefaultCommand = DialogCommands.Ok.Name;
            ShowInTaskbar = false;

            _editor = new GEsetting();
            _editorHost.Child = _editor;
        }

        #region Public Properties
        /// <summary>
        /// Reads and writes the hosted editor directly; the value is not cached in the dialog.
        /// </summary>
        public int Orientation
        {
            get { return _editor.Orientation; }
            set { _editor.Orientation = value; }
        }

        public int ViewType
        {
            get { return _editor.ViewType; }
            set { _editor.ViewType = value; }
        }
        #endregion

        #region IDisposable Implementation
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the editor before detaching and disposing its host. The null checks make a
        /// second `Dispose` call do nothing.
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
    }
}
