using System;
using System.Drawing;
using System.Windows.Forms;

namespace ServerCacheConversionWizard
{
    /// <summary>
    /// Step 1 of the wizard: the list of legacy server files (RVClient.dat, DSServers.ini) to
    /// convert, in the order they are converted, with buttons to add and remove files.
    /// </summary>
    public class SourceListPanel : UserControl
    {
        private readonly Button _btnAdd;
        private readonly Button _btnRemove;
        /// <summary>
        /// Created once and reused by every Add, with several files selectable per pick.
        /// </summary>
        private readonly OpenFileDialog _openFileDialog;

        public SourceListPanel()
        {
            Size = new Size(473, 190);
            SourceFileList = new ListBox();
            SourceFileList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            SourceFileList.HorizontalScrollbar = true;
            // With IntegralHeight off, the list fills exactly its anchored height instead of
            // snapping to whole rows.
            SourceFileList.IntegralHeight = false;
            SourceFileList.Location = new Point(0, 0);
            // MultiExtended lets Shift and Ctrl select several files to remove at once.
            SourceFileList.SelectionMode = SelectionMode.MultiExtended;
            SourceFileList.Size = new Size(385, 190);
            SourceFileList.TabIndex = 0;

            _btnAdd = new Button();
            _btnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnAdd.Location = new Point(395, 0);
            _btnAdd.Size = new Size(75, 23);
            _btnAdd.TabIndex = 1;
            _btnAdd.Text = "Add...";
            _btnAdd.UseVisualStyleBackColor = true;
            _btnAdd.Click += btnAdd_Click;

            _btnRemove = new Button();
            _btnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnRemove.Location = new Point(395, 29);
            _btnRemove.Size = new Size(75, 23);
            _btnRemove.TabIndex = 2;
            _btnRemove.Text = "Remove";
            _btnRemove.UseVisualStyleBackColor = true;
            _btnRemove.Click += btnRemove_Click;

            _openFileDialog = new OpenFileDialog();
            _openFileDialog.Filter = "Server lists (RVClient.dat;DSServers.ini)|RVClient.dat;DSServers.ini|All files (*.*)|*.*";
            _openFileDialog.Multiselect = true;

            Controls.Add(SourceFileList);
            Controls.Add(_btnAdd);
            Controls.Add(_btnRemove);
        }

        /// <summary>
        /// The chosen files; each item is a full path.
        /// </summary>
        public ListBox SourceFileList { get; private set; }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (_openFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            foreach (string fileName in _openFileDialog.FileNames)
            {
                // A path already listed is skipped, so each file appears once and keeps its first
                // place in the conversion order. Paths compare as exact strings.
                if (!SourceFileList.Items.Contains(fileName))
                    SourceFileList.Items.Add(fileName);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Each removal also drops the item from SelectedItems, so the loop always takes the
            // first remaining selection until none is left, rather than enumerating a collection
            // it is changing.
            while (SourceFileList.SelectedItems.Count > 0)
                SourceFileList.Items.Remove(SourceFileList.SelectedItems[0]);
        }
    }
}
