// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationReferenceSearcher2 : PELTELOR.ElreVia.Core.IVisualizationReferenceSearcher
    {
        PELTELOR.ElreVia.VisualObject.IVisualObjectId[] GetReferencedVisualizations(int nProjectHandleVisuMan, System.Guid appGuid, int nStartProjectHandle, System.Guid startVisuGuid, bool arg4);
    }
}
