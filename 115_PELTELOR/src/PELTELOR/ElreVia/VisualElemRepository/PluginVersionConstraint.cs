// A plug-in version that a profile needs
// (stored with its profile information).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Persisted through the two fields below, which the properties read and write directly.
    /// PluginConstraintHelper creates these objects and ProfileInformation keeps them in its
    /// Constraints list.
    /// </summary>
    [TypeGuid("{b94e2f17-6a0c-4d85-9e31-0f7c5a2d6b48}")]
    public class PluginVersionConstraint : GenericObject2
    {
        [DefaultSerialization("PluginGuid")]
        private Guid _pluginGuid;

        /// <summary>
        /// Left null on parameterless creation. PluginConstraintHelper always sets a parsed version
        /// before comparing.
        /// </summary>
        [DefaultSerialization("MinimumVersion")]
        private Version _minimumVersion;

        public Guid PluginGuid
        {
            get { return _pluginGuid; }
            set { _pluginGuid = value; }
        }

        public Version MinimumVersion
        {
            get { return _minimumVersion; }
            set { _minimumVersion = value; }
        }
    }
}
