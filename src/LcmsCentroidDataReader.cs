/*
 * Sets up the LC-MS reader to read centroided data by passing false as the base class's
 * profiled-data flag.
 */
using System.Reflection;
using WcfRawDataReaderClient;
using System.Diagnostics.CodeAnalysis;

namespace BrukerClientCommon
{
    public class LcmsCentroidDataReader : LcmsReaderApi
    {
        public LcmsCentroidDataReader(string serviceFolder, string serviceExecutable, Assembly executingAssembly, FilterStrengths filterStrengths)
            : base(false, serviceFolder, serviceExecutable, executingAssembly, filterStrengths)
        {
        }
    }
}
