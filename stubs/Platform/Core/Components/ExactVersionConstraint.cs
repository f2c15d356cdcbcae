// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ExactVersionConstraint
    {
        public ExactVersionConstraint(Version version)
        {
        }
        public Version Version { get; set; }
    }
}
