// Stand-in for the platform's constraint on one exact version.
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
            if (version == null)
                throw new ArgumentNullException("version");
            Version = version;
        }

        public ExactVersionConstraint(string version) : this(new Version(version))
        {
        }

        public Version Version { get; private set; }

        public override Version FindVersionFast(IEnumerable<Version> versions)
        {
            return Valid(versions).FirstOrDefault(v => v == Version);
        }

        public override string ToString()
        {
            return Version.ToString();
        }
    }
}
