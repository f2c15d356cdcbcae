// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IStructuredTypeNode : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.ITypeNode>, PELTELOR.ElreVia.VisualElem.ITypeNode
    {
        string Name { get; }

        int ChildCount { get; }

        long CRCIdNumber { get; }

        PELTELOR.ElreVia.Core.ITypeNodeAttributes Attributes { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNode GetChild(int i);

        System.Collections.IEnumerator GetEnumerator();
    }
}
