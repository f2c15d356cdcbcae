// Stand-in for the platform's plug-in name: a plug-in's guid and version.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class PlugInName : IPlugInName
    {
        public PlugInName(Guid pluginGuid, Version version)
        {
            Guid = pluginGuid;
            Version = version;
        }

        public Version Version { get; set; }

        public Guid Guid { get; set; }

        public override bool Equals(object obj)
        {
            PlugInName other = obj as PlugInName;
            return other != null && Guid == other.Guid && Equals(Version, other.Version);
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }

        public override string ToString()
        {
            return Guid.ToString("B") + " " + Version;
        }
    }
}
