// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryPlaceholder2 : ILibraryPlaceholder
    {
        object QualifiedOnlyLocal { get; set; }
    }
}
