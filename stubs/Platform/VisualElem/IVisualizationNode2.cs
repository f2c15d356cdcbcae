// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualizationNode2 : IVisualizationNode, ITypeNode
    {
        string ReferencedVisualization { get; }

        void UpdateChildren(IVisualizationNode2 visuInstanceNode, IVisualElem frameElem);

        IVisualizationNode2 GetDuplicateWithRecentChildren();
    }
}
