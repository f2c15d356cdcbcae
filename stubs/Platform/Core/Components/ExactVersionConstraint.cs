// Stand-in for the platform's exact version constraint: a profile takes this one version.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class ExactVersionConstraint : VersionConstraint
    {
        public ExactVersionConstraint(Version version)
        {
            Version = version;
        }

        public ExactVersionConstraint(string stVersion) : this(Version.Parse(stVersion))
        {
        }

        public Version Version { get; set; }

        public override Version FindVersionFast(IEnumerable<Version> versions)
        {
            return versions != null && versions.Contains(Version) ? Version : null;
        }

        internal override string ToText()
        {
            return Version.ToString();
        }

        public override bool Equals(object obj)
        {
            ExactVersionConstraint other = obj as ExactVersionConstraint;
            return other != null && Equals(Version, other.Version);
        }

        public override int GetHashCode()
        {
            return Version == null ? 0 : Version.GetHashCode();
        }
    }
}
