// Stand-in for the platform's package interfaces: a plug-in a package installed.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class PluginInfo : IPluginInfo
    {
        public Guid PluginGuid { get; set; }

        public Version PluginVersion { get; set; }
    }
}
