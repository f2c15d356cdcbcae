// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceDescriptionConverter3 : IDeviceDescriptionConverter2
    {

        uint[] ResponsibleDeviceTypes { get; }

        void EndReImport();

        bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc);

        Version GetImportPluginVersion(IDeviceDescription curDescr);

        void StartReImport();

        bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc);
    }
}
