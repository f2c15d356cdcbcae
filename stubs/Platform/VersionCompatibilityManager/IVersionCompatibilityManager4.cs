// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    public interface IVersionCompatibilityManager4 : IVersionCompatibilityManager3
    {
    }
}
