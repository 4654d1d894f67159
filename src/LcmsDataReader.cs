using System.Reflection;
using WcfRawDataReaderClient;

namespace BrukerClientCommon
{
    /// <summary>
    /// Protein-analysis reader that a host creates; it reads profile data, centroided data, or both.
    /// </summary>
    public class LcmsDataReader : InterleavedProfiledAndCentroidedDataReader<LcmsCentroidDataReader, LcmsProfileDataReader>
    {
        public LcmsDataReader(string serviceFolder, string serviceExecutable, Assembly executingAssembly, FilterStrengths filterStrengths)
            : base(new LcmsCentroidDataReader(serviceFolder, serviceExecutable, executingAssembly, filterStrengths),
                   new LcmsProfileDataReader(serviceFolder, serviceExecutable, executingAssembly, filterStrengths))
        {
        }
    }
}
