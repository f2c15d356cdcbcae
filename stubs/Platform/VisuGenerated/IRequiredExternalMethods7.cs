// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IRequiredExternalMethods7 : PELTELOR.ElreVia.Core.IRequiredExternalMethods6
    {
    }
}
