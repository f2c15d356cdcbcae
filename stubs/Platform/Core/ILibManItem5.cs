// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibManItem5 : ILibManItem4
    {
        object Clone(ILibraryResolutionContext ctx);

        ILibManItem[] GetDependencies(ILibraryResolutionContext ctx);
    }
}
