// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface ITypeNode3 : ITypeNode2
    {
        string LibraryId { get; }

        string DisplayTextId { get; }

        bool IsLocalizable { get; }
    }
}
