// Stand-in for the host application's plug-in contract (Nonlinear.RawDataReader.Interfaces), which
// the host hands to this library and which can't be had here: the members this project calls only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Nonlinear.RawDataReader.Interfaces
{
    public interface IGenericDataReader
    {
        IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent);
        void SetProfiledOrCentroided(ProfiledOrCentroided dataType);
        IEnumerable<Stream> Streams(string fileName, byte[] parameters);
        IDisposable CreateReader(string fileName, byte[] parameters);
        IDictionary<string, object> ReadNextScan(IDisposable reader);
        IDictionary<string, object> PostProcessMSMethods(IDisposable reader, IDictionary<string, object> data);
        XElement GetConversionDetails(IDisposable reader);
    }

    public interface ILcmsDataReader
    {
    }

    public interface IMetabolomicsDataReader
    {
    }

    public interface ISampleSelectedForImport
    {
        string FileName { get; }
        byte[] Parameters { get; }
        string ImportTag { get; }
    }

    public interface IScanReader<T> : IDisposable
    {
        T TryReadNext();
        XElement GetConversionDetails();
    }

    public interface ISingleBinExportedScan
    {
        double RetentionTime { get; }
        double[] Mz { get; }
        double[] Intensity { get; }
        bool Centroided { get; }
    }

    public interface IProcessedMsScan
    {
    }

    public interface IProcessedMsmsScan
    {
    }

    public enum ProfiledOrCentroided
    {
        Unspecified,
        Profiled,
        Centroided
    }
}
