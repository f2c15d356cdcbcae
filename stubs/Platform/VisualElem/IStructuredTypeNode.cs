// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IStructuredTypeNode : ITypeNode
    {
        string Name { get; }

        int ChildCount { get; }

        long CRCIdNumber { get; }

        ITypeNodeAttributes Attributes { get; }

        ITypeNode GetChild(int i);

        System.Collections.IEnumerator GetEnumerator();
    }
}
