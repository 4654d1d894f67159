/*
 * Provides a wizard page where the user picks sample folders with a .D extension, using a
 * folder-selector control that fills the page. The selector raises IsASampleFolder to ask whether
 * a folder counts as a sample. The answer is yes only when exactly one analysis.baf or
 * analysis.yep file sits directly in that folder. Each change of selection copies the selected
 * samples into the shared ImportParameters and raises ValuesChanged. The page allows continuing
 * once at least one sample is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WcfRawDataReaderClient;

namespace BrukerClientCommon
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Nonlinear.Tools.FxCop.Rules", "Nld1004:AvoidUninstantiatedClasses", Justification="But it is instantiated!")]
    public class BrukerFolderSelector : UserControl, IWizardPage
    {
        public BrukerFolderSelector(ImportParameters parameters, string startingFolderPath)
        {
            StartingFolderPath = startingFolderPath;
            InitializeComponent();
            this.parameters = parameters;
            // Must come after InitializeComponent, which creates dataFolderSelector; before that
            // call the field is still null.
            dataFolderSelector.FolderPath = StartingFolderPath;
            dataFolderSelector.SetFolderExtension(".D");
            dataFolderSelector.IsASampleFolder += dataFolderSelector_IsASampleFolder;
            dataFolderSelector.FolderSelectionChanged += dataFolderSelector_FolderSelectionChanged;
        }

        void dataFolderSelector_FolderSelectionChanged(object sender, EventArgs e)
        {
            // ToList takes a snapshot, so the parameters keep the selection as it stood at this
            // event rather than a live view of the selector.
            parameters.Samples = SelectedSamples.ToList();
            if (ValuesChanged != null)
            {
                ValuesChanged(this, new EventArgs());
            }
        }

        static void dataFolderSelector_IsASampleFolder(object sender, IsASampleFolderArgs e)
        {
            // A folder holding both files, or neither, is not a sample. For example, analysis.baf
            // plus analysis.yep gives a count of 2, which fails the check.
            e.IsASampleFolder = DataFiles(e.Folder).Count() == 1;
        }

        public static IEnumerable<FileInfo> DataFiles(DirectoryInfo topFolder)
        {
            var fileInfos = new List<FileInfo>();
            // Only the folder's own top level is searched, for these exact names, and .baf matches
            // come before .yep matches.
            fileInfos.AddRange(topFolder.GetFiles("analysis.baf"));
            fileInfos.AddRange(topFolder.GetFiles("analysis.yep"));
            return fileInfos;
        }

        public IEnumerable<FileSystemInfo> SelectedSamples
        {
            get { return dataFolderSelector.SelectedSamples; }
        }

        public string StartingFolderPath { get; private set; }
        private readonly ImportParameters parameters;

        public UserControl PageControl
        {
            get { return this; }
        }

        public string Title
        {
            get { return "Select samples"; }
        }

        public string Subtitle
        {
            get { return "Select folders containing .baf or .yep files"; }
        }

        public bool CanContinue
        {
            get { return SelectedSamples.Any(); }
        }

        public bool IsRelevant
        {
            get { return true; }
        }

        public bool Deactivate(WizardDirection direction)
        {
            // Only moving forward stores the folder the user browsed to as the new starting path;
            // going back leaves it unchanged. Leaving the page is always allowed.
            if (direction == WizardDirection.Next)
            {
                StartingFolderPath = dataFolderSelector.FolderPath;
            }
            return true;
        }

        public void Activate(WizardDirection direction)
        {
        }

        public event EventHandler ValuesChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataFolderSelector = new WcfRawDataReaderClient.DataFolderSelector();
            this.SuspendLayout();
            // 
            // dataFolderSelector
            // 
            this.dataFolderSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataFolderSelector.Location = new System.Drawing.Point(0, 0);
            this.dataFolderSelector.Name = "dataFolderSelector";
            this.dataFolderSelector.Size = new System.Drawing.Size(592, 451);
            this.dataFolderSelector.TabIndex = 1;
            // 
            // BrukerFolderSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataFolderSelector);
            this.Name = "BrukerFolderSelector";
            this.Size = new System.Drawing.Size(592, 451);
            this.ResumeLayout(false);

        }


        private IContainer components;
        private WcfRawDataReaderClient.DataFolderSelector dataFolderSelector;
    }
}
