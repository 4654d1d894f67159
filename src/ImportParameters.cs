/*
 * Holds what the import wizard gathers: the picked samples, which start empty rather than null,
 * and default m/z calibration settings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BrukerClientCommon
{
    public class ImportParameters
    {
        public ImportParameters()
        {
            CalibrationParameters = new MzCalibrationParameters();
            Samples = Enumerable.Empty<FileSystemInfo>();
        }

        public IEnumerable<FileSystemInfo> Samples { get; set; }

        public MzCalibrationParameters CalibrationParameters { get; set; }
    }
}
