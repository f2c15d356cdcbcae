// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualizationNode : ITypeNode
    {
        string Name { get; }

        string ReferencedVisualization { get; }

        string CompletePath { get; }
    }
}
