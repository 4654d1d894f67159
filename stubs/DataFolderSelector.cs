// Stand-in for the folder picker of the maker's client library (WcfRawDataReaderClient), which
// can't be had here: a path box with a Browse button over a checked list of sample folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WcfRawDataReaderClient
{
    public class IsASampleFolderArgs : EventArgs
    {
        public DirectoryInfo Folder { get; set; }
        public bool IsASampleFolder { get; set; }
    }

    /// <summary>
    /// Offers the subfolders of FolderPath that have the set extension and that IsASampleFolder
    /// accepts; the list is refreshed when the path changes and when the control is loaded.
    /// </summary>
    public class DataFolderSelector : UserControl
    {
        public DataFolderSelector()
        {
            var top = new Panel { Dock = DockStyle.Top, Height = 24 };
            pathBox.Dock = DockStyle.Fill;
            browseButton.Dock = DockStyle.Right;
            browseButton.Text = "Browse...";
            top.Controls.Add(pathBox);
            top.Controls.Add(browseButton);
            folderList.Dock = DockStyle.Fill;
            folderList.CheckOnClick = true;
            folderList.DisplayMember = "Name";
            Controls.Add(folderList);
            Controls.Add(top);
            pathBox.TextChanged += delegate { RefreshFolders(); };
            browseButton.Click += browseButton_Click;
            folderList.ItemCheck += folderList_ItemCheck;
        }

        public string FolderPath
        {
            get { return pathBox.Text; }
            set { pathBox.Text = value; }
        }

        public IEnumerable<FileSystemInfo> SelectedSamples
        {
            get { return selected; }
        }

        public event EventHandler<IsASampleFolderArgs> IsASampleFolder;

        public event EventHandler FolderSelectionChanged;

        public void SetFolderExtension(string extension)
        {
            folderExtension = extension;
            RefreshFolders();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RefreshFolders();
        }

        private void RefreshFolders()
        {
            folderList.Items.Clear();
            selected.Clear();
            if (Directory.Exists(FolderPath))
            {
                foreach (var folder in new DirectoryInfo(FolderPath).GetDirectories()
                             .Where(f => string.Equals(f.Extension, folderExtension, StringComparison.OrdinalIgnoreCase)))
                {
                    var args = new IsASampleFolderArgs { Folder = folder, IsASampleFolder = true };
                    if (IsASampleFolder != null)
                    {
                        IsASampleFolder(this, args);
                    }
                    if (args.IsASampleFolder)
                    {
                        folderList.Items.Add(folder);
                    }
                }
            }
            OnFolderSelectionChanged();
        }

        private void folderList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            var folder = (DirectoryInfo) folderList.Items[e.Index];
            selected.Remove(folder);
            if (e.NewValue == CheckState.Checked)
            {
                selected.Add(folder);
            }
            OnFolderSelectionChanged();
        }

        private void OnFolderSelectionChanged()
        {
            if (FolderSelectionChanged != null)
            {
                FolderSelectionChanged(this, EventArgs.Empty);
            }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = FolderPath })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    FolderPath = dialog.SelectedPath;
                }
            }
        }

        private readonly TextBox pathBox = new TextBox();
        private readonly Button browseButton = new Button();
        private readonly CheckedListBox folderList = new CheckedListBox();
        private readonly List<FileSystemInfo> selected = new List<FileSystemInfo>();
        private string folderExtension = string.Empty;
    }
}
