/*
 * Puts a centroided and a profiled reader behind one data-reader interface and chooses between
 * them by a mode set through SetProfiledOrCentroided. Opening files, creating samples and reading
 * streams always go to the profiled reader. Default parameters and reader creation follow the
 * mode. While the mode is Unspecified, CreateReader opens both readers on the same file and wraps
 * them in an interleaving scan reader. ReadNextScan and GetConversionDetails cast the reader they
 * receive to ApplicationSideDictionaryScanReader, so any other object makes them throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Nonlinear.RawDataReader.Interfaces;
using WcfRawDataReaderClient;

namespace BrukerClientCommon
{
    public abstract class InterleavedProfiledAndCentroidedDataReader<TCentroidedReader, TProfiledReader> : IGenericDataReader  where TCentroidedReader : SharedReader where TProfiledReader : SharedReader
    {
        protected InterleavedProfiledAndCentroidedDataReader(TCentroidedReader centroidedReader, TProfiledReader profiledReader)
        {
            this.centroidedReader = centroidedReader;
            this.profiledReader = profiledReader;
            // Unspecified is the mode in which CreateReader interleaves both kinds of data.
            profiledOrCentroided = ProfiledOrCentroided.Unspecified;
        }

        public IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent)
        {
            return profiledReader.OpenFiles(parent);
        }

        public MzCalibrationParameters CreateDefaultParameters()
        {
            switch (profiledOrCentroided)
            {
                case ProfiledOrCentroided.Profiled:
                    return profiledReader.CreateDefaultParameters();
                case ProfiledOrCentroided.Centroided:
                    return centroidedReader.CreateDefaultParameters();
            }
            // Any other mode, Unspecified included, falls back to the profiled reader's defaults.
            return profiledReader.CreateDefaultParameters();
        }

        public IEnumerable<ISampleSelectedForImport> CreateSamples(MzCalibrationParameters parameters, IEnumerable<string> paths)
        {
            return profiledReader.CreateSamples(parameters, paths);
        }

        public IDisposable CreateReader(string fileName, byte[] parameters)
        {
            try
            {
                switch (profiledOrCentroided)
                {
                    case ProfiledOrCentroided.Profiled:
                        return profiledReader.CreateReader(fileName, parameters);
                    case ProfiledOrCentroided.Centroided:
                        return centroidedReader.CreateReader(fileName, parameters);
                }
                // In the remaining case both readers open the same file with the same parameters,
                // and their scans are interleaved with the profiled scan first.
                return
                    new ApplicationSideDictionaryScanReader(
                        new InterleavedProfiledAndCentroidedScanReader(profiledReader.CreateReader(fileName, parameters),
                                                                       centroidedReader.CreateReader(fileName, parameters)));
            }
            catch (InvalidOperationException e)
            {
                // Only an error whose message holds this identifier is reworded into an
                // installation hint, with the original kept as the inner exception. Every other
                // InvalidOperationException is rethrown with its stack trace intact.
                if (e.Message.Contains("012A4BEB-99EC-4A65-A4AF-7D09A20B5034"))
                    throw new InvalidOperationException(
                        "Unable to import selected runs. Please make sure CompassXtract 32-bit v3.1.2 or greater is installed on this PC.",
                        e);
                throw;
            }
        }

        public void SetProfiledOrCentroided(ProfiledOrCentroided dataType)
        {
            profiledOrCentroided = dataType;
        }

        public IEnumerable<Stream> Streams(string fileName, byte[] parameters)
        {
            return profiledReader.Streams(fileName, parameters);
        }

        public IDictionary<string, object> ReadNextScan(IDisposable reader)
        {
            return ((ApplicationSideDictionaryScanReader) reader).TryReadNext();
        }

        public IDictionary<string, object> PostProcessMSMethods(IDisposable reader, IDictionary<string, object> data)
        {
            return data;
        }

        public IDictionary<string, object> PostProcessMsmsMethods(IDisposable reader, IDictionary<string, object> data)
        {
            return data;
        }

        public XElement GetConversionDetails(IDisposable reader)
        {
            return ((ApplicationSideDictionaryScanReader) reader).GetConversionDetails();
        }

        readonly private TCentroidedReader centroidedReader;
        readonly private TProfiledReader profiledReader;
        private ProfiledOrCentroided profiledOrCentroided;
    }
}
