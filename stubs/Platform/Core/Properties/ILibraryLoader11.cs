// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Properties
{
    public interface ILibraryLoader11 : ILibraryLoader10
    {
        ILibraryResolutionContext CreateResolutionContext();
    }
}
