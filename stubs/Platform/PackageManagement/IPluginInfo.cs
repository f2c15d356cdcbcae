// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPluginInfo
    {
        Version PluginVersion { get; }

        Guid PluginGuid { get; }
    }
}
