// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibManItem5 : PELTELOR.ElreVia.Core.ILibManItem4
    {
        object Clone(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx);

        PELTELOR.ElreVia.LibManObject.ILibManItem[] GetDependencies(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx);
    }
}
