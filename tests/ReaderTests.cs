/*
 * xUnit builds a fresh instance for each test, so each test gets its own temporary root, which
 * Dispose deletes again. The root holds A.D with a .baf file, B.d with a .yep file, Both.D with
 * both, Plain without the .D extension and Empty.D with no data file. Every data file holds the
 * same text run. The tests drive the folder page directly, OpenFiles through a real wizard that a
 * timer clicks through, CreateSamples, scan reading in three modes, the error for a run the vendor
 * component must read, Streams, and the byte layout of the serialized calibration. Tests that
 * touch Settings.Default change the stored user settings for real.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using BrukerClientCommon;
using BrukerClientCommon.Properties;
using Nonlinear.RawDataReader.Interfaces;
using WcfRawDataReaderClient;
using Xunit;

namespace BrukerClientCommon.Tests
{
    /// <summary>
    /// Drives the library as a host does, over .D runs written in the stand-in raw format. One
    /// class, so that the tests sharing the user settings run one after another.
    /// </summary>
    public class ReaderTests : IDisposable
    {
        /// <summary>
        /// A #scans header comes first, then one line per scan: the retention time, then
        /// m/z:intensity pairs. The first scan has six points, with local intensity maxima at 100.1
        /// (5) and 200.1 (9). The second has three points, with its maximum at 100.1 (7).
        /// </summary>
        private const string Run = "#scans\n1.5 100:1 100.1:5 100.2:2 200:3 200.1:9 200.2:4\n2.5 100:2 100.1:7 100.2:1\n";

        public ReaderTests()
        {
            root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.WriteAllText(Folder("A.D", "analysis.baf"), Run);
            File.WriteAllText(Folder("B.d", "analysis.yep"), Run);
            File.WriteAllText(Folder("Both.D", "analysis.baf"), Run);
            File.WriteAllText(Folder("Both.D", "analysis.yep"), Run);
            File.WriteAllText(Folder("Plain", "analysis.baf"), Run);
            Directory.CreateDirectory(Path.Combine(root, "Empty.D"));
            // Calibrates on 200 within 0.2 m/z, using peaks of intensity 5 or more. The second
            // calibrant stays 0 with charge 0, as the serialization test shows.
            calibration = new MzCalibrationParameters { Calibrate = true, IntensityCutoff = 5, MzWindow = 0.2, CalibrationMz1 = 200, CalibrationCharge1 = 1 };
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void FolderSelectorOffersRunsWithOneDataFileAndKeepsTheFolderOnlyGoingForward()
        {
            var parameters = new ImportParameters();
            var page = new BrukerFolderSelector(parameters, root);
            page.CreateControl();
            var list = Find<CheckedListBox>(page);
            // Plain is left out for lacking the .D extension, and so are Both.D, with two data
            // files, and Empty.D, with none. B.d being offered shows that the extension check
            // ignores case.
            Assert.Equal(new[] { "A.D", "B.d" }, list.Items.Cast<DirectoryInfo>().Select(d => d.Name).OrderBy(n => n));
            Assert.False(page.CanContinue);
            var changes = 0;
            page.ValuesChanged += delegate { changes++; };

            // Checking a run fills parameters.Samples and raises ValuesChanged.
            list.SetItemChecked(list.Items.Cast<DirectoryInfo>().ToList().FindIndex(d => d.Name == "A.D"), true);
            Assert.Equal(Path.Combine(root, "A.D"), parameters.Samples.Single().FullName);
            Assert.True(changes > 0);
            Assert.True(page.CanContinue);

            // Changing the path refreshes the list and drops the selection, so the page can no
            // longer continue.
            Find<DataFolderSelector>(page).FolderPath = Path.Combine(root, "Plain");
            Assert.False(page.CanContinue);
            // Leaving backwards keeps the old starting folder, and only leaving forwards adopts
            // the new one.
            page.Deactivate(WizardDirection.Back);
            Assert.Equal(root, page.StartingFolderPath);
            page.Deactivate(WizardDirection.Next);
            Assert.Equal(Path.Combine(root, "Plain"), page.StartingFolderPath);
        }

        [Fact]
        public void OpenFilesSavesTheFolderAndCalibrationOfTheProteinFlavour()
        {
            var reader = Reader();
            Settings.Default.StartingFolder = root;
            Settings.Default.PerformCalibration = true;
            Settings.Default.CalibrantMz1 = 200;
            // Captured before the wizard, so the sample must carry exactly the calibration read
            // from these unsaved settings.
            var expected = reader.CreateDefaultParameters();

            var sample = OpenWithWizard(reader, true).Single();

            Assert.StartsWith(Path.Combine(root, ""), (string) sample["FileName"]);
            Assert.NotEmpty((string) sample["ImportTag"]);
            Assert.Equal(expected.ImportTag(), sample["ImportTag"]);
            Assert.Equal(expected.Serialize(), sample["Parameters"]);
            // Reload drops unsaved values, so whatever survives it was saved by OpenFiles.
            Settings.Default.Reload();
            Assert.Equal(root, Settings.Default.StartingFolder);
            Assert.Equal(200, Settings.Default.CalibrantMz1);

            // A cancelled wizard saves nothing, so the reload brings root back.
            Settings.Default.StartingFolder = "elsewhere";
            Assert.Empty(OpenWithWizard(reader, false));
            Settings.Default.Reload();
            Assert.Equal(root, Settings.Default.StartingFolder);
        }

        [Fact]
        public void OpenFilesUsesTheSettingsOfTheSmallMoleculeFlavour()
        {
            // The protein values are saved first, so that the reload below can show that the
            // small-molecule wizard left them alone.
            Settings.Default.StartingFolder = "lcms folder";
            Settings.Default.PerformCalibration = true;
            Settings.Default.Save();
            Settings.Default.MetStartingFolder = root;
            Settings.Default.MetPerformCalibration = false;

            var sample = OpenWithWizard(new MetabolomicsDataReader("Service", "Service.exe", GetType().Assembly, FilterStrengths.Low), true).Single();

            // The tag is empty because MetPerformCalibration is false. PerformCalibration being
            // true has no effect on this flavour.
            Assert.Equal(string.Empty, sample["ImportTag"]);
            Settings.Default.Reload();
            Assert.Equal(root, Settings.Default.MetStartingFolder);
            Assert.Equal("lcms folder", Settings.Default.StartingFolder);
            Assert.True(Settings.Default.PerformCalibration);
        }

        [Fact]
        public void CreateSamplesGivesOneSampleAPathWithTheCalibration()
        {
            // Paths keep their order, with one sample each, and all samples share the same
            // parameters and tag.
            var samples = Reader().CreateSamples(calibration, new[] { "x.D", "y.D" }).ToList();

            Assert.Equal(new[] { "x.D", "y.D" }, samples.Select(s => s.FileName));
            Assert.All(samples, s => Assert.Equal(calibration.Serialize(), s.Parameters));
            Assert.All(samples, s => Assert.Equal(calibration.ImportTag(), s.ImportTag));
        }

        [Fact]
        public void ReadsProfiledCentroidedOrBothInterleaved()
        {
            // Read uses run A.D with default, uncalibrated parameters, so m/z values come through
            // unscaled.
            var profiled = Read(ProfiledOrCentroided.Profiled);
            Assert.Equal(new[] { 6, 3 }, profiled.Select(s => ((double[]) s["Mz"]).Length));
            Assert.Equal(new[] { 1.5, 2.5 }, profiled.Select(s => (double) s["RetentionTime"]));
            Assert.Equal("Profiled", details.Attribute("Mode").Value);
            // Low comes from the filter strength that Reader passes.
            Assert.Equal("Low", details.Attribute("FilterStrength").Value);

            var centroided = Read(ProfiledOrCentroided.Centroided);
            // Only the local maxima of the first scan remain: 100.1 and 200.1.
            Assert.Equal(new[] { 100.1, 200.1 }, (double[]) centroided[0]["Mz"]);
            Assert.All(centroided, s => Assert.True((bool) s["Centroided"]));

            var both = Read(ProfiledOrCentroided.Unspecified);
            // Unspecified interleaves the two modes, giving each scan profiled and then the same
            // scan centroided, so the point counts run 6, 2, 3 and 1.
            Assert.Equal(new[] { false, true, false, true }, both.Select(s => (bool) s["Centroided"]));
            Assert.Equal(new[] { 6, 2, 3, 1 }, both.Select(s => ((double[]) s["Mz"]).Length));
        }

        [Fact]
        public void ARunNeedingTheVendorComponentAsksForIt()
        {
            // Four bytes without the #scans header stand for a real vendor file.
            File.WriteAllBytes(Path.Combine(root, "A.D", "analysis.baf"), new byte[] { 0, 1, 2, 3 });

            var error = Assert.Throws<InvalidOperationException>(() => Reader().CreateReader(Path.Combine(root, "A.D"), calibration.Serialize()));

            // The outer message names the component to install, while the class-not-registered
            // error is kept as the inner exception.
            Assert.Contains("CompassXtract 32-bit v3.1.2", error.Message);
            Assert.Contains("012A4BEB-99EC-4A65-A4AF-7D09A20B5034", error.InnerException.Message);
        }

        [Fact]
        public void StreamsOpenTheDataFileOfTheRun()
        {
            // B.d holds only analysis.yep, so exactly one stream comes back, holding the text
            // written in the constructor.
            var stream = Reader().Streams(Path.Combine(root, "B.d"), calibration.Serialize()).Single();
            using (var text = new StreamReader(stream))
            {
                Assert.Equal(Run, text.ReadToEnd());
            }
        }

        [Fact]
        public void CalibrationParametersSerializeInOrderAndTagOnlyCalibration()
        {
            // The layout is an int 1, the calibrate flag, four doubles (cutoff, window, first and
            // second calibrant m/z) and two int charges, with nothing after.
            var reader = new BinaryReader(new MemoryStream(calibration.Serialize()));
            Assert.Equal(1, reader.ReadInt32());
            Assert.True(reader.ReadBoolean());
            Assert.Equal(new[] { 5, 0.2, 200, 0 }, new[] { reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble() });
            Assert.Equal(new[] { 1, 0 }, new[] { reader.ReadInt32(), reader.ReadInt32() });
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);

            // Without Calibrate the tag is empty, even when other values are set. Equal values
            // give equal tags, and a different calibrant gives a different tag.
            Assert.Equal(string.Empty, new MzCalibrationParameters { MzWindow = 0.2 }.ImportTag());
            Assert.Equal(calibration.ImportTag(), new MzCalibrationParameters { Calibrate = true, IntensityCutoff = 5, MzWindow = 0.2, CalibrationMz1 = 200, CalibrationCharge1 = 1 }.ImportTag());
            Assert.NotEqual(calibration.ImportTag(), new MzCalibrationParameters { Calibrate = true, IntensityCutoff = 5, MzWindow = 0.2, CalibrationMz1 = 201, CalibrationCharge1 = 1 }.ImportTag());
        }

        private List<IDictionary<string, object>> Read(ProfiledOrCentroided mode)
        {
            // Each call gets a new reader, so the mode set here affects nothing else.
            var reader = Reader();
            reader.SetProfiledOrCentroided(mode);
            var scans = new List<IDictionary<string, object>>();
            using (var scanReader = reader.CreateReader(Path.Combine(root, "A.D"), new MzCalibrationParameters().Serialize()))
            {
                for (var scan = reader.ReadNextScan(scanReader); scan != null; scan = reader.ReadNextScan(scanReader))
                {
                    scans.Add(reader.PostProcessMSMethods(scanReader, scan));
                }
                // Stored in a field so the calling test can check it after the reader is disposed.
                details = reader.GetConversionDetails(scanReader);
            }
            return scans;
        }

        private LcmsDataReader Reader()
        {
            return new LcmsDataReader("Service", "Service.exe", GetType().Assembly, FilterStrengths.Low);
        }

        /// <summary>
        /// Checks the first offered run and clicks Finish, or clicks Cancel, once the wizard shows.
        /// </summary>
        private static List<IDictionary<string, object>> OpenWithWizard(IGenericDataReader reader, bool finish)
        {
            // OpenFiles blocks in ShowDialog, but the dialog's modal message loop still delivers
            // this WinForms timer's ticks on the same thread. Every 100 ms the handler looks for
            // the open wizard, and when finishing it also waits until the list holds runs.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    var wizard = Application.OpenForms.OfType<WizardForm>().FirstOrDefault();
                    if (wizard != null && (!finish || Find<CheckedListBox>(wizard).Items.Count > 0))
                    {
                        timer.Stop();
                        if (finish)
                        {
                            Find<CheckedListBox>(wizard).SetItemChecked(0, true);
                        }
                        // With a single page the next button already reads Finish, and Cancel
                        // closes the dialog through its DialogResult.
                        All<Button>(wizard).Single(b => b.Text == (finish ? "Finish" : "Cancel")).PerformClick();
                    }
                };
                timer.Start();
                return reader.OpenFiles(null).ToList();
            }
        }

        private static T Find<T>(Control parent) where T : Control
        {
            return All<T>(parent).First();
        }

        private static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            // Searches depth-first, listing a control's descendants before the control itself, and
            // Find takes the first match.
            return parent.Controls.Cast<Control>().SelectMany(c => All<T>(c).Concat(c is T ? new[] { (T) c } : new T[0]));
        }

        private string Folder(string name, string file)
        {
            // Creates the run folder if needed and returns the path of a file inside it.
            return Path.Combine(Directory.CreateDirectory(Path.Combine(root, name)).FullName, file);
        }

        private readonly string root;
        private readonly MzCalibrationParameters calibration;
        private XElement details;
    }
}
