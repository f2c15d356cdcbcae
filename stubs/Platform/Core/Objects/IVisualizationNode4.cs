// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualizationNode4 : PELTELOR.ElreVia.VisualElem.IVisualizationNode3
    {
        PELTELOR.ElreVia.Core.Objects.IVisualizationNode4 GetDuplicateWithRecentChildren(int nProjectHandleContext, System.Guid gdAppContext);
    }
}
