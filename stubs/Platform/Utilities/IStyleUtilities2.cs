// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IStyleUtilities2 : PELTELOR.ElreVia.Core.IStyleUtilities
    {
        PELTELOR.ElreVia.VisualStyles.IVisualizationStyle DeriveStyle(int projectHandle, System.Guid objectGuid, bool arg2, out string errReason);
    }
}
