// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IActiveProfile
    {
        bool IsExtension(System.Guid pluginId);

        PELTELOR.ElreVia.Core.Components.VersionConstraint GetVersionConstraint(System.Guid pluginId);
    }
}
