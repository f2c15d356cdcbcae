// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibManItem2 : PELTELOR.ElreVia.Core.Objects.IManagedLibManItem
    {
        PELTELOR.ElreVia.LibManObject.IManagedLibrary GetManagedLibrary(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx);
    }
}
