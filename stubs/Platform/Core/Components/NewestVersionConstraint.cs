// Stand-in for the platform's newest version constraint: a profile takes the newest installed version.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class NewestVersionConstraint : VersionConstraint
    {
        internal const string Text = "newest";

        public override Version FindVersionFast(IEnumerable<Version> versions)
        {
            return versions == null ? null : versions.DefaultIfEmpty().Max();
        }

        internal override string ToText()
        {
            return Text;
        }

        public override bool Equals(object obj)
        {
            return obj is NewestVersionConstraint;
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }
    }
}
