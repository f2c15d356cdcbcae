// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDynamicArrayNode : ITypeNode
    {
        string Name { get; }

        int ChildCount { get; }

        IBasicTypeNode CounterNode { get; set; }

        string CompletePath { get; }

        ITypeNode Parent { get; set; }

        ITypeNodeType Type { get; set; }

        void AddChildren(int nNum);

        ITypeNode GetChild(int iIndex);

        void AddChild();

        void RemoveChild(int iDeleteIndex);
    }
}
