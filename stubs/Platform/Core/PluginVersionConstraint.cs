// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PluginVersionConstraint
    {
        public System.Version MinimumVersion { get; set; }

        public System.Guid PluginGuid { get; set; }
    }
}
