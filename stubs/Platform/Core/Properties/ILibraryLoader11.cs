// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Properties
{
    public interface ILibraryLoader11 : PELTELOR.ElreVia.Core.ILibraryLoader10
    {
        PELTELOR.ElreVia.Core.ILibraryResolutionContext CreateResolutionContext();
    }
}
