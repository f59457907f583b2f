using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FileBurner.Interop;

namespace FileBurner
{
    /// <summary>
    /// Burns queued files to a disc for the application: finds the disc recorders, lets the user
    /// pick one, and burns in the background through Core. Its events are raised with this
    /// burner as sender, on the burn's worker thread.
    /// </summary>
    public class FileBurner
    {
        private readonly Core _core;

        /// <summary>
        /// Set when the last burn completed without an error; GetError then reports BURN_FINISHED.
        /// </summary>
        private volatile bool _burnFinished;

        public event ErrHandler ErrorOccurred;
        public event ProgressChangedHandlerExt BurnProgressChanged;
        public event EventHandler BurnComplete;

        /// <summary>
        /// Creates a burner and looks for the disc recorders. owner is the window the burn is
        /// started from; the burner opens no window of its own for it.
        /// </summary>
        public FileBurner(object owner)
        {
            _core = new Core();
            _core.ErrorOccurred += (obj, err, details) => ErrorOccurred?.Invoke(this, err, details);
            _core.BurnProgressChanged += (obj, percent, status) => BurnProgressChanged?.Invoke(this, percent, status);
            _core.BurnComplete += (obj, e) =>
            {
                // A burn refused at the start also completes, with its error set.
                _burnFinished = _core.GetError() == Err.NO_ERROR;
                BurnComplete?.Invoke(this, e);
            };
        }

        /// <summary>
        /// The disc recorders found when this burner was created.
        /// </summary>
        public List<MsftDiscRecorder2> GetDiscRecorders()
        {
            return _core.GetDiscRecorders;
        }

        /// <summary>
        /// Asks the user which of several recorders to burn with. Returns null if the user cancels.
        /// </summary>
        public static MsftDiscRecorder2 SelectRecorder(List<MsftDiscRecorder2> recorders)
        {
            using (Form form = new Form())
            {
                ListBox list = new ListBox { Dock = DockStyle.Fill };
                foreach (MsftDiscRecorder2 recorder in recorders)
                {
                    list.Items.Add(Core.RecorderFriendlyName(recorder));
                }
                list.SelectedIndex = 0;
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Text = "Select a disc recorder";
                form.StartPosition = FormStartPosition.CenterScreen;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.AcceptButton = ok;
                form.Controls.Add(list);
                form.Controls.Add(ok);
                if (form.ShowDialog() != DialogResult.OK || list.SelectedIndex < 0)
                {
                    return null;
                }
                return recorders[list.SelectedIndex];
            }
        }

        /// <summary>
        /// Queues a file to burn; a path that does not exist is ignored.
        /// </summary>
        public void AddFile(string filePath)
        {
            _core.AddFile(filePath);
        }

        /// <summary>
        /// Starts burning the queued files with options. BurnComplete is raised when the burn ends
        /// or is refused; GetError then tells which.
        /// </summary>
        public void BurnDisk(Options options)
        {
            _burnFinished = false;
            _core.BurnDisk(options);
        }

        public void CloseDiscRecorders()
        {
            _core.CloseDiscRecorders();
        }

        /// <summary>
        /// BURN_FINISHED after a burn that completed without an error, else the error set, if any.
        /// </summary>
        public Err GetError()
        {
            return _burnFinished ? Err.BURN_FINISHED : _core.GetError();
        }
    }
}
