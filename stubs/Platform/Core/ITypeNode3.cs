// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITypeNode3 : PELTELOR.ElreVia.Core.ITypeNode2
    {
        string LibraryId { get; }

        PELTELOR.ElreVia.VisualElem.ITypeNode Parent { get; set; }

        string DisplayTextId { get; }

        bool IsLocalizable { get; }
    }
}
