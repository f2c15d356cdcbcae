// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInName
    {
        public PlugInName(System.Guid pluginGuid, System.Version version)
        {
        }
        public System.Version Version { get; set; }

        public System.Guid Guid { get; set; }
    }
}
