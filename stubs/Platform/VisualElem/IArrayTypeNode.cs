// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IArrayTypeNode : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.ITypeNode>, PELTELOR.ElreVia.VisualElem.ITypeNode
    {
        string Name { get; }

        int UpperBound { get; set; }

        int LowerBound { get; set; }
    }
}
