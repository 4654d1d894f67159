/*
 * Lets the user pick runs in a wizard seeded with the calibration that a subclass loads from its
 * settings. The chosen folder and calibration are saved back only after the wizard finishes with
 * OK. Each chosen path becomes a dictionary of FileName, serialized Parameters and ImportTag, all
 * built from the same calibration. CreateReader later opens a scan reader for each run through a
 * service client at servicePath, in a profiled or centroided mode fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Nonlinear.RawDataReader.Interfaces;
using WcfRawDataReaderClient;

namespace BrukerClientCommon
{
    /// <summary>
    /// Shared part of both flavours: picks the runs in the wizard and reads them through the
    /// extraction service, which lies in serviceFolder beside the executing assembly.
    /// </summary>
    public abstract class SharedReader
    {
        protected SharedReader(bool readProfiledData, string serviceFolder, string serviceExecutable,
            Assembly executingAssembly, FilterStrengths filterStrengths)
        {
            this.readProfiledData = readProfiledData;
            // For serviceFolder Service and executable RawDataService.exe, this gives the
            // assembly's own folder, then Service, then RawDataService.exe.
            servicePath = Path.Combine(Path.GetDirectoryName(executingAssembly.Location), serviceFolder, serviceExecutable);
            this.filterStrengths = filterStrengths;
        }

        public abstract IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent);

        public abstract string StartingFolderPath { get; set; }

        protected abstract void SaveSettings(MzCalibrationParameters calibrator);

        protected abstract MzCalibrationParameters LoadCalibrationSettings();

        /// <summary>
        /// Nothing is saved when the wizard is cancelled.
        /// </summary>
        protected IEnumerable<IDictionary<string, object>> GenericOpenFiles(IWin32Window parent, string title)
        {
            // The wizard page edits this object in place, and the same object is what gets saved
            // and serialized afterwards.
            var parameters = new ImportParameters { CalibrationParameters = LoadCalibrationSettings() };
            var page = new BrukerFolderSelector(parameters, StartingFolderPath);
            using (var wizard = new WizardForm(title, page))
            {
                if (wizard.ShowDialog(parent) != DialogResult.OK)
                {
                    return new List<IDictionary<string, object>>();
                }
            }
            // The folder is read from the page after the dialog has closed.
            StartingFolderPath = page.StartingFolderPath;
            SaveSettings(parameters.CalibrationParameters);
            // ToList builds every sample dictionary now, not again each time the caller enumerates
            // the result.
            return CreateSamples(parameters.CalibrationParameters, parameters.Samples.Select(s => s.FullName))
                .Select(s => new Dictionary<string, object>
                {
                    { "FileName", s.FileName },
                    { "Parameters", s.Parameters },
                    { "ImportTag", s.ImportTag }
                })
                .ToList();
        }

        public MzCalibrationParameters CreateDefaultParameters()
        {
            return LoadCalibrationSettings();
        }

        public IEnumerable<ISampleSelectedForImport> CreateSamples(MzCalibrationParameters parameters, IEnumerable<string> paths)
        {
            // Serialize and ImportTag run once per path. An empty path list gives an empty list.
            return paths.Select(p => new SampleSelectedForImport(p, parameters.Serialize(), parameters.ImportTag())).ToList();
        }

        public IDisposable CreateReader(string fileName, byte[] parameters)
        {
            var client = new RawDataServiceClient(servicePath, filterStrengths);
            // Each call makes a new client, and the profiled flag comes from the constructor, not
            // from the caller.
            return new ApplicationSideDictionaryScanReader(client.CreateScanReader(fileName, parameters, readProfiledData));
        }

        public IEnumerable<Stream> Streams(string fileName, byte[] parameters)
        {
            // fileName is treated as the run folder. All data-file streams are opened before
            // returning, and the caller disposes each one.
            return BrukerFolderSelector.DataFiles(new DirectoryInfo(fileName)).Select(f => f.OpenRead()).ToList();
        }

        private readonly bool readProfiledData;
        private readonly string servicePath;
        private readonly FilterStrengths filterStrengths;
    }
}
