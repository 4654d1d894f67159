// Stand-in for the host application that loads this library: it opens runs in the wizard and
// prints what the library reads from them.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BrukerClientCommon;
using Nonlinear.RawDataReader.Interfaces;
using WcfRawDataReaderClient;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Arguments: lcms|metabolomics profiled|centroided|both.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Every failure lands in the catch below and gives exit code 1. That includes a
            // missing argument, where args[0] throws IndexOutOfRangeException.
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                // Only the exact word lcms picks the protein reader, and any other first argument
                // picks the small-molecule one. Both readers look for Service\RawDataService.exe
                // in this assembly's folder.
                var dataReader = args[0] == "lcms"
                    ? (IGenericDataReader) new LcmsDataReader("Service", "RawDataService.exe", assembly, FilterStrengths.Medium)
                    : new MetabolomicsDataReader("Service", "RawDataService.exe", assembly, FilterStrengths.Medium);
                // A second argument other than profiled or centroided, such as both, falls through
                // to Unspecified. The tests show that this yields each profiled scan followed by
                // its centroided one.
                dataReader.SetProfiledOrCentroided(args[1] == "profiled" ? ProfiledOrCentroided.Profiled
                    : args[1] == "centroided" ? ProfiledOrCentroided.Centroided : ProfiledOrCentroided.Unspecified);
                // A cancelled wizard gives an empty sequence, so the loop body never runs and the
                // program still returns 0.
                foreach (var sample in dataReader.OpenFiles(null))
                {
                    var fileName = (string) sample["FileName"];
                    var parameters = (byte[]) sample["Parameters"];
                    Console.WriteLine("{0} (import tag '{1}')", fileName, sample["ImportTag"]);
                    // Each stream is disposed inside the lambda as soon as its length is read.
                    Console.WriteLine("streams: {0} bytes", dataReader.Streams(fileName, parameters).Sum(s => { using (s) return s.Length; }));
                    using (var reader = dataReader.CreateReader(fileName, parameters))
                    {
                        var scan = dataReader.ReadNextScan(reader);
                        while (scan != null)
                        {
                            // Every scan goes through PostProcessMSMethods before its values are
                            // read.
                            scan = dataReader.PostProcessMSMethods(reader, scan);
                            var mz = (double[]) scan["Mz"];
                            var intensity = (double[]) scan["Intensity"];
                            // IndexOf finds the first maximum, so for intensities 5 and 9 at m/z
                            // 100.1 and 200.1 it prints 200.1. The empty check is needed because
                            // Max throws on an empty array.
                            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "RT {0}: {1} points, {2}, most intense m/z {3}",
                                scan["RetentionTime"], mz.Length, (bool) scan["Centroided"] ? "centroided" : "profiled",
                                mz.Length == 0 ? "-" : mz[Array.IndexOf(intensity, intensity.Max())].ToString(CultureInfo.InvariantCulture)));
                            scan = dataReader.ReadNextScan(reader);
                        }
                        // The details are read before the using block disposes the reader.
                        Console.WriteLine(dataReader.GetConversionDetails(reader));
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
