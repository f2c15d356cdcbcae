// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDescriptionTree
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.ITypeNode> TypeNodes { get; }
    }
}
