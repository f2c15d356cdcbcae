// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IManagedLibraryManager4 : IManagedLibraryManager3
    {
    }
}
