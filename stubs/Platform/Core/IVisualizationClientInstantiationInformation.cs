// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationClientInstantiationInformation
    {
        System.Collections.Generic.ICollection<PELTELOR.ElreVia.VisualObject.IVisualObjectId> GetActiveVisualizationsForClient(object projectHandle, object objectGuid);
    }
}
