// Stand-in for the platform (declared from what its callers use): a visitor of the type nodes,
// one visit for each kind of node.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITypeNodeVisitor
    {
        void visit(IStructuredTypeNode node);

        void visit(IArrayTypeNode node);

        void visit(IPointerTypeNode node);

        void visit(IBasicTypeNode node);

        void visit(IDynamicArrayNode node);

        void visit(IVisualizationNode node);
    }
}
