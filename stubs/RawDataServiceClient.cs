// Stand-in for the maker's client library (WcfRawDataReaderClient), for the extraction service it
// drives and for the vendor's reader behind that service, none of which can be had here. It runs in
// process and reads the stand-in raw format that README.md describes; any other file stands for a
// real vendor file and fails as the service does when the vendor component is missing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Nonlinear.RawDataReader.Interfaces;

namespace WcfRawDataReaderClient
{
    public enum FilterStrengths
    {
        None,
        Low,
        Medium,
        High
    }

    public class RawDataServiceClient
    {
        public RawDataServiceClient(string servicePath, FilterStrengths filterStrengths)
        {
            this.servicePath = servicePath;
            this.filterStrengths = filterStrengths;
        }

        /// <summary>
        /// Reads the run at once, so that a missing or unreadable file fails here.
        /// </summary>
        public IScanReader<ISingleBinExportedScan> CreateScanReader(string runFolder, byte[] parameters, bool profiled)
        {
            var file = new[] { "analysis.baf", "analysis.yep" }.Select(n => Path.Combine(runFolder, n)).FirstOrDefault(File.Exists)
                       ?? Path.Combine(runFolder, "analysis.baf");
            var lines = File.ReadAllLines(file);
            if (lines.Length == 0 || lines[0].Trim() != "#scans")
            {
                throw new InvalidOperationException("Retrieving the COM class factory for component with CLSID {012A4BEB-99EC-4A65-A4AF-7D09A20B5034} failed due to the following error: 80040154 Class not registered (Exception from HRESULT: 0x80040154 (REGDB_E_CLASSNOTREG)).");
            }
            var reader = new BinaryReader(new MemoryStream(parameters));
            reader.ReadInt32();
            var calibrate = reader.ReadBoolean();
            var cutoff = reader.ReadDouble();
            var window = reader.ReadDouble();
            var calibrants = new[] { reader.ReadDouble(), reader.ReadDouble() };
            var details = new XElement("ConversionDetails",
                new XAttribute("Service", servicePath),
                new XAttribute("Mode", profiled ? "Profiled" : "Centroided"),
                new XAttribute("FilterStrength", filterStrengths),
                new XAttribute("Calibrate", calibrate),
                new XAttribute("IntensityCutoff", cutoff),
                new XAttribute("MzWindow", window),
                new XAttribute("CalibrationMz1", calibrants[0]),
                new XAttribute("CalibrationMz2", calibrants[1]),
                new XAttribute("CalibrationCharge1", reader.ReadInt32()),
                new XAttribute("CalibrationCharge2", reader.ReadInt32()));
            var scans = new Queue<ISingleBinExportedScan>();
            foreach (var line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                var fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var points = fields.Skip(1).Select(f => f.Split(':').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToList();
                var factor = 1.0;
                foreach (var calibrant in calibrate ? calibrants : new double[0])
                {
                    var lockMass = points.Where(p => Math.Abs(p[0] - calibrant) <= window && p[1] >= cutoff).OrderByDescending(p => p[1]).FirstOrDefault();
                    if (lockMass != null)
                    {
                        factor = calibrant / lockMass[0];
                        break;
                    }
                }
                var kept = profiled ? points : points.Where((p, i) => (i == 0 || p[1] > points[i - 1][1]) && (i == points.Count - 1 || p[1] > points[i + 1][1])).ToList();
                scans.Enqueue(new Scan
                {
                    RetentionTime = double.Parse(fields[0], CultureInfo.InvariantCulture),
                    Mz = kept.Select(p => p[0] * factor).ToArray(),
                    Intensity = kept.Select(p => p[1]).ToArray(),
                    Centroided = !profiled
                });
            }
            return new ScanReader(scans, details);
        }

        private class Scan : ISingleBinExportedScan
        {
            public double RetentionTime { get; set; }
            public double[] Mz { get; set; }
            public double[] Intensity { get; set; }
            public bool Centroided { get; set; }
        }

        private class ScanReader : IScanReader<ISingleBinExportedScan>
        {
            public ScanReader(Queue<ISingleBinExportedScan> scans, XElement details)
            {
                this.scans = scans;
                this.details = details;
            }

            public ISingleBinExportedScan TryReadNext()
            {
                return scans.Count > 0 ? scans.Dequeue() : null;
            }

            public XElement GetConversionDetails()
            {
                return details;
            }

            public void Dispose()
            {
                scans.Clear();
            }

            private readonly Queue<ISingleBinExportedScan> scans;
            private readonly XElement details;
        }

        private readonly string servicePath;
        private readonly FilterStrengths filterStrengths;
    }

    /// <summary>
    /// Hands the scans of a single-scan reader on as dictionaries, the form the host takes.
    /// </summary>
    public class ApplicationSideDictionaryScanReader : IDisposable
    {
        public ApplicationSideDictionaryScanReader(IScanReader<ISingleBinExportedScan> singleScanReader)
        {
            SingleScanReader = singleScanReader;
        }

        public IScanReader<ISingleBinExportedScan> SingleScanReader { get; private set; }

        public IDictionary<string, object> TryReadNext()
        {
            var scan = SingleScanReader.TryReadNext();
            if (scan == null)
            {
                return null;
            }
            return new Dictionary<string, object>
            {
                { "RetentionTime", scan.RetentionTime },
                { "Mz", scan.Mz },
                { "Intensity", scan.Intensity },
                { "Centroided", scan.Centroided }
            };
        }

        public XElement GetConversionDetails()
        {
            return SingleScanReader.GetConversionDetails();
        }

        public void Dispose()
        {
            SingleScanReader.Dispose();
        }
    }
}
