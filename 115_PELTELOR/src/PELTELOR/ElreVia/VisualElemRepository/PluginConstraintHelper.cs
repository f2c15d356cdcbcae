// The plug-in versions that the libraries
// of a profile need ("{plug-in guid} minimum version; ..." in their properties); the higher
// minimum version of a plug-in wins.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Collects constraints across libraries. Call AddConstraintsFromAttribute once per library,
    /// then read ResultingConstraints.
    /// </summary>
    public class PluginConstraintHelper
    {
        private readonly Dictionary<Guid, PluginVersionConstraint> _constraints = new Dictionary<Guid, PluginVersionConstraint>();

        public IEnumerable<PluginVersionConstraint> ResultingConstraints
        {
            // This enumerates the live dictionary, so adding constraints while a caller still
            // enumerates makes that enumeration throw.
            get { return _constraints.Values; }
        }

        /// <summary>
        /// A null attribute adds nothing. A part is used only if it is exactly a Guid and a version
        /// separated by spaces or tabs; anything else is skipped silently.
        /// </summary>
        public void AddConstraintsFromAttribute(string stConstraints)
        {
            if (stConstraints == null)
                return;
            foreach (string stPart in stConstraints.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = stPart.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                Guid guid;
                Version version;
                if (parts.Length != 2 || !Guid.TryParse(parts[0], out guid) || !Version.TryParse(parts[1], out version))
                    continue;
                PluginVersionConstraint existing;
                // Example: "{g} 3.5.1" followed by "{g} 3.5.10" keeps 3.5.10, because Version
                // compares field by field, not as text. An equal or lower version keeps the
                // existing object.
                if (!_constraints.TryGetValue(guid, out existing) || existing.MinimumVersion < version)
                    _constraints[guid] = new PluginVersionConstraint { PluginGuid = guid, MinimumVersion = version };
            }
        }
    }
}
