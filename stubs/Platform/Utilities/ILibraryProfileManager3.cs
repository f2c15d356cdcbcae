// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ILibraryProfileManager3 : ILibraryProfileManager2
    {
    }
}
