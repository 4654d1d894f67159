/*
 * Sets up the LC-MS reader for profiled data by passing true as the base class's profiled-data
 * flag.
 */
using System.Reflection;
using WcfRawDataReaderClient;

namespace BrukerClientCommon
{
    public class LcmsProfileDataReader : LcmsReaderApi
    {
        public LcmsProfileDataReader(string serviceFolder, string serviceExecutable, Assembly executingAssembly, FilterStrengths filterStrengths)
            : base(true, serviceFolder, serviceExecutable, executingAssembly, filterStrengths)
        {
        }
    }
}
