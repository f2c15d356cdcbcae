// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualizationNode2 : PELTELOR.ElreVia.VisualElem.IVisualizationNode, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.ITypeNode>, PELTELOR.ElreVia.VisualElem.ITypeNode
    {
        string ReferencedVisualization { get; }

        void UpdateChildren(PELTELOR.ElreVia.VisualElem.IVisualizationNode2 visuInstanceNode, PELTELOR.ElreVia.VisualElem.IVisualElem frameElem);

        PELTELOR.ElreVia.VisualElem.IVisualizationNode2 GetDuplicateWithRecentChildren();
    }
}
