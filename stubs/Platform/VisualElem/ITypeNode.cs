// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITypeNode : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.ITypeNode>
    {
        PELTELOR.ElreVia.Core.ITypeNodeAttributes Attributes { get; }

        string Name { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNode Parent { get; set; }

        int ChildCount { get; }

        long CRCIdNumber { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNode FlatCopy { get; }

        string CompletePath { get; }

        PELTELOR.ElreVia.Core.Objects.ITypeNodeType Type { get; set; }

        short IdNumber { get; }

        void Accept(PELTELOR.ElreVia.VisualElem.ITypeNodeVisitor cur);

        PELTELOR.ElreVia.VisualElem.ITypeNode GetChild(int i);

        bool PathEquals(PELTELOR.ElreVia.VisualElem.ITypeNode tnOther);
    }
}
