using System.Reflection;
using WcfRawDataReaderClient;

namespace BrukerClientCommon
{
    /// <summary>
    /// Small-molecule reader that a host creates; it reads profile data, centroided data, or both.
    /// </summary>
    public class MetabolomicsDataReader : InterleavedProfiledAndCentroidedDataReader<MetabolomicsCentroidDataReader, MetabolomicsProfileDataReader>
    {
        public MetabolomicsDataReader(string serviceFolder, string serviceExecutable, Assembly executingAssembly, FilterStrengths filterStrengths)
            : base(new MetabolomicsCentroidDataReader(serviceFolder, serviceExecutable, executingAssembly, filterStrengths),
                   new MetabolomicsProfileDataReader(serviceFolder, serviceExecutable, executingAssembly, filterStrengths))
        {
        }
    }
}
