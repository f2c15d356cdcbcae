// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibManItem2 : IManagedLibManItem
    {
        IManagedLibrary GetManagedLibrary(ILibraryResolutionContext ctx);
    }
}
