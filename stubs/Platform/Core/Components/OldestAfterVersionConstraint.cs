// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class OldestAfterVersionConstraint : VersionConstraint
    {
        public OldestAfterVersionConstraint(Version minimumVersion)
        {
        }
    }
}
