/*
 * Merges two scan readers into one stream that alternates profiled and centroided scans. Each
 * refill of the queue reads one scan from each reader, profiled first. TryReadNext then hands the
 * scans out one at a time, so successive calls return profiled, centroided, profiled, and so on.
 * Disposing closes both underlying readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nonlinear.RawDataReader.Interfaces;
using WcfRawDataReaderClient;
using System.Xml.Linq;

namespace BrukerClientCommon
{
    public class InterleavedProfiledAndCentroidedScanReader : IScanReader<ISingleBinExportedScan>
    {
        private readonly IScanReader<ISingleBinExportedScan> profiledReader;
        private readonly IScanReader<ISingleBinExportedScan> centroidedReader;
        private readonly Queue<ISingleBinExportedScan> scanBuffer; 

        public InterleavedProfiledAndCentroidedScanReader(IDisposable profiledReader, IDisposable centroidedReader)
        {
            // Both arguments must be ApplicationSideDictionaryScanReader instances; only their
            // inner single-scan readers are kept.
            this.profiledReader = ((ApplicationSideDictionaryScanReader) profiledReader).SingleScanReader;
            this.centroidedReader = ((ApplicationSideDictionaryScanReader) centroidedReader).SingleScanReader;
            scanBuffer = new Queue<ISingleBinExportedScan>();
        }

        ~InterleavedProfiledAndCentroidedScanReader()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The inner readers are disposed only by an explicit Dispose call, never from the
            // finalizer.
            if (disposing)
            {
                profiledReader.Dispose();
                centroidedReader.Dispose();
            }
        }

        public bool IsRawDataFormatBackgroundProcessable { get; private set; }

        public IProcessedMsScan PostProcessMs(IProcessedMsScan scan)
        {
            throw new NotImplementedException();
        }

        public IProcessedMsmsScan PostProcessMsms(IProcessedMsmsScan scan)
        {
            throw new NotImplementedException();
        }

        public XElement GetConversionDetails()
        {
            return profiledReader.GetConversionDetails();
        }

        private IEnumerable<ISingleBinExportedScan> ReadAll()
        {
            yield return profiledReader.TryReadNext();
            yield return centroidedReader.TryReadNext();
        }

        public ISingleBinExportedScan TryReadNext()
        {
            // Refilling only when the queue is empty keeps the strict profiled-then-centroided
            // alternation.
            if (!scanBuffer.Any()) //queue is empty, so add some more scans
                foreach (var scan in ReadAll())
                    scanBuffer.Enqueue(scan);
            return scanBuffer.Dequeue();
        }
    }
}
