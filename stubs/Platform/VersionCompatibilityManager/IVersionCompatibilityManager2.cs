// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    public interface IVersionCompatibilityManager2 : IVersionCompatibilityManager
    {
        void SetVersionUpdateFlags(VersionUpdateFlags value);
    }
}
