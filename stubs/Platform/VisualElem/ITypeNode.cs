// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface ITypeNode : System.Collections.IEnumerable
    {
        ITypeNodeAttributes Attributes { get; }

        string Name { get; }

        ITypeNode Parent { get; set; }

        int ChildCount { get; }

        long CRCIdNumber { get; }

        ITypeNode FlatCopy { get; }

        string CompletePath { get; }

        ITypeNodeType Type { get; set; }

        short IdNumber { get; }

        void Accept(ITypeNodeVisitor cur);

        ITypeNode GetChild(int i);

        bool PathEquals(ITypeNode tnOther);
    }
}
