// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPluginInfo
    {
        System.Version PluginVersion { get; }

        System.Guid PluginGuid { get; }
    }
}
