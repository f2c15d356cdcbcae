// Part 115's own class, missing from the first commit (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class PluginConstraintHelper
    {
        public PluginConstraintHelper()
        {
        }
        public System.Collections.Generic.IEnumerable<PluginVersionConstraint> ResultingConstraints { get { return _constraints; } }

        private readonly System.Collections.Generic.List<PluginVersionConstraint> _constraints = new System.Collections.Generic.List<PluginVersionConstraint>();

        public void AddConstraintsFromAttribute(object versionConstraintsAttributeValue)
        {
            throw new NotImplementedException();
        }
    }
}
