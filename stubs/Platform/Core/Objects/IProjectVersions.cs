// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectVersions
    {
        bool TryGetValue(int projectHandle, out System.Version version);
    }
}
