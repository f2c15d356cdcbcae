// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    public interface IVersionCompatibilityManager2 : PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager
    {
        void SetVersionUpdateFlags(PELTELOR.ElreVia.Core.Components.VersionUpdateFlags value);
    }
}
