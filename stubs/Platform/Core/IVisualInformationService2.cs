// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualInformationService2 : PELTELOR.ElreVia.VisualObject.IVisualInformationService
    {
        PELTELOR.ElreVia.Core.EDisplayVariant GetCurrentDisplayVariants(int nProjectHandle, System.Guid guidApp);
    }
}
