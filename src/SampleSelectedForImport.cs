using Nonlinear.RawDataReader.Interfaces;

namespace BrukerClientCommon
{
    /// <summary>
    /// One run picked for import, with the calibration parameters it is read with.
    /// </summary>
    public class SampleSelectedForImport : ISampleSelectedForImport
    {
        public SampleSelectedForImport(string fileName, byte[] parameters, string importTag)
        {
            FileName = fileName;
            Parameters = parameters;
            ImportTag = importTag;
        }

        public string FileName { get; private set; }

        public byte[] Parameters { get; private set; }

        public string ImportTag { get; private set; }
    }
}
