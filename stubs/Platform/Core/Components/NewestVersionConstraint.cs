// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public class NewestVersionConstraint
    {
        public NewestVersionConstraint()
        {
        }
        public Version FindVersionFast(IEnumerable<Version> versions)
        {
            throw new NotImplementedException();
        }
    }
}
