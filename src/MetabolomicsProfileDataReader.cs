/*
 * Sets up the metabolomics reader for profiled data by passing true as the base class's
 * profiled-data flag.
 */
using System.Reflection;
using WcfRawDataReaderClient;

namespace BrukerClientCommon
{
    public class MetabolomicsProfileDataReader : MetabolomicsReaderApi
    {
        public MetabolomicsProfileDataReader(string serviceFolder, string serviceExecutable, Assembly executingAssembly, FilterStrengths filterStrengths)
            : base(true, serviceFolder, serviceExecutable, executingAssembly, filterStrengths)
        {
        }
    }
}
