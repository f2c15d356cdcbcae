// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class PluginConstraintHelper
    {
        public PluginConstraintHelper()
        {
        }
        public object ResultingConstraints { get; set; }

        public void AddConstraintsFromAttribute(object versionConstraintsAttributeValue)
        {
            throw new NotImplementedException();
        }
    }
}
