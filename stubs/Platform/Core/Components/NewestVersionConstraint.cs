// Stand-in for the platform's constraint on the newest installed version.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class NewestVersionConstraint : VersionConstraint
    {
        internal const string Text = "Newest";

        public override Version FindVersionFast(IEnumerable<Version> versions)
        {
            return Valid(versions).OrderByDescending(v => v).FirstOrDefault();
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
