/*
 * Plain data for profile changes: a profile name, plus the plug-in GUID and version pairs to pin
 * in it.
 */
using System;

namespace BriviDor.Elrevia
{
    public class PluginConstraint
    {
        public Guid PluginId { get; set; }
        public Version Version { get; set; }
    }

    public class ProfileInfo
    {
        public string Name { get; set; }
        public PluginConstraint[] PluginsConstraints { get; set; }
    }
}
