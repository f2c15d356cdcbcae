// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryRepository4 : IManagedLibraryRepository3
    {
    }
}
