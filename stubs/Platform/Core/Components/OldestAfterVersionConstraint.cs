// Stand-in for the platform's constraint that takes the oldest installed version from a minimum on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class OldestAfterVersionConstraint : VersionConstraint
    {
        internal const string Prefix = ">=";

        public OldestAfterVersionConstraint(Version minimumVersion)
        {
            MinimumVersion = minimumVersion;
        }

        public Version MinimumVersion { get; private set; }

        public override Version FindVersionFast(IEnumerable<Version> versions)
        {
            return versions == null ? null : versions.Where(v => v >= MinimumVersion).DefaultIfEmpty().Min();
        }

        internal override string ToText()
        {
            return Prefix + MinimumVersion;
        }
    }
}
