// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVersionSelectionControl2 : IVersionSelectionControl
    {
        System.Guid Provider { get; }
    }
}
