// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITypeNode2 : PELTELOR.ElreVia.VisualElem.ITypeNode
    {
    }
}
