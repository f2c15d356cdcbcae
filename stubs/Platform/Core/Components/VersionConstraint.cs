// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class VersionConstraint
    {
        public Version FindVersionFast(object versions)
        {
            throw new NotImplementedException();
        }
    }
}
