/*
 * Sets up the metabolomics reader to read centroided data by passing false as the base class's
 * profiled-data flag.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using WcfRawDataReaderClient;

namespace BrukerClientCommon
{
    public class MetabolomicsCentroidDataReader : MetabolomicsReaderApi
    {
        public MetabolomicsCentroidDataReader(string serviceFolder, string serviceExecutable, Assembly executingAssembly, FilterStrengths filterStrengths)
            : base(false, serviceFolder, serviceExecutable, executingAssembly, filterStrengths)
        {
        }
    }
}
