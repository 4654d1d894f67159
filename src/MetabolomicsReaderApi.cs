/*
 * Implements the metabolomics data reader on top of the shared reader and supplies the parts that
 * depend on stored user settings. The starting folder and all seven m/z calibration values are
 * kept under Met-prefixed application settings, separate from the LC-MS reader's keys.
 * SaveSettings writes each calibration field and then persists them. LoadCalibrationSettings
 * rebuilds the parameters from the same seven settings, so values saved in one run come back in a
 * later one.
 */
using System.Collections.Generic;
using System.Reflection;
using BrukerClientCommon.Properties;
using Nonlinear.RawDataReader.Interfaces;
using WcfRawDataReaderClient;
using System.Windows.Forms;

namespace BrukerClientCommon
{
    public class MetabolomicsReaderApi : SharedReader, IMetabolomicsDataReader
    {
        
        
        public MetabolomicsReaderApi(bool readProfiledData, string serviceFolder, 
            string serviceExecutable, Assembly executingAssembly, FilterStrengths filterStrengths)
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
            get { return Settings.Default.MetStartingFolder; }
            // Setting this changes the value only in memory; it is written to disk when Save runs,
            // for example at the end of SaveSettings.
            set { Settings.Default.MetStartingFolder = value; }
        }

        protected override void SaveSettings(MzCalibrationParameters calibrator)
        {
            Settings.Default.MetPerformCalibration = calibrator.Calibrate;
            Settings.Default.MetIntensityCutoff = calibrator.IntensityCutoff;
            Settings.Default.MetMzWindow = calibrator.MzWindow;
            Settings.Default.MetCalibrantMz1 = calibrator.CalibrationMz1;
            Settings.Default.MetCalibrantMz2 = calibrator.CalibrationMz2;
            Settings.Default.MetCalibrationCharge1 = calibrator.CalibrationCharge1;
            Settings.Default.MetCalibrationCharge2 = calibrator.CalibrationCharge2;
            // Save persists every changed setting, including any starting-folder change made
            // earlier in this session.
            Settings.Default.Save();
        }

        protected override MzCalibrationParameters LoadCalibrationSettings()
        {
            return new MzCalibrationParameters{
                                                  Calibrate = Settings.Default.MetPerformCalibration, 
                                                  IntensityCutoff = Settings.Default.MetIntensityCutoff, 
                                                  MzWindow = Settings.Default.MetMzWindow, 
                                                  CalibrationMz1 = Settings.Default.MetCalibrantMz1, 
                                                  CalibrationMz2 = Settings.Default.MetCalibrantMz2, 
                                                  CalibrationCharge1 = Settings.Default.MetCalibrationCharge1, 
                                                  CalibrationCharge2 = Settings.Default.MetCalibrationCharge2
                                              };
        }
   }
}
