// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryPlaceholder3 : ILibraryPlaceholder2
    {
        object Optional { get; set; }
    }
}
