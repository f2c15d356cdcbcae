// Part 115's own class, missing from the first commit (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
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
