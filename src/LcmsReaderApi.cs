/*
 * Implements the LC-MS data reader on top of the shared reader and supplies the parts that depend
 * on stored user settings. The starting folder and all seven m/z calibration values live in the
 * application settings. SaveSettings writes each calibration field and then persists them.
 * LoadCalibrationSettings rebuilds the parameters from the same seven settings. These keys are
 * separate from the metabolomics reader's Met-prefixed keys, so the two kinds of import keep
 * independent defaults.
 */
using System.Collections.Generic;
using System.Reflection;
using BrukerClientCommon.Properties;
using Nonlinear.RawDataReader.Interfaces;
using WcfRawDataReaderClient;
using System.Windows.Forms;

namespace BrukerClientCommon
{
    public class LcmsReaderApi : SharedReader, ILcmsDataReader
    {
        public LcmsReaderApi(bool readProfiledData, string serviceFolder, string serviceExecutable,
            Assembly executingAssembly, FilterStrengths filterStrengths)
            : base(readProfiledData, serviceFolder, serviceExecutable, executingAssembly, filterStrengths) 
        {
        }

        public override IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent)
        {
            // Opening files is handed to the shared reader's generic routine.
            return GenericOpenFiles(parent, string.Empty);
        }

        public override string StartingFolderPath
        {
            get { return Settings.Default.StartingFolder; }
            // Setting this changes the value only in memory; it is written to disk when Save runs,
            // for example at the end of SaveSettings.
            set { Settings.Default.StartingFolder = value; }
        }

        protected override void SaveSettings(MzCalibrationParameters calibrator)
        {
            Settings.Default.PerformCalibration = calibrator.Calibrate;
            Settings.Default.IntensityCutoff = calibrator.IntensityCutoff;
            Settings.Default.MzWindow = calibrator.MzWindow;
            Settings.Default.CalibrantMz1 = calibrator.CalibrationMz1;
            Settings.Default.CalibrantMz2 = calibrator.CalibrationMz2;
            Settings.Default.CalibrationCharge1 = calibrator.CalibrationCharge1;
            Settings.Default.CalibrationCharge2 = calibrator.CalibrationCharge2;
            // Save persists every changed setting, including any starting-folder change made
            // earlier in this session.
            Settings.Default.Save();
        }

        protected override MzCalibrationParameters LoadCalibrationSettings()
        {
            return new MzCalibrationParameters{
                                                  Calibrate = Settings.Default.PerformCalibration, 
                                                  IntensityCutoff = Settings.Default.IntensityCutoff, 
                                                  MzWindow = Settings.Default.MzWindow, 
                                                  CalibrationMz1 = Settings.Default.CalibrantMz1, 
                                                  CalibrationMz2 = Settings.Default.CalibrantMz2, 
                                                  CalibrationCharge1 = Settings.Default.CalibrationCharge1, 
                                                  CalibrationCharge2 = Settings.Default.CalibrationCharge2
                                              };
        }
   }
}
