// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInName
    {
        public PlugInName(Guid pluginGuid, Version version)
        {
        }
        public Version Version { get; set; }

        public Guid Guid { get; set; }
    }
}
