// Stand-in for the platform's constraint on the oldest installed version from a minimum on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class OldestAfterVersionConstraint : VersionConstraint
    {
        internal const string Prefix = "OldestAfter ";

        public OldestAfterVersionConstraint(Version minimumVersion)
        {
            MinimumVersion = minimumVersion;
        }

        public Version MinimumVersion { get; private set; }

        public override Version FindVersionFast(IEnumerable<Version> versions)
        {
            return Valid(versions).Where(v => v >= MinimumVersion).OrderBy(v => v).FirstOrDefault();
        }

        public override string ToString()
        {
            return Prefix + MinimumVersion;
        }
    }
}
