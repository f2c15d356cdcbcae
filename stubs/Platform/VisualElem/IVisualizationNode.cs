// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualizationNode : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.ITypeNode>, PELTELOR.ElreVia.VisualElem.ITypeNode
    {
        string Name { get; }

        string ReferencedVisualization { get; }

        string CompletePath { get; }
    }
}
