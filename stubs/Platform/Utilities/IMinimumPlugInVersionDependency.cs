// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IMinimumPlugInVersionDependency
    {
        System.Version MinimumVersion { get; }

        System.Guid PlugInGuid { get; }
    }
}
