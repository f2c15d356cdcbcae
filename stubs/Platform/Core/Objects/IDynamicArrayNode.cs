// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDynamicArrayNode : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.ITypeNode>, PELTELOR.ElreVia.VisualElem.ITypeNode
    {
        string Name { get; }

        int ChildCount { get; }

        PELTELOR.ElreVia.VisualElem.IBasicTypeNode CounterNode { get; set; }

        string CompletePath { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNode Parent { get; set; }

        PELTELOR.ElreVia.Core.Objects.ITypeNodeType Type { get; set; }

        void AddChildren(int nNum);

        PELTELOR.ElreVia.VisualElem.ITypeNode GetChild(int iIndex);

        void AddChild();

        void RemoveChild(int iDeleteIndex);
    }
}
