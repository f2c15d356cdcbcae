// Stand-in for the platform's plug-in name: the plug-in guid and one of its versions.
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

        public Guid Guid { get; private set; }

        public Version Version { get; private set; }

        public override bool Equals(object obj)
        {
            PlugInName other = obj as PlugInName;
            return other != null && other.Guid == Guid && Equals(other.Version, Version);
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode() ^ (Version == null ? 0 : Version.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", Guid.ToString("B"), Version);
        }
    }
}
