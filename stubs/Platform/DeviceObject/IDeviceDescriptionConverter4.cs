// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverter4 : IDeviceDescriptionConverter3
    {
        Version GetExternalConverterPluginVersion(IDeviceDescription curDescr);

        bool CheckUpdateExternalConverterFile(Version PluginVersionInstalled, IDeviceDescription devdesc);
    }
}
